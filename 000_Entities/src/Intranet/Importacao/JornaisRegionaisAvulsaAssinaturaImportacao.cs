/*
 * Holds one imported row of regional figures for a publication, month and year, optionally tied to
 * a state.
 */
namespace Entities.Intranet.Importacao
{
    public class JornaisRegionaisAvulsaAssinaturaImportacao
    {
        public int codPublicacao { get; set; }
        public int? codEstado { get; set; }
        public int mes { get; set; }
        public int ano { get; set; }
        /// <summary>
        /// The four nullable counts split Sunday from Monday-to-Saturday and avulsa from
        /// assinatura; null stays distinct from zero.
        /// </summary>
        public int? domingoAvulsa { get; set; }
        public int? segSabAvulsa { get; set; }
        public int? domingoAssinatura { get; set; }
        public int? segSabAssinatura { get; set; }
    }
}
