using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using REST.MediaPlanner.ViewModels._Shared;

namespace REST.Cysatix.Controllers._Shared
{
    /// <summary>
    /// Forwards a CEP lookup to the ViaCEP service and reshapes its JSON into CepVM.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class BuscaCEPController : ApiController
    {
        // Reutilizar o mesmo HttpClient ao invés de instanciar um novo a cada requisição (evita Socket Exhaustion).
        private static readonly HttpClient client = new HttpClient();

        // Anotação de otimização com FromUri e mapeamento de Rota
        [REST.Cysatix.Filters.DeflateCompression]
        [Route("_Shared/BuscaCEP/{cep}")]
        public async Task<IHttpActionResult> Get([FromUri] string cep)
        {
            // Remover caracteres não numéricos do CEP
            string cepLimpo = new string(cep.Where(char.IsDigit).ToArray());

            // Digits are kept and everything else is dropped, so "12.345-678" becomes "12345678";
            // any other digit count is rejected before a network call.
            if (cepLimpo.Length != 8)
            {
                return BadRequest("O CEP deve conter 8 dígitos.");
            }

            try
            {
                // The ViaCepUrl setting must end with "/" since "ws/" is appended directly; if the
                // setting is absent the URL is relative and GetAsync throws, reaching the catch.
                string url = $"{System.Configuration.ConfigurationManager.AppSettings["ViaCepUrl"]}ws/{cepLimpo}/json/";
                var response = await client.GetAsync(url);

                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();
                    var viaCepResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ViaCepResponse>(content);

                    // An unknown CEP still returns a success status, with an erro flag in the
                    // body.
                    if (viaCepResponse.Erro) // Verifica se o CEP não existe no ViaCEP
                    {
                        return NotFound();
                    }

                    var cepVM = new CepVM
                    {
                        Resultado = true,
                        Cep = viaCepResponse.Cep,
                        LogradouroCurto = viaCepResponse.Logradouro,
                        Logradouro = viaCepResponse.Logradouro,
                        Bairro = viaCepResponse.Bairro,
                        Cidade = viaCepResponse.Localidade,
                        Estado = viaCepResponse.Uf,      // Mapeamento do estado
                        Uf = viaCepResponse.Uf,          // Mapeamento da UF
                        IdIBGE = viaCepResponse.Ibge    // Mapeamento do código IBGE
                    };

                    return Ok(cepVM);
                }
                else
                {
                    // Any non-success status from ViaCEP, including 400, becomes a 500 here; the
                    // upstream code is not passed on.
                    return InternalServerError(new System.Exception("Falha ao consultar o serviço de CEP."));
                }
            }
            catch (System.Exception ex)
            {
                return InternalServerError(ex);
            }
        }
    }

    // Classe para mapear a resposta do ViaCEP, incluindo o campo Erro
    public class ViaCepResponse
    {
        /// <summary>
        /// These names match ViaCEP's lowercase JSON fields because Json.NET matches property names
        /// case-insensitively.
        /// </summary>
        public string Cep { get; set; }
        public string Logradouro { get; set; }
        public string Bairro { get; set; }
        public string Localidade { get; set; }
        public string Uf { get; set; }
        public string Ibge { get; set; }
        public bool Erro { get; set; }
    }
}
