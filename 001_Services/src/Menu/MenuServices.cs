/*
 * Reads menu topics, either all of them or per profile, and creates or changes one. The
 * repository's boolean answers are turned into user messages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Entities._Shared;
using Repository.Menu;

namespace Services.Menu
{
    /// <summary>
    /// Menu topics; creating and changing one report the repository's answer as a message that
    /// holds "sucesso" or "Erro", as the controller checks.
    /// </summary>
    public class MenuServices
    {
        private readonly MenuRepository _menuRepository;

        public MenuServices()
        {
            _menuRepository = new MenuRepository();
        }

        public async Task<IEnumerable<MenuTopics>> GetAll()
        {
            return await _menuRepository.GetAll();
        }

        public async Task<IEnumerable<MenuTopics>> GetByProfile(int idProfile)
        {
            return await _menuRepository.GetByProfile(idProfile);
        }

        /// <summary>
        /// Create checks for an existing topic first, so a duplicate gets the error message without
        /// an insert. The check and the insert run as two separate repository calls.
        /// </summary>
        public async Task<string> CreateMenuTopic(MenuProfileArea menu)
        {
            if (await _menuRepository.MenuTopicExists(menu))
                return "Erro: já existe um tópico de menu para essa área";

            if (await _menuRepository.CreateMenuTopic(menu))
                return "Tópico de menu criado com sucesso";

            return "Erro ao criar o tópico de menu";
        }

        /// <summary>
        /// Update has no existence check, so a false from the repository, for whatever reason,
        /// gives the generic error.
        /// </summary>
        public async Task<string> UpdateMenuTopic(MenuProfileArea menu)
        {
            if (await _menuRepository.UpdateMenuTopic(menu))
                return "Tópico de menu alterado com sucesso";

            return "Erro ao alterar o tópico de menu";
        }
    }
}
