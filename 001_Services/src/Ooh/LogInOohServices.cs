/*
 * Looks up a UserOoh from a FilterLogIn, by Get or Post, through a repository created with each
 * service instance.
 */
using Entities.Ooh;
using Entities._Shared;
using Repository.Ooh;

namespace Services.Ooh
{
    /// <summary>
    /// Pass-through over LogInOohRepository.
    /// </summary>
    public class LogInOohServices
    {
        private LogInOohRepository _logInOohRepository;

        public LogInOohServices()
        {
            _logInOohRepository = new LogInOohRepository();
        }

        public UserOoh Get(FilterLogIn filter)
        {
            return _logInOohRepository.Get(filter);
        }

        /// <summary>
        /// Whatever UserOoh the repository returns, null included, goes to the caller unchecked.
        /// </summary>
        public UserOoh Post(FilterLogIn filter)
        {
            return _logInOohRepository.Post(filter);
        }
    }
}
