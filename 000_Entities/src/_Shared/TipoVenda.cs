/*
 * Id, description and an obs string.
 */
namespace Entities._Shared
{
    public class TipoVenda
    {
        public int idTipoVenda { get; set; }
        public string descricaoTipoVenda { get; set; }
        public string obs { get; set; }
    }
}
