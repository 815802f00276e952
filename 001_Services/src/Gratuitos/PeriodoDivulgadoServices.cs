using Entities._Shared;
using Repository.Gratuitos;

namespace Services.Gratuitos
{
    /// <summary>
    /// Pass-through over the repository; the returned period is not checked here.
    /// </summary>
    public class PeriodoDivulgadoServices
    {
        private PeriodoDivulgadoRepository _periodoDivulgadoRepository;

        public PeriodoDivulgadoServices()
        {
            _periodoDivulgadoRepository = new PeriodoDivulgadoRepository();
        }

        public PeriodoDivulgado Get()
        {
            return _periodoDivulgadoRepository.Get();
        }
    }
}
