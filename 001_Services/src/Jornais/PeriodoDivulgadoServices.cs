/*
 * Returns the published period from the repository.
 */
using Entities.Jornais;
using Repository.Jornais;

namespace Services.Jornais
{
    public class PeriodoDivulgadoServices
    {
        private PeriodoDivulgadoRepository _periodoDivulgadoRepository;

        public PeriodoDivulgadoServices()
        {
            _periodoDivulgadoRepository = new PeriodoDivulgadoRepository();
        }

        /// <summary>
        /// The return type is the shared PeriodoDivulgado entity, named in full here.
        /// </summary>
        public Entities._Shared.PeriodoDivulgado Get()
        {
            return _periodoDivulgadoRepository.Get();
        }
    }
}
