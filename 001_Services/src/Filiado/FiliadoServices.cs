/*
 * Reads affiliate records through FiliadoRepository. GetAll runs in two steps: it loads the base
 * list, then passes it to FetchFiliado, whose result is what callers receive. Details adds the
 * affiliate's linked advertiser ids to the object it is given.
 */
using Entities.Filiado;
using Repository.Filiado;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Services.Filiado
{
    public class FiliadoServices
    {
        private readonly FiliadoRepository _filiadoRepository;


        public FiliadoServices()
        {
            _filiadoRepository = new FiliadoRepository();
        }

        public async Task<IEnumerable<Entities.Filiado.Filiado>> GetAll()
        {
            var filiados = await _filiadoRepository.GetAll();

            return await _filiadoRepository.FetchFiliado(filiados);
        }

        public async Task<Entities.Filiado.Filiado> Details(Entities.Filiado.Filiado filiado)
        {
            try
            {
                // The lookup uses both the id and Veiculo. Ids are stored as strings; when none
                // are found IdsAnunciantes keeps its incoming value, and any exception returns
                // null.
                var filiadosAnunciante = await _filiadoRepository.GetAnunciantes(filiado.IdFiliado, filiado.Veiculo);
                if (filiadosAnunciante != null && filiadosAnunciante.Count() > 0)
                {
                    filiado.IdsAnunciantes = filiadosAnunciante.Select(s => s.IdAnunciante.ToString()).ToList();
                }
                return filiado;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
