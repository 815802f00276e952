/*
 * Holds one flat report row for a vehicle over a range from periodo to periodoFinal. It gives the
 * headquarters region, state and city, and a separate circulation region and state, each as an id
 * and description pair. It also carries format, sale type and periodicity pairs and a 64-bit
 * circulacao total.
 */
using System;

namespace Entities.Controladas
{
    public class ListaVeiculos
    {
        public DateTime periodo { get; set; }
        public DateTime periodoFinal { get; set; }
        /// <summary>
        /// The id fields are non-nullable ints, so an absent value reads as 0.
        /// </summary>
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public string nomeFiliado { get; set; }
        public string site { get; set; }
        public string cidade { get; set; }
        public string UF { get; set; }
        public int idTipoEdicao { get; set; }
        public string descricaoTipoEdicao { get; set; }
        public int idRegiaoSede { get; set; }
        public string descricaoRegiaoSede { get; set; }
        public int idEstadoSede { get; set; }
        public string descricaoEstadoSede { get; set; }
        public int idCidadeSede { get; set; }
        public string descricaoCidadeSede { get; set; }
        public int idRegiao { get; set; }
        public string descricaoRegiao { get; set; }
        public int idEstado { get; set; }
        public string descricaoEstado { get; set; }
        public string paisUf { get; set; }
        /// <summary>
        /// flagCapital is a nullable bool, so it has three states: true, false, or null when not
        /// known.
        /// </summary>
        public bool? flagCapital { get; set; }
        public int idTipoFormato { get; set; }
        public string descricaoTipoFormato { get; set; }
        public int idTipoVenda { get; set; }
        public string descricaoTipoVenda { get; set; }
        public int idTipoPeriodicidade { get; set; }
        public string descricaoTipoPeriodicidade { get; set; }
        public long circulacao { get; set; }
    }
}
