/*
 * Returns VeiculosAuditados records through a repository created in the constructor.
 */
using System.Collections.Generic;
using Entities._Shared;
using Repository._Shared;

namespace Services._Shared
{
    public class VeiculosAuditadosServices
    {
        private VeiculosAuditadosRepository _veiculosAuditadosRepository;

        public VeiculosAuditadosServices()
        {
            _veiculosAuditadosRepository = new VeiculosAuditadosRepository();
        }

        public IEnumerable<VeiculosAuditados> Get()
        {
            // Always passes false, so callers cannot choose the other value; what the flag selects
            // is decided in the repository.
            return _veiculosAuditadosRepository.Get(false);
        }
    }
}
