/*
 * Holds one campaign's summary with its anunciante, vehicle, start and end dates, and integer
 * Previsto and Realizado counts.
 */
using System;

namespace Entities.Ooh
{
    public class CampaignReport
    {
        public int IdCampanha { get; set; }
        public string Titulo { get; set; }
        public string Anunciante { get; set; }
        public string Veiculo { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        public int Previsto { get; set; }
        public int Realizado { get; set; }
    }
}
