using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Intranet
{
    public class IntranetAtasDasAssembleiasTests
    {
        private const string Route = "intranet/institucional/atas";

        private static JToken[] Atas() => Api.Json(Api.Send(HttpMethod.Get, Route)).Where(a => ((string)a["assunto"]).EndsWith(" 921")).ToArray();

        [Fact]
        public void SavesTheMinutesWithTheirPdfThenUpdatesListsAndDeletesThem()
        {
            Db.MySql("DELETE FROM intranet_atas_das_assembleias WHERE assunto LIKE '% 921'");
            File.Delete("/tmp/backend-files/atas/ata-92101.pdf");
            var pdf = new byte[] { 37, 80, 68, 70, 9, 2, 1 };

            var saved = Api.Json(Api.Send(HttpMethod.Post, Route, JToken.FromObject(new
            { Data = "2091-03-04", Assunto = "Assembleia 921", NomeArquivo = "ata-92101.pdf", Ordem = 92101, Base64Pdf = Convert.ToBase64String(pdf) }).ToString()));

            Assert.True((long)saved["id"] > 0);
            Assert.Equal("/files/atas/ata-92101.pdf", (string)saved["linkArquivo"]);
            Assert.Equal("", (string)saved["base64Pdf"]);
            Assert.Equal(pdf, File.ReadAllBytes("/tmp/backend-files/atas/ata-92101.pdf"));

            saved["assunto"] = "Assembleia alterada 921";
            saved["base64Pdf"] = null;
            Api.Send(HttpMethod.Post, Route, saved.ToString());
            var ata = Atas().Single();
            Assert.Equal(new[] { "Assembleia alterada 921", "/files/atas/ata-92101.pdf" }, new[] { (string)ata["assunto"], (string)ata["linkArquivo"] });
            Assert.Equal(new DateTime(2091, 3, 4), (DateTime)ata["data"]);

            Assert.Equal((string)saved["id"], Api.Body(Api.Send(HttpMethod.Post, Route + "/" + saved["id"])));
            Assert.Empty(Atas());
        }

        [Fact]
        public void AFileNameOutsideTheFolderIsRefusedAndNothingIsSaved()
        {
            Db.MySql("DELETE FROM intranet_atas_das_assembleias WHERE assunto LIKE '% 921'");

            var answer = Api.Send(HttpMethod.Post, Route, JToken.FromObject(new
            { Data = "2091-03-04", Assunto = "Fora 921", NomeArquivo = "../ata-92102.pdf", Base64Pdf = "JVBERg==" }).ToString());

            Assert.Equal(HttpStatusCode.InternalServerError, answer.StatusCode);
            Assert.False(File.Exists("/tmp/backend-files/ata-92102.pdf"));
            Assert.Empty(Atas());
        }
    }
}
