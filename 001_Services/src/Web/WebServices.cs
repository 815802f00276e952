/*
 * Lists, creates, updates and deletes Web records through one WebRepository made in the
 * constructor. Each write answers with a bool.
 */
using Repository.Web;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services.Web
{
    /// <summary>
    /// Pass-through over WebRepository; a cod_editor already there is not created again.
    /// </summary>
    public class WebServices
    {
        private WebRepository _webRepository;

        public WebServices()
        {
            _webRepository = new WebRepository();
        }

        public async Task<IEnumerable<Entities._Shared.Web>> GetAll()
        {
            return await _webRepository.GetAll();
        }

        public async Task<bool> Create(Entities._Shared.Web web)
        {
            // A record that WebExists reports as present is not written, so false from Create
            // means either a duplicate or a failed insert.
            if (await _webRepository.WebExists(web))
                return false;

            return await _webRepository.Create(web);
        }

        public async Task<bool> Update(Entities._Shared.Web web)
        {
            return await _webRepository.Update(web);
        }

        /// <summary>
        /// The record is identified by its numeric code alone.
        /// </summary>
        public async Task<bool> Delete(int codigo)
        {
            return await _webRepository.Delete(codigo);
        }
    }
}
