/*
 * Returns the shared PeriodoDivulgado object from a Revistas PeriodoDivulgadoRepository created in
 * the constructor, passed through unchanged.
 */
namespace Services.Revistas
{
    public class PeriodoDivulgadoServices
    {
        private Repository.Revistas.PeriodoDivulgadoRepository _periodoDivulgadoRepository;
        public PeriodoDivulgadoServices()
        {
            _periodoDivulgadoRepository = new Repository.Revistas.PeriodoDivulgadoRepository();
        }

        public Entities._Shared.PeriodoDivulgado Get()
        {
            return _periodoDivulgadoRepository.Get();
        }
    }
}
