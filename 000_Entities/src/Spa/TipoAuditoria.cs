/*
 * An id and description pair with no logic; a plain lookup row.
 */
namespace Entities.Spa
{
    public class TipoAuditoria
    {
        public int IdTipoAuditoria { get; set; }
        public string Descricao { get; set; }
    }
}
