/*
 * Returns a fixed in-memory list of two TipoVenda entries without touching the database, with id 2
 * listed before id 1.
 */
using System.Collections.Generic;
using Entities._Shared;

namespace Repository.Jornais
{
    public class TipoVendaRepository
    {
        public IEnumerable<TipoVenda> Get()
        {
            return new List<TipoVenda>()
            {
                new TipoVenda() { idTipoVenda = 2, descricaoTipoVenda = "Assinaturas" },
                new TipoVenda() { idTipoVenda = 1, descricaoTipoVenda = "Venda Avulsa" }
            };
        }
    }
}
