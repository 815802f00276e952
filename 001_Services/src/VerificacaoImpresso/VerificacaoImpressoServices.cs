/*
 * Reads print-verification records, a single date record and the list of filiado codes. Each call
 * awaits one repository instance made in the constructor and returns its result unchanged. Only
 * GetList narrows the records, using the filiado array it is given.
 */
using Repository.VerificacaoImpresso;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services.VerificacaoImpresso
{
    /// <summary>
    /// Pass-through over VerificacaoImpressoRepository.
    /// </summary>
    public class VerificacaoImpressoServices
    {
        private VerificacaoImpressoRepository _verificacaoImpressoRepository;

        public VerificacaoImpressoServices()
        {
            _verificacaoImpressoRepository = new VerificacaoImpressoRepository();
        }

        public async Task<IEnumerable<Entities.VerificacaoImpresso.VerificacaoImpresso>> GetAllList()
        {
            return await _verificacaoImpressoRepository.GetAllList();
        }

        /// <summary>
        /// The filiado array is passed on as is. What a null or empty array returns is decided by
        /// the repository.
        /// </summary>
        public async Task<IEnumerable<Entities.VerificacaoImpresso.VerificacaoImpresso>> GetList(string[] filiado)
        {
            return await _verificacaoImpressoRepository.GetList(filiado);
        }

        /// <summary>
        /// Yields a single record rather than a list.
        /// </summary>
        public async Task<Entities.VerificacaoImpresso.VerificacaoImpresso> GetDateTime()
        {
            return await _verificacaoImpressoRepository.GetDateTime();
        }

        public async Task<IEnumerable<string>> GetFiliados()
        {
            return await _verificacaoImpressoRepository.GetFiliados();
        }
    }
}
