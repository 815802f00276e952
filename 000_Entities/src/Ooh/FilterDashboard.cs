/*
 * Dashboard filter with Mes and Ano as strings, lists of Setor ids, states, cities and advertiser
 * ids, and the requesting User.
 */
using System.Collections.Generic;
using Entities._Shared;

namespace Entities.Ooh
{
    public class FilterDashboard
    {
        public string Mes { get; set; }
        public string Ano { get; set; }
        public List<int> Setor { get; set; }
        public List<string> GeoEstado { get; set; }
        public List<string> GeoCidade { get; set; }
        public List<int> IdAnunciantes { get; set; }
        public User User { get; set; }
    }
}
