/*
 * Row with idEstado, descricaoEstado and a uf string.
 */
namespace Entities._Shared
{
    public class Estado
    {
        public int idEstado { get; set; }
        public string descricaoEstado { get; set; }
        public string uf { get; set; }
    }
}
