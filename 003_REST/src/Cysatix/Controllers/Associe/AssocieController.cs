/*
 * Handles membership requests over HTTP. Get returns one stored request by id through the service.
 * Post stamps the incoming request with a protocol number and a request time, saves it through the
 * service, and sends a confirmation email when the service reply contains "OK". The email goes to
 * the distinct addresses of the request's responsible people, with a fixed copy list. Its body
 * lists either the company name or the vehicle titles, depending on IdFiliacao.
 */
using Entities.Associe;
using Entities.Email;
using REST.Cysatix.Filters;
using Services.Associe;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Associe
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AssocieController : ApiController
    {
        /// <summary>
        /// Created once in the constructor, and each action of this controller goes through it.
        /// </summary>
        private AssocieServices _associeServices = null;
        public AssocieController()
        {
            _associeServices = new AssocieServices();
        }

        [DeflateCompression]
        public async Task<Entities.Associe.Associe> Get(long id)
        {
            return await _associeServices.GetAsync(id);
        }

        [DeflateCompression]
        public async Task<string> Post([FromBody]Entities.Associe.Associe associe)
        {
            // The protocol is whole seconds since the Unix epoch in UTC, and the long cast
            // truncates the fraction, so 90.7 seconds becomes 90. Two requests within the same
            // second therefore get the same protocol.
            associe.Pedido.Protocolo = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            // This is local server time, unlike the UTC protocol above, and it is the time the
            // email shows.
            associe.Pedido.DataHoraSolicitacao = DateTime.Now;
            var retorno = await _associeServices.PostAsync(associe);
            // This is a substring test, so any reply containing "OK" triggers the email. The reply
            // goes back to the caller whether or not an email was sent.
            if (retorno.Contains("OK"))
                SendEmail(associe);
            return retorno;
        }

        private void SendEmail(Entities.Associe.Associe associe)
        {
            var mailPost = "";
            // When IdFiliacao is 4, two more addresses join the copy list. The leading comma in
            // mailPost joins them onto the end of the fixed list.
            if (associe.Pedido.IdFiliacao == 4)
            {
                mailPost = ",contato.c@mail.example,contato.d@mail.example";
            }
            // Distinct drops repeated addresses, so a person listed under two responsible entries
            // gets one message.
            var mails = associe.Responsaveis.Select(a => a.Email).Distinct();
            string to = string.Join(",", mails.ToArray());
            string cc = $"contato.b@mail.example,atendimento@mail.example,contato.a@mail.example{mailPost}";
            string subject = $"[Associe-se - Pedido] - Filiação {associe.Pedido.Filiacao}";

            var vehicleTitle = "O(s) veículo(s) de comunicação(ões) solicitado(s)";

            var titulos = new StringBuilder();
            // For IdFiliacao 7, 8 or 9, the body shows the request's RazaoSocial under a heading
            // specific to that value. Any other value lists each vehicle title on its own line
            // under the default heading.
            if (associe.Pedido.IdFiliacao == 7)
            {
                vehicleTitle = "Agência Solicitada";
                titulos.AppendLine($"  - {associe.Pedido.RazaoSocial}");
            }
            else
                if (associe.Pedido.IdFiliacao == 8)
            {
                vehicleTitle = "Assinante Solicitado";
                titulos.AppendLine($"  - {associe.Pedido.RazaoSocial}");
            }
            else
                if (associe.Pedido.IdFiliacao == 9)
            {
                vehicleTitle = "Anunciante Solicitado";
                titulos.AppendLine($"  - {associe.Pedido.RazaoSocial}");

            }
            else
            {
                foreach (Veiculo veic in associe.Veiculos)
                {
                    titulos.AppendLine($"  - {veic.Titulo}");
                }
            }

            string body = $@"
Agradecemos seu contato em {associe.Pedido.DataHoraSolicitacao.ToString("dd/MM/yyyy HH:mm:ss")}, cujo número de protocolo é {associe.Pedido.Protocolo}.

{vehicleTitle}:
{titulos.ToString()}
Iremos analisar sua solicitação de filiação, em cumprimento às definições do Estatuto Social e das Normas Técnicas do QUAVOMEX, e retornaremos o contato em breve.

Salientamos que esse Pedido de Filiação só pode ser divulgado após o recebimento do respectivo comunicado de que o mesmo foi aprovado pelo QUAVOMEX.

Atenciosamente,

Gerência Administrativa QUAVOMEX - Área de Filiação.";
            // The value Send returns is discarded, so Post still returns the service reply
            // unchanged.
            Infrastructure.EmailManager.Send(to, cc, subject, body, false);
        }
    }
}
