/*
 * Looks up the published period for a platform name through one repository made per service
 * instance. The repository's answer is returned synchronously and unchanged.
 */
using Entities._Shared;
using Repository.Totalview;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over PeriodoDivulgadoRepository.
    /// </summary>
    public class PeriodoDivulgadoServices
    {
        private PeriodoDivulgadoRepository _periodoDivulgadoRepository;

        public PeriodoDivulgadoServices()
        {
            _periodoDivulgadoRepository = new PeriodoDivulgadoRepository();
        }

        /// <summary>
        /// The platform text goes on unvalidated.
        /// </summary>
        public PeriodoDivulgado Get(string plataforma)
        {
            return _periodoDivulgadoRepository.Get(plataforma);
        }
    }
}
