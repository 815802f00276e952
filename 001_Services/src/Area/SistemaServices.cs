/*
 * Returns every Sistema record straight from a SistemaRepository that the constructor creates,
 * adding no filtering, error handling or messages.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Entities._Shared;
using Repository.Area;

namespace Services.Area
{
    public class SistemaServices
    {
        private readonly SistemaRepository _sistemaRepository;

        public SistemaServices()
        {
            _sistemaRepository = new SistemaRepository();
        }

        public async Task<IEnumerable<Sistema>> GetAll()
        {
            var result = await _sistemaRepository.GetAll();

            return result;
        }
    }
}
