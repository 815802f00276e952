/*
 * Pairs an integer movement type id with its description.
 */
namespace Entities.Jornais
{
    public class TipoMovimento
    {
        public int idTipoMovimento { get; set; }
        public string descricaoTipoMovimento { get; set; }
    }
}
