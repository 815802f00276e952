/*
 * Returns a fixed list of four sale types built in memory, with no database access. Each call
 * creates a new list, ordered by ids 2, 5, 4, 1.
 */
using System.Collections.Generic;
using Entities._Shared;

namespace Repository.PosicaoParticipacao
{
    public class TipoVendaRepository
    {
        public IEnumerable<TipoVenda> Get()
        {
            return new List<TipoVenda>
            {
                new TipoVenda { idTipoVenda = 2, obs = "Jornal/Revista", descricaoTipoVenda = "Assinatura" },
                new TipoVenda { idTipoVenda = 5, obs = "Controladas", descricaoTipoVenda = "Gratuita" },
                new TipoVenda { idTipoVenda = 4, obs = "Controladas", descricaoTipoVenda = "Paga" },
                new TipoVenda { idTipoVenda = 1, obs = "Jornal/Revista", descricaoTipoVenda = "Venda Avulsa" }
            };
        }
    }
}
