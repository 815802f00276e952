/*
 * Returns the Veiculos sequence from a VeiculosRepository created in the constructor, passed
 * through unchanged with no filtering or caching.
 */
using System.Collections.Generic;
using Entities.PosicaoParticipacao;
using Repository.PosicaoParticipacao;


namespace Services.PosicaoParticipacao
{
    public class VeiculosServices
    {
        private VeiculosRepository _veiculosRepository;

        public VeiculosServices()
        {
            _veiculosRepository =  new VeiculosRepository();
        }

        public IEnumerable<Veiculos> Get()
        {
            return _veiculosRepository.Get();
        }
    }
}
