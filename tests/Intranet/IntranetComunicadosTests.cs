/*
 * Saving a notice must decode its Base64Pdf into a file under /tmp/backend-files/certificados,
 * named by NomeArquivo. The list then exposes it as a /files/certificados link, and posting to the
 * route plus the id removes the notice.
 */
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Intranet
{
    public class IntranetComunicadosTests
    {
        private const string Route = "intranet/institucional/comunicados";

        private static JToken[] Comunicados() => Api.Json(Api.Send(HttpMethod.Get, Route)).Where(c => ((string)c["titulo"]).EndsWith(" 921")).ToArray();

        [Fact]
        public void SavesANoticeWithItsPdfInTheCertificatesFolderListsAndDeletesIt()
        {
            Db.MySql("DELETE FROM intranet_comunicados WHERE titulo LIKE '% 921'");
            // The file is removed first, so the read below can only pass if this run wrote it.
            File.Delete("/tmp/backend-files/certificados/comunicado-92101.pdf");

            var saved = Api.Json(Api.Send(HttpMethod.Post, Route, JToken.FromObject(new
            { Comunicado = "921/2091", Titulo = "Aviso 921", NomeArquivo = "comunicado-92101.pdf", Base64Pdf = "JVBERi0x" }).ToString()));

            // The expected bytes are what the posted Base64Pdf decodes to.
            Assert.Equal(new byte[] { 37, 80, 68, 70, 45, 49 }, File.ReadAllBytes("/tmp/backend-files/certificados/comunicado-92101.pdf"));
            var comunicado = Comunicados().Single();
            // linkArquivo is the public path, not the disk path under /tmp.
            Assert.Equal(new[] { (string)saved["id"], "921/2091", "/files/certificados/comunicado-92101.pdf" },
                new[] { (string)comunicado["id"], (string)comunicado["comunicado"], (string)comunicado["linkArquivo"] });

            Api.Send(HttpMethod.Post, Route + "/" + saved["id"]);
            Assert.Empty(Comunicados());
        }
    }
}
