/*
 * Holds a certificate period with an id, a description, and an integer month and year.
 */
namespace Entities.Intranet.PeriodoCertificados
{
    public class PeriodoCertificados
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public int Mes { get; set; }
        public int Ano { get; set; }
    }
}
