/*
 * Returns two fixed edition types, Principal and Suplemento, built in code with no database
 * access.
 */
using Entities._Shared;
using System.Collections.Generic;

namespace Repository._Shared
{
    public class TipoEdicaoRepository
    {
        public IEnumerable<TipoEdicao> Get()
        {
            return new List<TipoEdicao>()
            {
                new TipoEdicao()
                {
                    // idsTipoEdicao holds several ids as one comma-separated string. A caller has
                    // to split it, e.g. "1,2,5,6" into four ids.
                    idsTipoEdicao = "1,2,5,6",
                    descricaoTipoEdicao = "Principal"
                },
                new TipoEdicao()
                {
                    idsTipoEdicao = "3,4,7,8",
                    descricaoTipoEdicao = "Suplemento"
                }
            };
        }
    }
}
