/*
 * Row with idTipoFormato and descricaoTipoFormato.
 */
namespace Entities._Shared
{
    public class TipoFormato
    {
        public int idTipoFormato { get; set; }
        public string descricaoTipoFormato { get; set; }
    }
}
