/*
 * Returns the two fixed locality types, Capital and Interior, built in code.
 */
using Entities._Shared;
using System.Collections.Generic;

namespace Repository._Shared
{
    public class TipoLocalidadeRepository
    {
        public IEnumerable<TipoLocalidade> Get()
        {
            return new List<TipoLocalidade>()
            {
                new TipoLocalidade()
                {
                    // The types are told apart by the boolean flagCapital, not by a numeric id:
                    // true is Capital and false is Interior.
                    flagCapital = true,
                    descricaoTipoLocalidade = "Capital"
                },
                new TipoLocalidade()
                {
                    flagCapital = false,
                    descricaoTipoLocalidade = "Interior"
                }
            };
        }
    }
}
