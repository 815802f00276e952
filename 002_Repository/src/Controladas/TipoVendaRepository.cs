/*
 * Returns a fixed pair of sale types, Gratuita with id 5 and Paga with id 4, without any database
 * query.
 */
using Entities._Shared;
using System.Collections.Generic;

namespace Repository.Controladas
{
    public class TipoVendaRepository
    {
        public IEnumerable<TipoVenda> Get()
        {
            return new List<TipoVenda>
            {
                new TipoVenda { idTipoVenda = 5, descricaoTipoVenda = "Gratuita" },
                new TipoVenda { idTipoVenda = 4, descricaoTipoVenda = "Paga" }
            };
        }
    }
}
