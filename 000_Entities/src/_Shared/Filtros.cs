/*
 * Filter with a current and a previous PeriodoFiltro, a list of idsVeiculos and a Permissao.
 */
using System.Collections.Generic;

namespace Entities._Shared
{
    public class Filtros
    {
        public PeriodoFiltro periodo { get; set; }
        public PeriodoFiltro periodoAnterior { get; set; }
        public List<int> idsVeiculos { get; set; }
        public Permissao permissao { get; set; }
    }
}
