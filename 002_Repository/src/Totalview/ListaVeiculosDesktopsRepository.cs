/*
 * Returns the Totalview vehicle list for the filters by calling the shared devices query with the
 * fixed code 2.
 */
using Dapper;
using Entities._Shared;
using Repository.Common;
using System.Collections.Generic;

namespace Repository.Totalview
{
    public class ListaVeiculosDesktopsRepository
    {
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return TotalviewDevicesCommon.GetListaVeiculosDevicesTotalview(filtros, 2);
        }
    }
}
