/*
 * One report result: descriptive strings for region, state, report, average type, vehicles,
 * category, status, edition, distribution, periodicity and locality, along with circulation and
 * vehicle totals and the vehicle rows.
 */
using System.Collections.Generic;

namespace Entities.PosicaoParticipacao
{
    public class ResultadoRelatorio
    {
        public string regiao { get; set; }
        public string estado { get; set; }
        public string relatorio { get; set; }
        public int totalCirculacao { get; set; }
        public string tipoMedia { get; set; }
        public string veiculos { get; set; }
        /// <summary>
        /// totalVeiculo is stored apart from listaVeiculos, so it need not equal that list's Count.
        /// </summary>
        public int totalVeiculo { get; set; }
        public List<ListaVeiculos> listaVeiculos { get; set; }
        public string categoria { get; set; }
        public string status { get; set; }
        public string edicao { get; set; }
        public string distribuicao { get; set; }
        public string periodicidade { get; set; }
        public string localidade { get; set; }
    }
}
