/*
 * Row with idCidade and descricaoCidade, plus idEstado and descricaoEstado carried alongside.
 */
namespace Entities._Shared
{
    public class Cidade
    {
        public int idCidade { get; set; }
        public string descricaoCidade { get; set; }
        public int idEstado { get; set; }
        public string descricaoEstado { get; set; }
    }
}
