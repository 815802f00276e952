/*
 * Billing filter by integer month and year, an Id, affiliate and profile ids and an IsVeiculo
 * switch. Unset ints read as zero.
 */
namespace Entities.Ooh
{
    public class FilterFaturamento
    {
        public int Mes { get; set; }
        public int Ano { get; set; }
        public int Id { get; set; }
        public int IdFiliado { get; set; }
        public int IdProfile { get; set; }
        public bool IsVeiculo { get; set; }
    }
}
