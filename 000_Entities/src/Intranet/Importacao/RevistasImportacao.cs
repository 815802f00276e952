/*
 * Holds imported magazine circulation for a publication and period, with an optional state.
 */
namespace Entities.Intranet.Importacao
{
    public class RevistasImportacao
    {
        public int codPublicacao { get; set; }
        public int codTipoPeriodicidade { get; set; }
        public int mes { get; set; }
        public int ano { get; set; }
        public int mesFinal { get; set; }
        public int anoFinal { get; set; }
        public int idPeriodo { get; set; }
        public string periodo { get; set; }
        public int anoPeriodo { get; set; }
        public int? uf { get; set; }
        /// <summary>
        /// There are two circulation groups, A and B; each has a string type and integer capital
        /// and interior counts.
        /// </summary>
        public string tipoCirculacaoA { get; set; }
        public int circulacaoCapitalA { get; set; }
        public int circulacaoInteriorA { get; set; }
        public string tipoCirculacaoB { get; set; }
        public int circulacaoCapitalB { get; set; }
        public int circulacaoInteriorB { get; set; }
    }
}
