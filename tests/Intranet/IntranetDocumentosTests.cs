/*
 * Updates seeded rows of the bylaws and technical-standards tables by id. Each POST carries a
 * Base64 PDF that is written under /tmp/backend-files/documentos and exposed as a
 * /files/documentos link.
 */
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Intranet
{
    public class IntranetDocumentosTests
    {
        private const string Route = "intranet/institucional/documentos/";

        [Fact]
        public void UpdatesTheBylawsAndATechnicalStandardWithTheirPdfs()
        {
            // Both tables get a row with the fixed id 92101, so the POSTs below update an existing
            // row instead of inserting one.
            Db.MySql("DELETE FROM intranet_documentos_estatuto_social WHERE id = 92101");
            Db.MySql("DELETE FROM intranet_documentos_normas_tecnicas WHERE id = 92101");
            Db.MySql("INSERT INTO intranet_documentos_estatuto_social (id, descricao) VALUES (92101, 'Estatuto 921')");
            Db.MySql("INSERT INTO intranet_documentos_normas_tecnicas (id, descricao) VALUES (92101, 'Norma 921')");

            Api.Send(HttpMethod.Post, Route + "estatutoSocial", "{\"id\":92101,\"descricao\":\"Estatuto novo 921\",\"nomeArquivo\":\"estatuto-92101.pdf\",\"base64Pdf\":\"JVBERg==\"}");
            // The description sent here is expected to be dropped: the check below still reads the
            // seeded one, so for a standard only the file changes.
            Api.Send(HttpMethod.Post, Route + "normasTecnicas", "{\"id\":92101,\"descricao\":\"ignorada\",\"nomeArquivo\":\"norma-92101.pdf\",\"base64Pdf\":\"JVBERi0y\"}");

            // estatutoSocial answers one object, while normasTecnicas answers a list that is
            // searched by id.
            var estatuto = Api.Json(Api.Send(HttpMethod.Get, Route + "estatutoSocial"));
            Assert.Equal(new[] { "Estatuto novo 921", "/files/documentos/estatuto-92101.pdf" }, new[] { (string)estatuto["descricao"], (string)estatuto["linkArquivo"] });
            var norma = Api.Json(Api.Send(HttpMethod.Get, Route + "normasTecnicas")).Single(n => (int)n["id"] == 92101);
            Assert.Equal(new[] { "Norma 921", "norma-92101.pdf", "/files/documentos/norma-92101.pdf" },
                new[] { (string)norma["descricao"], (string)norma["nomeArquivo"], (string)norma["linkArquivo"] });
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, File.ReadAllBytes("/tmp/backend-files/documentos/estatuto-92101.pdf"));
            // For the standard only the file's existence is checked, not its bytes.
            Assert.True(File.Exists("/tmp/backend-files/documentos/norma-92101.pdf"));
        }
    }
}
