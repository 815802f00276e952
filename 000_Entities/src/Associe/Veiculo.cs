/*
 * Describes one Veiculo using only string properties: dates, yes/no answers and categories are all
 * text.
 */
namespace Entities.Associe
{
    public class Veiculo
    {
        public string Titulo { get; set; }
        /// <summary>
        /// Nothing here parses or checks these values, so a reader must convert dates and flags
        /// from whatever text form they were stored in.
        /// </summary>
        public string DataLancamento { get; set; }
        public string DataEncerramento { get; set; }
        public string PossuiEdicaoDigital { get; set; }
        public string Segmento { get; set; }
        public string SubSegmento { get; set; }
        public string TipoCirculacao { get; set; }
        public string MediaVeiculo { get; set; }
        public string Periodicidade { get; set; }
        public string SuplementoDaPublicacao { get; set; }
        public string Url { get; set; }
        public string Analytics { get; set; }
        public string Local { get; set; }
        public string Cidade { get; set; }
        public string Contribuicao { get; set; }
        public string ExibicaoDigital { get; set; }
        public string ExibicaoEstatico { get; set; }
        public string ModalidadeFixo { get; set; }
        public string ModalidadeMovel { get; set; }
    }
}
