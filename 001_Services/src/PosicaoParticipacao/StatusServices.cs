/*
 * Returns the Status sequence from a StatusRepository created in the constructor, passed through
 * unchanged with no filtering or caching.
 */
using System.Collections.Generic;
using Entities.PosicaoParticipacao;
using Repository.PosicaoParticipacao;

namespace Services.PosicaoParticipacao
{
    public class StatusServices
    {
        private StatusRepository _statusRepository;

        public StatusServices()
        {
            _statusRepository = new StatusRepository();
        }

        public IEnumerable<Status> Get()
        {
            return _statusRepository.Get();
        }
    }
}
