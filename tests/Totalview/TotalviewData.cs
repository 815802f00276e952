/*
 * Seeds the print titles and circulation that the Totalview list tests share, and reads a list's
 * answer back as text a test can compare. Seed clears and rewrites the MySQL circulation rows of
 * ids 91200 to 91299. Post sends one period to a list controller and keeps only the 912xx rows as
 * sorted strings, so a test can compare its whole answer with one array.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Tests.Gratuitos;
using Tests.Revistas;
using Xunit;

namespace Tests.Totalview
{
    /// <summary>The free titles of GratuitosData plus newspapers 91211-91215, weekly magazines 91221-91223, a monthly 91224,
    /// a fortnightly 91225, a yearly 91226 and controlled titles 91231-91232, with their March 2023 circulation.</summary>
    public static class TotalviewData
    {
        public static void Seed()
        {
            // The free titles come from GratuitosData, so the free-titles list test reads the same
            // seed as the other lists.
            GratuitosData.Seed();
            // Each run deletes this id range before inserting, so the rows below are the only
            // circulation rows of these titles.
            foreach (var table in new[] { "circulacao_jornal_regional", "circulacao_revista", "circulacao_revista_complementar" })
                Db.MySql($"DELETE FROM {table} WHERE codPublicacao BETWEEN 91200 AND 91299");
            // Each tuple holds id, publication type, circulation type, name and periodicity, and
            // is passed to Magazines.Title with state 9121. The type 11 titles are the digital
            // editions that the lists answer under their print title.
            foreach (var (id, tipo, circulacao, nome, periodicidade) in new[] {
                (91211, 1, 4, "Jornal 912", 1), (91212, 11, 4, "Jornal 912 - Digital", 1), (91213, 3, 4, "Suplemento 912", 1), (91214, 7, 4, "Caderno 912", 1), (91215, 5, 4, "Edição 912", 1),
                (91221, 2, 1, "Semanal 912", 2), (91222, 11, 1, "Semanal 912 - Digital", 2), (91223, 2, 11, "Semanal 912 Online", 2),
                (91224, 2, 1, "Mensal 912", 4), (91225, 2, 1, "Quinzenal 912", 3), (91226, 2, 1, "Anual 912", 91201),
                (91231, 2, 2, "Controlada 912", 4), (91232, 11, 2, "Controlada 912 - Digital", 4) })
                Magazines.Title(id, tipo, circulacao, nome, 9121, periodicidade);
            // Newspaper rows are kept per title, state and month. The two month-3 rows of 91211 in
            // state 9121 sum to 1000 + 200 = 1200, and its month-4 row of 999 must stay out.
            Db.MySql(@"INSERT INTO circulacao_jornal_regional (codPublicacao, codEstado, mes, ano, segDom) VALUES
                (91211, 9121, 3, 2023, 1000), (91211, 9121, 3, 2023, 200), (91211, 9122, 3, 2023, 500), (91211, 9121, 4, 2023, 999),
                (91212, 9121, 3, 2023, 300), (91213, 9121, 3, 2023, 80), (91214, 9122, 3, 2023, 60), (91215, 9121, 3, 2023, 40)");
            // Magazine rows span from mes to mesFinal. The rows for months 1 to 6 cover month 3,
            // the 91221 row for months 7 to 12 does not, and the monthly and fortnightly rows span
            // month 3 alone.
            Db.MySql(@"INSERT INTO circulacao_revista (codPublicacao, codTipoCirculacao, codEstado, mes, ano, mesFinal, anoFinal, qtdeCirculacao) VALUES
                (91221, 1, 9121, 1, 2023, 6, 2023, 100), (91221, 2, 9121, 1, 2023, 6, 2023, 20), (91221, 1, 9122, 1, 2023, 6, 2023, 50), (91221, 1, 9121, 7, 2023, 12, 2023, 999),
                (91222, 1, 9121, 1, 2023, 6, 2023, 30), (91223, 1, 9122, 1, 2023, 6, 2023, 20), (91224, 1, 9121, 3, 2023, 3, 2023, 70), (91225, 1, 9121, 3, 2023, 3, 2023, 35),
                (91226, 1, 9121, 1, 2023, 12, 2023, 15), (91231, 4, 9121, 1, 2023, 6, 2023, 200), (91232, 4, 9121, 1, 2023, 6, 2023, 40)");
            // Unlocated single-copy sales are stored per title and circulation type; the weekly
            // list answers them as state 1, BR-NL.
            Db.MySql(@"INSERT INTO circulacao_revista_complementar (codPublicacao, codTipoCirculacao, mes, ano, mesFinal, anoFinal, vendaAvulsaNaoLocalizavel) VALUES
                (91223, 1, 1, 2023, 6, 2023, 7), (91222, 1, 1, 2023, 6, 2023, 5), (91221, 1, 1, 2023, 6, 2023, 9), (91223, 2, 1, 2023, 6, 2023, 8)");
        }

        /// <summary>The 912xx rows a Totalview list answers for March 2023, as "title:name:format:state:paisUf:metric", sorted.</summary>
        public static string[] Post(string controller, string completo = "2023-03-15")
        {
            // The body fixes month 3 of 2023. Only completo changes, and it is the day the desktop
            // test moves within the month.
            var response = Api.Send(HttpMethod.Post, "Totalview/" + controller, $"{{\"periodo\":{{\"mes\":3,\"ano\":2023,\"completo\":\"{completo}\"}}}}");
            // Checking the status first makes a failing controller fail here on its status before
            // its body is read.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Integer division keeps the 912xx ids (for example, 91211 / 100 = 912) and drops
            // every other title in the shared database. Sorting makes the comparison independent
            // of the answer's order.
            return Api.Json(response).Where(r => (int)r["idVeiculo"] / 100 == 912)
                .Select(r => $"{r["idVeiculo"]}:{r["veiculo"]}:{r["descricaoTipoFormato"]}:{r["idEstado"]}:{r["paisUf"]}:{r["metrica"]}").OrderBy(s => s).ToArray();
        }
    }
}
