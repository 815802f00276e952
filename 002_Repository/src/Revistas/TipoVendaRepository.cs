/*
 * Returns a newly built, fixed list of two sale types, "Assinaturas" with id 2 and "Venda Avulsa"
 * with id 1, without querying any database.
 */
using Entities;
using Entities._Shared;
using System.Collections.Generic;

namespace Repository.Revistas
{
    public class TipoVendaRepository
    {
        public IEnumerable<TipoVenda> Get()
        {
            return new List<TipoVenda>()
            {
                new TipoVenda(){ idTipoVenda = 2, descricaoTipoVenda="Assinaturas"},
                new TipoVenda(){ idTipoVenda = 1, descricaoTipoVenda="Venda Avulsa"}
            };
        }
    }
}
