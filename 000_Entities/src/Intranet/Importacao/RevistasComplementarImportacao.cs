/*
 * Holds one imported row of supplementary magazine data. A publication and edition are set for a
 * period given by start and end month and year, a period id and label, and anoPeriodo. Price and
 * circulation type codes are strings, and digital and total circulation figures are ints.
 */
namespace Entities.Intranet.Importacao
{
    public class RevistasComplementarImportacao
    {
        public int codPublicacao { get; set; }
        public int edicao { get; set; }
        public int codTipoPeriodicidade { get; set; }
        public int mes { get; set; }
        public int ano { get; set; }
        public int mesFinal { get; set; }
        public int anoFinal { get; set; }
        public int idPeriodo { get; set; }
        public string periodo { get; set; }
        public int anoPeriodo { get; set; }
        public string preco { get; set; }
        public int edicaoDigital { get; set; }
        public int edicaoDigitalExterior { get; set; }
        public int TotalCirculacao1 { get; set; }
        public int TotalCirculacao2 { get; set; }
        /// <summary>
        /// Only these two digital figures are nullable, so they alone can tell "not given" apart
        /// from 0.
        /// </summary>
        public int? edicaoDigitalSemSobreposicao { get; set; }
        public int? edicaoDigitalSemSobreposicaoExterior { get; set; }
        public int vendaAvulsaNaoLocalizavel { get; set; }
        /// <summary>
        /// The circulation type codes are strings, unlike the integer codTipoCirculacao in
        /// JornaisImportacao.
        /// </summary>
        public string codtipoCirculacao { get; set; }
        public string codtipoCirculacaoA { get; set; }
        public string codtipoCirculacaoB { get; set; }
        /// <summary>
        /// isPuramenteDigital is an int, not a bool, so any value can be stored; nothing here
        /// limits it to 0 or 1.
        /// </summary>
        public int isPuramenteDigital { get; set; }
        /// <summary>
        /// Five fixed pairs of edition number and edition value; a sixth edition has no slot.
        /// </summary>
        public int nroEdicao1 { get; set; }
        public int edicao1 { get; set; }
        public int nroEdicao2 { get; set; }
        public int edicao2 { get; set; }
        public int nroEdicao3 { get; set; }
        public int edicao3 { get; set; }
        public int nroEdicao4 { get; set; }
        public int edicao4 { get; set; }
        public int nroEdicao5 { get; set; }
        public int edicao5 { get; set; }
    }
}
