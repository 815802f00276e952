/*
 * idsTipoEdicao is text, not an int, and sits beside its description.
 */
namespace Entities._Shared
{
    public class TipoEdicao
    {
        public string idsTipoEdicao { get; set; }
        public string descricaoTipoEdicao { get; set; }
    }
}
