/*
 * Reads the PeriodoDivulgado from a repository created per service instance; the call takes no
 * input.
 */
using Entities._Shared;
using Repository.Controladas;

namespace Services.Controladas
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
        /// The result is returned without any check, null included.
        /// </summary>
        public PeriodoDivulgado Get()
        {
            return _periodoDivulgadoRepository.Get();
        }
    }
}
