/*
 * User endpoints for the Spa area, each forwarding to one UsuarioServices instance: reading a
 * single user, the user list, new users and the gerente, two color lists, and the auditor list,
 * plus saving and deleting users. Deletion is keyed by the UsuarioConfig id rather than the user
 * id.
 */
using Entities.Spa;
using Services.Spa;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers.Spa
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UsuarioController : ApiController
    {
        private readonly UsuarioServices _usuarioServices;

        public UsuarioController()
        {
            _usuarioServices = new UsuarioServices();
        }

        // GET: api/Usuario/
        [HttpGet, Route("usuario/")]
        public async System.Threading.Tasks.Task<IEnumerable<Usuario>> GetUsuarioList()
        {
            return await _usuarioServices.GetUsuarioList();
        }

        // GET: api/Usuario
        [HttpGet, Route("usuario/{idUsuario}")]
        public async System.Threading.Tasks.Task<Usuario> GetUsuario(int idUsuario)
        {
            return await _usuarioServices.GetUsuario(idUsuario);
        }

        // GET: api/Usuario
        [HttpGet, Route("gerente/")]
        public async System.Threading.Tasks.Task<Usuario> GetGerente()
        {
            return await _usuarioServices.GetGerente();
        }
        // GET: api/Usuario/
        [HttpGet, Route("usuario/novo")]
        public async System.Threading.Tasks.Task<IEnumerable<Usuario>> GetUsuarioNovoList()
        {
            // Attribute routing ranks literal segments ahead of parameters, so usuario/novo
            // reaches this action rather than being read as an idUsuario.
            return await _usuarioServices.GetUsuarioNovoList();
        }

        // GET: api/Usuario/
        [HttpGet, Route("usuario/cor/")]
        public async System.Threading.Tasks.Task<IEnumerable<string>> GetUsuarioCorList()
        {
            // usuario/cor/ and cor/ are separate actions backed by different service methods,
            // GetUsuarioCorList and GetCores.
            return await _usuarioServices.GetUsuarioCorList();
        }

        // GET: api/Usuario/
        [HttpGet, Route("cor/")]
        public async System.Threading.Tasks.Task<IEnumerable<string>> GetCores()
        {
            return await _usuarioServices.GetCores();
        }

        [HttpPost, Route("usuario/save/")]
        public async System.Threading.Tasks.Task SaveUsuario(Usuario usuario)
        {
            await _usuarioServices.SaveUsuario(usuario);
        }

        [HttpPost, Route("usuario/delete/{idUsuarioConfig}")]
        public async System.Threading.Tasks.Task DeleteUsuario(int idUsuarioConfig)
        {
            // The route value is an idUsuarioConfig, so a caller holding only idUsuario must first
            // obtain that user's config id.
            await _usuarioServices.DeleteUsuario(idUsuarioConfig);
        }

        [HttpGet, Route("auditor/{idUsuario}/{canAgendar}")]
        public async System.Threading.Tasks.Task<IEnumerable<Usuario>> GetAuditorList(int idUsuario, bool canAgendar)
        {
            // Takes the same idUsuario and canAgendar pair as the agenda route but returns the
            // users themselves rather than their events.
            return await _usuarioServices.GetAuditorList(idUsuario, canAgendar);
        }
    }
}
