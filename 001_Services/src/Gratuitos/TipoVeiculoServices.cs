/*
 * Reads TipoVeiculo entries through a repository created in the constructor: as a full list, by
 * id, or by shared filters.
 */
using Entities.Gratuitos;
using Entities._Shared;
using Repository.Gratuitos;
using System.Collections.Generic;

namespace Services.Gratuitos
{
    /// <summary>
    /// Pass-through over the repository of the same name.
    /// </summary>
    public class TipoVeiculoServices
    {
        /// <summary>
        /// The field is not readonly, though only the constructor assigns it.
        /// </summary>
        private TipoVeiculoRepository _tipoVeiculoRepository;

        public TipoVeiculoServices()
        {
            _tipoVeiculoRepository = new TipoVeiculoRepository();
        }

        public IEnumerable<TipoVeiculo> Get()
        {
            return _tipoVeiculoRepository.Get();
        }

        /// <summary>
        /// The id goes through unchecked, so a zero or negative value is left to the repository.
        /// </summary>
        public TipoVeiculo Get(int id)
        {
            return _tipoVeiculoRepository.Get(id);
        }

        public IEnumerable<TipoVeiculo> Post(Filtros filtros)
        {
            return _tipoVeiculoRepository.Post(filtros);
        }
    }
}
