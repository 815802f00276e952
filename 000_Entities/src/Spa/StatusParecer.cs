/*
 * An id and description pair, a lookup row with no behaviour of its own.
 */
namespace Entities.Spa
{
    public class StatusParecer
    {
        public int IdStatusParecer { get; set; }
        public string Descricao { get; set; }
    }
}
