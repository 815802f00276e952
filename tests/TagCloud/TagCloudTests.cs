/*
 * Checks the tag-cloud endpoints on the CYSATIX database: the word lists ranked by summed page
 * views, in their all, active, filtered, top and per-date forms, and the saving of permanent and
 * temporary stop words. Nuvem deletes and reinserts the 921 words before each test. Words reduces
 * an answer to "text weight" pairs for those words only, so other rows never enter the expected
 * arrays.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.TagCloud
{
    public class TagCloudTests
    {
        private static JToken Get(string route) => Api.Json(Api.Send(HttpMethod.Get, "tagcloud/" + route));

        /// <summary>
        /// The digits-only word is matched by its exact text because it does not end in 921.
        /// </summary>
        private static string[] Words(string route) =>
            Get(route).Where(w => ((string)w["text"]).EndsWith("921") || (string)w["text"] == "02072091").Select(w => $"{w["text"]} {w["weight"]}").ToArray();

        private static void Nuvem()
        {
            Db.Sql("CYSATIX", "DELETE FROM [TagCloud] WHERE [Word] LIKE '%921' OR [Word] = '02072091'");
            Db.Sql("CYSATIX", "DELETE FROM [StopWord] WHERE [Word] LIKE '%921'");
            Db.Sql("CYSATIX", "DELETE FROM [TempStopWord] WHERE [Word] LIKE '%921'");
            // alfa921 has two rows on one day, summed to 150; inativa921 and futuro921 are
            // inactive.
            Db.Sql("CYSATIX", @"INSERT INTO [TagCloud] ([Date], [Word], [PageViews], [Active]) VALUES
                ('2091-07-01', 'velho921', 500, 1), ('2091-07-02', 'alfa921', 100, 1), ('2091-07-02', 'alfa921', 50, 1), ('2091-07-02', 'beta921', 120, 1),
                ('2091-07-02', 'gama921', 90, 1), ('2091-07-02', 'delta921', 80, 1), ('2091-07-02', '02072091', 70, 1), ('2091-07-02', 'inativa921', 999, 0),
                ('2091-07-03', 'futuro921', 10, 0)");
            // delta921 becomes a permanent stop word.
            Db.Sql("CYSATIX", "INSERT INTO [StopWord] ([Word]) VALUES ('delta921')");
            // Both temporary stop words are dated on the second day, although velho921's row lies
            // on the first.
            Db.Sql("CYSATIX", "INSERT INTO [TempStopWord] ([Word], [Date]) VALUES ('gama921', '2091-07-02'), ('velho921', '2091-07-02')");
        }

        [Fact]
        public void ListsTheWordsByTheirPageViews()
        {
            Nuvem();

            // The full list includes inactive rows and ranks by page views.
            Assert.Equal(new[] { "inativa921 999", "velho921 500", "alfa921 150", "beta921 120", "gama921 90", "delta921 80", "02072091 70", "futuro921 10" }, Words("obter"));
            // The active list drops the two inactive words but keeps the stop words.
            Assert.Equal(new[] { "velho921 500", "alfa921 150", "beta921 120", "gama921 90", "delta921 80", "02072091 70" }, Words("obterativo"));
            // Compared with the active list, the filtered one loses velho921, delta921 and the
            // digits-only word, yet keeps gama921.
            Assert.Equal(new[] { "alfa921 150", "beta921 120", "gama921 90" }, Words("obterfiltrado"));
            Assert.Equal(new[] { "alfa921 150", "beta921 120", "gama921 90" }, Words("obterfiltradoativo"));
            Assert.Equal(new[] { "alfa921 150", "beta921 120" }, Words("obtertop/3"));
            // The top word carries the date of its rows.
            Assert.Equal("2091-07-02", Get("obtertop/1")[0]["date"].ToObject<System.DateTime>().ToString("yyyy-MM-dd"));
            // The per-date list holds only that day's words.
            Assert.Equal(new[] { "velho921 500" }, Words("obterdata/5/2091-07-01"));
        }

        [Fact]
        public void SavesAndRemovesTheStopWordsBeforeAnswering()
        {
            Nuvem();
            var lista = Get("stopwords/2091-07-02");
            var delta = lista["stopWord"].Single(s => (string)s["text"] == "delta921");
            var gama = lista["tempStopWord"].Single(s => (string)s["text"] == "gama921");
            // Both temporary stop words are listed under this date.
            Assert.Equal(new[] { "gama921", "velho921" }, lista["tempStopWord"].Select(s => (string)s["text"]).OrderBy(s => s));

            var body = new JObject
            {
                ["addStopWord"] = new JArray(new JObject { ["text"] = "beta921" }),
                ["removeStopWord"] = new JArray(delta),
                ["addTempStopWord"] = new JArray(new JObject { ["text"] = "alfa921", ["date"] = "2091-07-02T15:00:00" }),
                ["removeTempStopWord"] = new JArray(gama)
            };
            // The four changes go in one request, which answers true.
            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Post, "tagcloud/stopwords", body.ToString())));

            // After beta921 and alfa921 are added as stop words and delta921 and gama921 removed,
            // the top list holds gama921 and delta921.
            Assert.Equal(new[] { "gama921 90", "delta921 80" }, Words("obtertop/10"));
            lista = Get("stopwords/2091-07-02");
            Assert.Equal(new[] { "beta921" }, lista["stopWord"].Select(s => (string)s["text"]).Where(s => s.EndsWith("921")));
            // alfa921, sent with a time of day, is listed under its date.
            Assert.Equal(new[] { "alfa921", "velho921" }, lista["tempStopWord"].Select(s => (string)s["text"]).OrderBy(s => s));

            body["addStopWord"] = new JArray(new JObject { ["text"] = null });
            body["removeStopWord"] = body["addTempStopWord"] = body["removeTempStopWord"] = new JArray();
            // A stop word with a null text makes the request fail with 500.
            Assert.Equal(HttpStatusCode.InternalServerError, Api.Send(HttpMethod.Post, "tagcloud/stopwords", body.ToString()).StatusCode);
        }
    }
}
