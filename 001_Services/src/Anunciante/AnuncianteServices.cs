/*
 * Creates, updates, deletes and reads advertisers together with their agency links, and on delete
 * also their responsible-person links. Create and Update read AnuncianteExists as an int: positive
 * is a matching record's id, negative is a lookup error, zero means no match. Agency links are
 * written after the advertiser row by passing a new Anunciante that carries only the id and
 * IdsAgencia. Write methods return a Portuguese status message instead of throwing, and any
 * exception maps to the generic error text.
 */
using Entities.Anunciante;
using Repository.Anunciante;
using System.Linq;
using System.Threading.Tasks;
using Repository.Responsaveis;

namespace Services.Anunciante
{
    public class AnuncianteServices
    {

        /// <summary>
        /// The constructor creates all three repositories, so each service instance holds its own
        /// set.
        /// </summary>
        private readonly AnuncianteRepository _anuncianteRepository;
        private readonly AnuncianteContaRepository _anuncianteContaRepository;
        private readonly ResponsaveisAnuncianteRepository _responsavelAnuncianteRespository;

        public AnuncianteServices()
        {
            _anuncianteRepository = new AnuncianteRepository();
            _anuncianteContaRepository = new AnuncianteContaRepository();
            _responsavelAnuncianteRespository = new ResponsaveisAnuncianteRepository();
        }

        public async Task<System.Collections.Generic.IEnumerable<Entities.Anunciante.Anunciante>> GetAll()
        {
            var result = await _anuncianteRepository.GetAll();

            return result;
        }

        public async Task<string> Create(Entities.Anunciante.Anunciante anunciante)
        {
            try
            {
                var anuncianteExists = await _anuncianteRepository.AnuncianteExists(anunciante);
                // Any positive match refuses creation, whatever its id.
                if (anuncianteExists > 0)
                {
                    return "Já existe um anunciante com esse nome!";
                }
                if (anuncianteExists < 0)
                {
                    return "Ocorreu um erro na verificação do anunciante";
                }

                if (await _anuncianteRepository.Create(anunciante))
                {
                     // The lookup runs again after insert because Create returns only a bool, and
                     // the positive result here is used as the new advertiser's id for the agency
                     // links.
                     anuncianteExists = await _anuncianteRepository.AnuncianteExists(anunciante);
                     if (anuncianteExists < 0)
                     {
                         return "Ocorreu um erro na verificação do anunciante";
                     }

                    // Only the id and agency list are passed on, so the link repository sees no
                    // other input fields.
                    if (await _anuncianteContaRepository.Create(new Entities.Anunciante.Anunciante() {IdAnunciante = anuncianteExists, IdsAgencia = anunciante.IdsAgencia}))
                    {
                        return "Anunciante e Agências foram criados com sucesso!";
                    }
                    else
                    { 
                        // The advertiser row stays in place when linking fails; this method does
                        // not remove it.
                        return "Anunciante criado com sucesso, porém não foi possível vincular as agências!";
                    }
                }

                return "Ocorreu um erro ao criar o anunciante!";
            }
            catch (System.Exception e)
            {
                return "Ocorreu um erro ao criar o anunciante!";
            }
        }

        public async Task<string> Update(Entities.Anunciante.Anunciante anunciante)
        {
            try
            {
                var anuncianteExists = await _anuncianteRepository.AnuncianteExists(anunciante);
                // A match on the advertiser's own id is allowed, so saving an unchanged name
                // passes. For example, editing id 7 continues when the lookup returns 7 but stops
                // when it returns 9.
                if (anuncianteExists > 0 && anunciante.IdAnunciante != anuncianteExists)
                {
                    return "Já existe um anunciante com essa descrição";
                }
                if (anuncianteExists < 0)
                {
                    return "Ocorreu um erro na verificação do anunciante";
                }

                if (await _anuncianteRepository.Update(anunciante))
                {
                    // Agency links are replaced, not merged: all links for the id are deleted,
                    // then the full IdsAgencia list is recreated. If the delete fails, no create
                    // is tried.
                    if (!await _anuncianteContaRepository.Delete(anunciante.IdAnunciante))
                    {
                        return "Anunciante alterado com sucesso, porém não foi possível vincular as agências!";
                    }

                    if (await _anuncianteContaRepository.Create(new Entities.Anunciante.Anunciante() { IdAnunciante = anunciante.IdAnunciante, IdsAgencia = anunciante.IdsAgencia }))
                    {
                        return "Anunciante e Agências foram alterados com sucesso!";
                    }
                    else
                    {
                        return "Anunciante alterado com sucesso, porém não foi possível vincular as agências!";
                    }
                }

                return "Ocorreu um erro ao alterar o anunciante!";
            }
            catch (System.Exception e)
            {
                return "Ocorreu um erro ao alterar o anunciante!";
            }
        }

        public async Task<string> Delete(int idAnunciante)
        {
            try
            {
                // Both link deletes run before either result is checked, so responsible-person
                // links are removed even when agency link removal failed.
                var deleteConta = await _anuncianteContaRepository.Delete(idAnunciante);

                var deleteResponsaveis = await _responsavelAnuncianteRespository.Delete(idAnunciante);

                // The advertiser row is deleted only when both link tables were cleared; otherwise
                // the generic error is returned.
                if (deleteConta && deleteResponsaveis)
                {
                    deleteConta = await _anuncianteRepository.Delete(idAnunciante);

                    if (deleteConta)
                    {
                        return "Anunciante excluído com sucesso!";
                    }
                }
               
                return "Ocorreu um erro ao excluir o anunciante!";
            }
            catch (System.Exception e)
            {
                return "Ocorreu um erro ao excluir o anunciante!";
            }
        }

        /// <summary>
        /// Fills IdsAgencia on the passed object and returns that same instance. When no links are
        /// found the list keeps its incoming value, and any exception returns null.
        /// </summary>
        public async Task<Entities.Anunciante.Anunciante> Details(Entities.Anunciante.Anunciante anunciante)
        {
            try
            {
                var anuncianteAgencia = await _anuncianteContaRepository.Get(anunciante.IdAnunciante);
                if (anuncianteAgencia != null && anuncianteAgencia.Count() > 0)
                {
                    anunciante.IdsAgencia = anuncianteAgencia.Select(s => s.IdAgencia.ToString()).ToList();
                }

                return anunciante;
            }
            catch (System.Exception e)
            {
                return null;
            }
        }
    }
}
