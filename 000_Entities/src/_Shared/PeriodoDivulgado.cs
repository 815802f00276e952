/*
 * Same four int fields as PeriodRevenue: first and last month and year.
 */
namespace Entities._Shared
{
    public class PeriodoDivulgado
    {
        public int primeiroMes { get; set; }
        public int primeiroAno { get; set; }
        public int ultimoMes { get; set; }
        public int ultimoAno { get; set; }
    }
}
