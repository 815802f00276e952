/*
 * Pairs an integer state id with its description.
 */
namespace Entities.Gratuitos
{
    public class Estado
    {
        public int idEstado { get; set; }
        public string descricaoEstado { get; set; }
    }
}
