/*
 * Returns the audited OOH vehicles straight from the repository.
 */
using Entities._Shared;
using Repository._Shared;
using System.Collections.Generic;

namespace Services._Shared
{
    public class VeiculosOOHAuditadosServices
    {
        private VeiculosOOHAuditadosRepository _veiculosOOHAuditadosRepository;

        public VeiculosOOHAuditadosServices()
        {
            _veiculosOOHAuditadosRepository = new VeiculosOOHAuditadosRepository();
        }

        /// <summary>
        /// Synchronous lookup with no filtering.
        /// </summary>
        public IEnumerable<VeiculosAuditados> Get()
        {
            return _veiculosOOHAuditadosRepository.Get();
        }
    }
}
