/*
 * Report filter that combines id lists for geography, reports, vehicles, categories and types with
 * a current and a previous PeriodoFiltro. It also carries a meses count, a tipoMedia code and the
 * caller's Permissao.
 */
using System.Collections.Generic;
using Entities._Shared;

namespace Entities.PosicaoParticipacao
{
    public class Filtros
    {
        public List<int> geoRegiao { get; set; }
        public List<int> geoEstado { get; set; }
        public List<int> relatorio { get; set; }
        public PeriodoFiltro periodo { get; set; }
        public PeriodoFiltro periodoAnterior { get; set; }
        public int meses { get; set; }
        public int tipoMedia { get; set; }
        public List<int> veiculos { get; set; }
        public List<int> categoria { get; set; }
        /// <summary>
        /// status is a list of strings while the other id filters are int lists; this matches the
        /// string idStatus in Status.
        /// </summary>
        public List<string> status { get; set; }
        public List<int> tipoFormato { get; set; }
        public List<int> tipoVenda { get; set; }
        public List<int> tipoPeriodicidade { get; set; }
        /// <summary>
        /// tipoLocalidade holds plain bool values, while ListaVeiculos.localidade is bool? and can
        /// also be null.
        /// </summary>
        public List<bool> tipoLocalidade { get; set; }
        public Permissao permissao { get; set; }
    }
}
