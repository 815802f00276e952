/*
 * Holds one summary row for a vehicle: the filiado name, site, city and UF, and id and description
 * pairs for tipo veiculo, tipo ponto, region and state.
 */
namespace Entities.Gratuitos
{
    public class ListaVeiculos
    {
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public string nomeFiliado { get; set; }
        public string site { get; set; }
        public string cidade { get; set; }
        public string UF { get; set; }
        public int idTipoVeiculo { get; set; }
        public string descricaoTipoVeiculo { get; set; }
        /// <summary>
        /// periodicidade and diasDaSemana are free text, not parsed values.
        /// </summary>
        public string periodicidade { get; set; }
        public string diasDaSemana { get; set; }
        public int idTipoPonto { get; set; }
        public string descricaoTipoPonto { get; set; }
        public int idRegiao { get; set; }
        public string descricaoRegiao { get; set; }
        public int idEstado { get; set; }
        public string descricaoEstado { get; set; }
        /// <summary>
        /// distribuicao is a 64-bit whole number here, whereas ListaVeiculosDetalhes stores it as a
        /// double.
        /// </summary>
        public long distribuicao { get; set; }
    }
}
