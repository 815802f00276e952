/*
 * Seeds three magazine titles with print and complementary circulation. Checks which rows the
 * title-list report answers for a month, a set of titles and a state permission. Each test first
 * runs the shared magazine setup. Post flattens the rows to title, state, format and circulation,
 * sorted as strings, so the order of the answer does not matter.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Revistas
{
    public class ListaVeiculosRevistasTests
    {
        private static void Seed()
        {
            Magazines.Seed();
            Magazines.Title(91101, 2, 1, "Revista 911");
            Magazines.Title(91102, 11, 1, "Revista 911 - Digital");
            Magazines.Title(91103, 2, 11, "Revista 911 Online", 9112);
            // The third row of 91101 covers July to December, so its 999 appears only when month
            // 12 is requested.
            Db.MySql(@"INSERT INTO circulacao_revista (codPublicacao, codTipoCirculacao, codTipoPeriodicidade, codEstado, metropolitana, mes, ano, mesFinal, anoFinal, qtdeCirculacao) VALUES
                (91101, 1, 9111, 9111, 'S', 1, 2023, 6, 2023, 100), (91101, 2, 9111, 9112, 'N', 1, 2023, 6, 2023, 50), (91101, 1, 9111, 9111, 'S', 7, 2023, 12, 2023, 999),
                (91102, 1, 9111, 9111, 'N', 1, 2023, 6, 2023, 30), (91103, 1, 9111, 9112, 'N', 1, 2023, 6, 2023, 20)");
            Db.MySql(@"INSERT INTO circulacao_revista_complementar (codPublicacao, codTipoCirculacao, codTipoPeriodicidade, mes, ano, mesFinal, anoFinal, vendaAvulsaNaoLocalizavel) VALUES
                (91103, 1, 9111, 1, 2023, 6, 2023, 7), (91102, 1, 9111, 1, 2023, 6, 2023, 5), (91101, 1, 9111, 1, 2023, 6, 2023, 9), (91103, 2, 9111, 1, 2023, 6, 2023, 8)");
        }

        /// <summary>Rows of the 911xx titles as "title:state:format:circulation", sorted.</summary>
        private static string[] Post(string filtros)
        {
            var response = Api.Send(HttpMethod.Post, "Revistas/ListaVeiculosRevistas", filtros);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Integer division by 100 keeps ids 91100 to 91199, so rows from other data are
            // ignored.
            return Api.Json(response).Where(r => (int)r["idVeiculo"] / 100 == 911)
                .Select(r => $"{r["idVeiculo"]}:{r["idEstado"]}:{r["idTipoFormato"]}:{r["circulacao"]}").OrderBy(s => s).ToArray();
        }

        [Fact]
        public void ListsPrintDigitalAndUnlocatedCirculationOfTheMonth()
        {
            Seed();

            // print by state; the type-11 edition under its print title; unlocated single copies of codCirculacao 11 titles and of type-11 editions
            Assert.Equal(new[] { "91101:1:2:5", "91101:9111:1:100", "91101:9111:2:30", "91101:9112:1:50", "91103:1:2:7", "91103:9112:2:20" }, Post(Magazines.Filtros(3)));

            var row = Api.Json(Api.Send(HttpMethod.Post, "Revistas/ListaVeiculosRevistas", Magazines.Filtros(3)))
                .First(r => (int)r["idVeiculo"] == 91101 && (int)r["circulacao"] == 100);
            // The 100-circulation row carries publisher, seat, state, format, sale type and
            // periodicity descriptions, plus the June 2023 end of its source row.
            Assert.Equal("Revista 911|Editora 911|Cidade A|RA|Estado A|Cidade A|br-ra|True|Impresso|Venda Avulsa|Periodicidade 911|2023-06-01",
                string.Join("|", new[] { "veiculo", "nomeFiliado", "cidade", "uf", "descricaoEstadoSede", "descricaoCidadeSede", "paisUf", "flagCapital", "descricaoTipoFormato", "descricaoTipoVenda", "descricaoTipoPeriodicidade" }
                    .Select(k => (string)row[k]).Concat(new[] { ((System.DateTime)row["periodoFinal"]).ToString("yyyy-MM-dd") })));
        }

        [Fact]
        public void KeepsTheStatesOfThePermissionAndTheChosenTitlesWithinTheRange()
        {
            Seed();

            // With the states "9112, x", only the two rows of 91103 remain, and the non-numeric
            // entry does not make the call fail.
            Assert.Equal(new[] { "91103:1:2:7", "91103:9112:2:20" }, Post(Magazines.Filtros(3, estados: "9112, x")));
            // A list of zeros answers the same six rows as no permission.
            Assert.Equal(6, Post(Magazines.Filtros(3, estados: "0,0,0")).Length);

            // with titles, rows must start and end between periodoAnterior and periodo
            Assert.Equal(new[] { "91101:1:2:5", "91101:9111:1:100", "91101:9111:2:30", "91101:9112:1:50" }, Post(Magazines.Filtros(6, ids: "[91101]")));
            Assert.Contains("91101:9111:1:999", Post(Magazines.Filtros(12, ids: "[91101]")));
            // Month 5 ends before the seeded rows end in June, so no row of 91101 fits within
            // January to May.
            Assert.Empty(Post(Magazines.Filtros(5, ids: "[91101]")));
        }
    }
}
