/*
 * Returns TipoFormato records from a repository built in the constructor, passing them on
 * unchanged.
 */
using System.Collections.Generic;
using Entities._Shared;
using Repository._Shared;

namespace Services._Shared
{
    public class TipoFormatoServices
    {
        private TipoFormatoRepository _tipoFormatoRepository;

        public TipoFormatoServices()
        {
            _tipoFormatoRepository = new TipoFormatoRepository();
        }

        public IEnumerable<TipoFormato> Get()
        {
            return _tipoFormatoRepository.Get();
        }
    }
}
