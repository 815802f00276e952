/*
 * Exercises the OP-code endpoints of digital-circuit campaigns: a filtered campaign list with each
 * campaign's distinct OP-code count, a read of a campaign's OP rows, and an update that replaces
 * the whole set. Of the three seeded campaigns, 91622 has only a static circuit and 91623 has
 * status 4, so company 91621 should see only 91621. The update steps run in order, each reading
 * back what the step before left.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class CodigosOpPainelTests
    {
        [Fact]
        public void ListsTheDigitalCampaignsAndReadsAndReplacesTheirOpCodes()
        {
            // Status rows 3, 4 and 5 are deleted and re-inserted too, so their descriptions are
            // the ones asserted below. OP-2 is stored twice so that distinct codes differ from
            // rows.
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[StatusCampanha] WHERE [IdStatusCampanha] IN (3, 4, 5);
                DELETE FROM [mooh].[dbo].[Campanha] WHERE [IdCampanha] IN (91621, 91622, 91623);
                DELETE FROM [mooh].[dbo].[CampanhaCircuito] WHERE [IdCampanha] IN (91621, 91622, 91623);
                DELETE FROM [mooh].[dbo].[CampanhaOp] WHERE [IdCampanha] = 91621;
                DELETE FROM [mooh].[dbo].[Circuito] WHERE [IdCircuito] IN (91621, 91622);
                DELETE FROM [mooh].[dbo].[Veiculo] WHERE [IdVeiculo] = 91621;
                DELETE FROM [mooh].[dbo].[VeiculoPI] WHERE [IdVeiculoPI] = 91621;
                DELETE FROM [mooh].[dbo].[Company] WHERE [idCompany] = 91621;
                INSERT INTO [mooh].[dbo].[StatusCampanha] VALUES (3, 'Veículo'), (4, 'Em tratativa'), (5, 'Em veiculação');
                INSERT INTO [mooh].[dbo].[Veiculo] ([IdVeiculo], [Descricao], [IdCompany]) VALUES (91621, 'Digital 916', 91621);
                INSERT INTO [mooh].[dbo].[VeiculoPI] VALUES (91621, 'PI 916');
                INSERT INTO [mooh].[dbo].[Company] VALUES (91621, 91621);
                INSERT INTO [mooh].[dbo].[Circuito] ([IdCircuito], [Digital]) VALUES (91621, 1), (91622, 0);
                INSERT INTO [mooh].[dbo].[Campanha] ([IdCampanha], [IdStatusCampanha], [IdVeiculo], [IdVeiculoPI], [Titulo])
                    VALUES (91621, 3, 91621, 91621, 'Digital'), (91622, 5, 91621, 91621, 'Estática'), (91623, 4, 91621, 91621, 'Em tratativa');
                INSERT INTO [mooh].[dbo].[CampanhaCircuito] VALUES (91621, 91621), (91621, 91622), (91622, 91622), (91623, 91621);
                INSERT INTO [mooh].[dbo].[CampanhaOp] ([IdCampanha], [CodigoOp], [Tempo], [DataHoraInsert])
                    VALUES (91621, 'OP-1', 15, '2020-01-01'), (91621, 'OP-2', 30, '2020-01-01'), (91621, 'OP-2', 30, '2020-01-02');");

            var list = Api.Json(Api.Send(HttpMethod.Post, "ooh/CodigosOpPainel", "{\"idCompany\":91621,\"idProfile\":3}"));
            var campaign = list.Single();
            Assert.Equal(91621, (int)campaign["idCampanha"]);
            // Three stored rows but two distinct codes (OP-1, OP-2) give 2.
            Assert.Equal(2, (int)campaign["qtdCodigosOp"]);
            Assert.Equal("Veículo", (string)campaign["statusCampanha"]);
            // Company 47's list also holds 91621, though the campaign's vehicle belongs to company
            // 91621.
            Assert.Contains(91621, Api.Json(Api.Send(HttpMethod.Post, "ooh/CodigosOpPainel", "{\"idCompany\":47,\"idProfile\":3}")).Select(c => (int)c["idCampanha"]));
            Assert.Empty(Api.Json(Api.Send(HttpMethod.Post, "ooh/CodigosOpPainel", "{\"idCompany\":91629,\"idProfile\":3}")));
            // Profile 1 gets a JSON null rather than an empty list.
            Assert.Equal(JTokenType.Null, Api.Json(Api.Send(HttpMethod.Post, "ooh/CodigosOpPainel", "{\"idCompany\":91621,\"idProfile\":1}")).Type);

            // The read returns every row, the duplicate OP-2 included, so 3.
            Assert.Equal(3, Api.Json(Api.Send(HttpMethod.Get, "ooh/CodigosOpPainel/CampanhaOp/91621")).Count());

            // The first item carries its dataHoraInsert and the second has none; OP-2 is not sent
            // at all.
            var update = Api.Send(HttpMethod.Post, "ooh/CodigosOpPainel/Update/91621",
                "[{\"idCampanha\":91621,\"codigoOp\":\"OP-1\",\"tempo\":20,\"dataHoraInsert\":\"2020-01-01T00:00:00\"},{\"idCampanha\":91621,\"codigoOp\":\"OP-9\",\"tempo\":10}]");
            Assert.True((bool)Api.Json(update));
            var codes = Api.Json(Api.Send(HttpMethod.Get, "ooh/CodigosOpPainel/CampanhaOp/91621")).OrderBy(c => (string)c["codigoOp"]).ToList();
            // After the update only the sent codes remain, and both OP-2 rows are gone.
            Assert.Equal(new[] { "OP-1", "OP-9" }, codes.Select(c => (string)c["codigoOp"]));
            Assert.Equal(20, (int)codes[0]["tempo"]);
            // OP-1 keeps the insert time it was sent with and gains an update time near now; OP-9
            // gets an insert time near now and no update time. These ranges assume the API's clock
            // and this machine's agree within a minute.
            Assert.Equal(new DateTime(2020, 1, 1), (DateTime)codes[0]["dataHoraInsert"]);
            Assert.InRange((DateTime)codes[0]["dataHoraUpdate"], DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.InRange((DateTime)codes[1]["dataHoraInsert"], DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.Equal(JTokenType.Null, codes[1]["dataHoraUpdate"].Type);

            // An empty array still succeeds and removes every OP code of the campaign.
            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Post, "ooh/CodigosOpPainel/Update/91621", "[]")));
            Assert.Empty(Api.Json(Api.Send(HttpMethod.Get, "ooh/CodigosOpPainel/CampanhaOp/91621")));
        }
    }
}
