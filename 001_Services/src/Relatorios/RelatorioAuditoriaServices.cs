/*
 * Lists RelatorioAuditoria entries, saves or removes one, and reads a table view. All of it runs
 * synchronously through a repository created with the service.
 */
using Entities.Relatorios;
using Repository.Relatorios;
using System.Collections.Generic;

namespace Services.Relatorios
{
    /// <summary>
    /// Pass-through over RelatorioAuditoriaRepository.
    /// </summary>
    public class RelatorioAuditoriaServices
    {
        private RelatorioAuditoriaRepository _relatorioAuditoriaRepository;

        public RelatorioAuditoriaServices()
        {
            _relatorioAuditoriaRepository = new RelatorioAuditoriaRepository();
        }

        public IEnumerable<RelatorioAuditoria> GetAll()
        {
            return _relatorioAuditoriaRepository.GetAll();
        }

        /// <summary>
        /// The bool is the repository's result, handed back unchanged.
        /// </summary>
        public bool AddOrUpdate(RelatorioAuditoria model)
        {
            return _relatorioAuditoriaRepository.AddOrUpdate(model);
        }

        /// <summary>
        /// Removal is keyed by ano alone, and the value is passed on unchecked.
        /// </summary>
        public bool Remove(int ano)
        {
            return _relatorioAuditoriaRepository.Remove(ano);
        }

        public IEnumerable<TabelaRelatorioAuditoria> GetTable()
        {
            return _relatorioAuditoriaRepository.GetTable();
        }
    }
}
