/*
 * Offers three reads of Estado through one repository created per service instance: all of them,
 * one by id, or a filtered set.
 */
using Entities.Gratuitos;
using Entities._Shared;
using Estado = Entities.Gratuitos.Estado;
using Repository.Gratuitos;
using System.Collections.Generic;

namespace Services.Gratuitos
{
    /// <summary>
    /// Pass-through over the repository of the same name.
    /// </summary>
    public class EstadoServices
    {
        private EstadoRepository _estadoRepository;

        public EstadoServices()
        {
            _estadoRepository = new EstadoRepository();
        }

        public IEnumerable<Estado> Get()
        {
            return _estadoRepository.Get();
        }

        public Estado Get(int id)
        {
            return _estadoRepository.Get(id);
        }

        public IEnumerable<Estado> Post(Filtros filtros)
        {
            return _estadoRepository.Post(filtros);
        }
    }
}
