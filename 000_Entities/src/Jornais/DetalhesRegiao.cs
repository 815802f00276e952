/*
 * Holds one regional detail row for a vehicle: edition type, format, three day counts, region,
 * state, paisUf and a capital flag. It then carries figures split by Sunday or multi-day span and
 * by avulsa or assinatura.
 */
namespace Entities.Jornais
{
    public class DetalhesRegiao
    {
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public int idTipoEdicao { get; set; }
        public string descricaoTipoEdicao { get; set; }
        public int idTipoFormato { get; set; }
        public string descricaoTipoFormato { get; set; }
        public int qtdeDias { get; set; }
        public int qtdeDiasSegDom { get; set; }
        public int qtdeDiasSegSab { get; set; }
        public int idRegiao { get; set; }
        public string descricaoRegiao { get; set; }
        public int idEstado { get; set; }
        public string descricaoEstado { get; set; }
        public string paisUf { get; set; }
        public bool capital { get; set; }
        /// <summary>
        /// These figures are single-precision floats, so whole numbers above 16,777,216 cannot all
        /// be stored exactly; 16,777,217 rounds to 16,777,216.
        /// </summary>
        public float domingo { get; set; }
        public float segDom { get; set; }
        public float domingoAvulsa { get; set; }
        public float segSabAvulsa { get; set; }
        public float segDomAvulsa { get; set; }
        public float domingoAssinatura { get; set; }
        public float segSabAssinatura { get; set; }
        public float segDomAssinatura { get; set; }
    }
}
