/*
 * Holds one detailed row for a vehicle at a single distribution point. It carries the vehicle's
 * own city and the point's region, state, city and zone as id and description pairs, an
 * observation, coordinates, a regional flag, a point count and distribution.
 */
namespace Entities.Gratuitos
{
    public class ListaVeiculosDetalhes
    {
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public string nomeFiliado { get; set; }
        public string site { get; set; }
        public string cidade { get; set; }
        public string UF { get; set; }
        public string cidadeVeiculo { get; set; }
        public int idTipoVeiculo { get; set; }
        public string descricaoTipoVeiculo { get; set; }
        public string periodicidade { get; set; }
        public string diasDaSemana { get; set; }
        public int idObservacao { get; set; }
        public string descricaoObservacao { get; set; }
        public int idTipoPonto { get; set; }
        public string descricaoTipoPonto { get; set; }
        public int idPontoDistribuicao { get; set; }
        /// <summary>
        /// Latitude and longitude are kept as strings, so callers must parse them before doing any
        /// numeric use.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public int idRegiao { get; set; }
        public string descricaoRegiao { get; set; }
        public int idEstado { get; set; }
        public string descricaoEstado { get; set; }
        public int idCidade { get; set; }
        public string descricaoCidade { get; set; }
        public int idZona { get; set; }
        public string descricaoZona { get; set; }
        public bool flagRegional { get; set; }
        public int qtdePontos { get; set; }
        /// <summary>
        /// distribuicao is a double, so it can hold fractional values, unlike the long field in the
        /// summary ListaVeiculos.
        /// </summary>
        public double distribuicao { get; set; }
    }
}
