/*
 * Returns two fixed format types built in code, Digital with id 2 and Impressa with id 1.
 */
using Entities._Shared;
using System.Collections.Generic;

namespace Repository._Shared
{
    public class TipoFormatoRepository
    {
        public IEnumerable<TipoFormato> Get()
        {
            // Digital is listed first, so callers get the entries in that order rather than sorted
            // by id.
            return new List<TipoFormato>()
            {
                new TipoFormato()
                {
                    idTipoFormato = 2,
                    descricaoTipoFormato = "Digital"
                },
                new TipoFormato()
                {
                    idTipoFormato = 1,
                    descricaoTipoFormato = "Impressa"
                }
            };
        }
    }
}
