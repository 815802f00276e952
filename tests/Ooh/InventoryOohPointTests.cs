/*
 * Drives the inventory check endpoint for out-of-home points: listing a user's open schedules for
 * a day, then recording a check with coordinates, an optional photo and a note, and mailing it.
 * Each test seeds through OohData.Field. Put sends the check as raw JSON, and Check reads the
 * stored row back by verifier 91601 and note, so each test uses its own note.
 */
using Dapper;
using Repository;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class InventoryOohPointTests
    {
        /// <summary>
        /// QueryFirstOrDefault yields null when no row has this note; the later NotNull assertion
        /// relies on that to show a row was stored.
        /// </summary>
        private static dynamic Check(string obs)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                return connection.QueryFirstOrDefault("SELECT * FROM [mooh].[dbo].[InventarioVerificado] WHERE [IdVerificador] = 91601 AND [Observacao] = @obs", new { obs });
        }

        /// <summary>
        /// The user's longitude is always sent equal to the point's, so the radius depends only on
        /// the two latitudes. Images default to the JSON literal null.
        /// </summary>
        private static string Put(int profile, int schedule, int point, string lat, string lng, string userLat, string obs, string images = "null")
            => Api.Body(Api.Send(HttpMethod.Put, "ooh/InventoryOohPoint", $@"{{""idUser"":91601,""username"":""sup916@ooh.test"",""idProfile"":{profile},""idVehicle"":91601,
                ""idSchedule"":{schedule},""idPointOoh"":{point},""qtt"":1,""lat"":""{lat}"",""long"":""{lng}"",""userLat"":""{userLat}"",""userLong"":""{lng}"",
                ""obs"":""{obs}"",""validateInventory"":false,""validateCampaign"":true,""imageBytes"":{images}}}"));

        [Fact]
        public void ListsTheOpenPointsAndRecordsACheckWithPhotoAndMailsIt()
        {
            OohData.Field();
            OohData.Schedule(91611, 91601, 91601, "2031-05-02");
            OohData.Schedule(91612, 91601, 91603, "2031-05-02");
            // The schedule seeded with a null second argument is not among those listed.
            OohData.Schedule(91613, null, 91601, "2031-05-02");
            var list = "ooh/InventoryOohPoint?IdUser=91601&Campaign=true&IdCampaign=91601&DateSchedule=2031-05-02";

            var points = Api.Json(Api.Send(HttpMethod.Get, list))["result"];
            Assert.Equal(new[] { 91611, 91612 }, points.Select(p => (int)p["idSchedule"]).OrderBy(i => i));
            var point = points.First(p => (int)p["idSchedule"] == 91611);
            Assert.Equal("Painel A 916", (string)point["point"]);
            Assert.Equal("Avenida Paulista", (string)point["address"]);
            Assert.Equal(-23.5614, double.Parse((string)point["lat"], System.Globalization.CultureInfo.InvariantCulture));

            byte[] jpeg;
            using (var bitmap = new Bitmap(2, 2))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            // The key joins the vehicle, point and schedule ids sent below with today's date.
            // Files left by earlier runs on the same day are deleted so the single-file assertion
            // sees only this check's image.
            var key = "V91601P91601S91611D" + DateTime.Now.ToString("yyyyMMdd");
            foreach (var old in Directory.GetFiles("/tmp/backend-files/appimgs", key + "*.jpg"))
                File.Delete(old);
            // The point and the user are 0.0009 degrees of latitude apart, about 100 metres at
            // roughly 111 km per degree, which is the Raio asserted below.
            var answer = Put(6, 91611, 91601, "-23.5614", "-46.6559", "-23.5623", "vistoria 91601", $"[\"{Convert.ToBase64String(jpeg)}\"]");

            Assert.True((bool)Newtonsoft.Json.Linq.JToken.Parse(answer)["result"]["transaction"]);
            // Once checked, schedule 91611 drops out of the open list.
            Assert.Equal(new[] { 91612 }, Api.Json(Api.Send(HttpMethod.Get, list))["result"].Select(p => (int)p["idSchedule"]));
            var check = Check("vistoria 91601");
            Assert.Equal(key, (string)check.ChaveImagem);
            Assert.Equal(100, (int)Math.Round((double)check.Raio));
            Assert.InRange((DateTime)check.DataVerificacao, DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.Single(Directory.GetFiles("/tmp/backend-files/appimgs", key + "*.jpg"));

            var message = Mail.Find("vistoria 91601");
            Assert.Equal("sup916@ooh.test", message.To.Mailboxes.Single().Address);
            Assert.Single(message.Attachments);
            // The text quotes the point's data, the radius and the rejected line built from qtt 1.
            foreach (var text in new[] { "Painéis 916", "Avenida Paulista, 1000", "Raio: 100 metros", "Ponto Rejeitado com 1 Tela(s)/Face(s)" })
                Assert.Contains(text, message.TextBody);
        }

        [Fact]
        public void ACheckWithoutPhotoOrWithShortCoordinatesIsStoredAndOnlyTheSupplierIsMailed()
        {
            OohData.Field();

            // Schedule 0 with no image: the row is stored without an image key, and the mail has
            // no attachment.
            var answer = Put(6, 0, 91603, "-22.9711", "-43.1822", "-22.972", "sem foto 91601");
            Assert.True((bool)Newtonsoft.Json.Linq.JToken.Parse(answer)["result"]["transaction"]);
            var check = Check("sem foto 91601");
            Assert.Null(check.ChaveImagem);
            Assert.Equal(100, (int)Math.Round((double)check.Raio));
            var message = Mail.Find("sem foto 91601");
            Assert.Empty(message.Attachments);
            Assert.Contains("Segue abaixo as informações da Envidência Reportada:", message.TextBody);

            // Profile 3 stores the check but sends no mail, while profile 6 above does.
            Put(3, 0, 91603, "-22.9711", "-43.1822", "-22.972", "veiculo 91601");
            Assert.NotNull(Check("veiculo 91601"));
            Assert.Null(Mail.Find("veiculo 91601"));
        }

        [Fact]
        public void ACheckAtThePointItselfOrUnderACommaDecimalCultureIsStored()
        {
            OohData.Field();

            // Same point as above, but the sent latitude equals the user's, so Raio is 0. The
            // distance is measured between the coordinates in the request, not from a stored
            // position.
            Put(3, 0, 91603, "-23.4966", "-43.1822", "-23.4966", "no ponto 91601");
            Assert.Equal(0, (double)Check("no ponto 91601").Raio);

            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // Under pt-BR the decimal separator is a comma, yet the dotted strings still give 100,
            // so the parsing does not follow the current culture. The finally restores the culture
            // for later tests.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("pt-BR");
            try { Put(3, 0, 91603, "-22.9711", "-43.1822", "-22.972", "virgula 91601"); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            Assert.Equal(100, (int)Math.Round((double)Check("virgula 91601").Raio));
        }

        [Fact]
        public void ACheckOfAnUnknownPointAnswersAFailedCheck()
        {
            OohData.Field();
            // An unknown point gives 406 inside the body, with transaction false.
            var answer = Newtonsoft.Json.Linq.JToken.Parse(Put(6, 0, 91699, "-22.9711", "-43.1822", "-22.972", "desconhecido 91601"));
            Assert.Equal(406, (int)answer["statusCode"]);
            Assert.False((bool)answer["result"]["transaction"]);
        }
    }
}
