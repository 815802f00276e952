using Dapper;
using Repository;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Associe
{
    public class AssociePainelTests
    {
        private static void Insert()
        {
            Db.Sql("QUAVOMEX", "DELETE FROM [cysatix].[dbo].[AssocieStatus] WHERE [idAssocieStatus] IN (1, 2, 3)");
            Db.Sql("QUAVOMEX", "INSERT INTO [cysatix].[dbo].[AssocieStatus] ([idAssocieStatus], [associeStatus]) VALUES (1, 'Recebido'), (2, 'Aceito'), (3, 'Agregado')");
            foreach (var table in new[] { "associeResponsavel", "associeVeiculo", "Associe" })
                Db.Sql("QUAVOMEX", $"DELETE FROM [cysatix].[dbo].[{table}] WHERE [protocolo] IN (91501, 91502, 91503)");
            Db.Sql("QUAVOMEX", @"INSERT INTO [cysatix].[dbo].[Associe] ([protocolo], [idAssocieStatus], [dataHoraSolicitacao], [idFiliacao], [filiacao], [razaoSocial], [cnpj], [cidade], [estado]) VALUES
                (91501, 1, '2024-01-01', 4, 'Jornal', 'Painel915 A', '1', 'Rio', 'RJ'), (91502, 2, '2024-01-02', 4, 'Jornal', 'Painel915 B', '2', 'Rio', 'RJ'),
                (91503, 1, '2024-01-03', 12, 'Streaming', 'Canal915 SA', '91503000000100', 'Niteroi915', 'RJ')");
            Db.Sql("QUAVOMEX", @"INSERT INTO [cysatix].[dbo].[associeVeiculo] ([protocolo], [titulo], [url], [dataLancamento], [mediaVeiculo], [suplementoDaPublicacao])
                VALUES (91503, 'Canal915', 'https://video.test/channel/UC915', '05032021', '1500', 'Sobre915')");
        }

        [Fact]
        public void ListsTheRequestsByStatusOrAll()
        {
            Insert();

            var recebidos = Api.Json(Api.Send(HttpMethod.Get, "Associe/AssociePainel/1")).Where(p => (long)p["protocolo"] >= 91501 && (long)p["protocolo"] <= 91503);
            Assert.Equal(new[] { 91503, 91501 }, recebidos.Select(p => (int)p["protocolo"]));
            Assert.Equal("Recebido", (string)recebidos.First()["associeStatus"]);

            var todos = Api.Json(Api.Send(HttpMethod.Get, "Associe/AssociePainel?id=")).Where(p => (long)p["protocolo"] >= 91501 && (long)p["protocolo"] <= 91503);
            Assert.Equal(new[] { 91503, 91502, 91501 }, todos.Select(p => (int)p["protocolo"]));
        }

        [Fact]
        public void ChangesTheStatusWithItsNotes()
        {
            Insert();

            Assert.Equal("OK", (string)Api.Json(Api.Send(HttpMethod.Post, "Associe/AssociePainel", "{\"protocolo\": 91501, \"idAssocieStatus\": 2, \"observacoes\": \"Aprovado915\"}")));

            var pedido = Api.Json(Api.Send(HttpMethod.Get, "Associe/AssociePainel/2")).Single(p => (int)p["protocolo"] == 91501);
            Assert.Equal("Aceito", (string)pedido["associeStatus"]);
            using (var connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
                Assert.Equal("Aprovado915", connection.QuerySingle<string>("SELECT [observacoes] FROM [cysatix].[dbo].[Associe] WHERE [protocolo] = 91501"));
        }

        [Fact]
        public void AcceptingAndAggregatingAStreamingMemberSyncsItsCompanyAndChannel()
        {
            Insert();
            Db.MySql("DELETE FROM filiado_streaming WHERE CNPJ = '91503000000100'");
            Db.Sql("STREAMING", "DELETE FROM [streaming].[dbo].[Canal] WHERE [UrlCanal] = 'https://video.test/channel/UC915'");
            Db.Sql("STREAMING", "DELETE FROM [streaming].[dbo].[Empresa] WHERE [CNPJ] = '91503000000100'");

            foreach (var status in new[] { 2, 3 })
            {
                Assert.Equal("OK", (string)Api.Json(Api.Send(HttpMethod.Post, "Associe/AssociePainel", "{\"protocolo\": 91503, \"idAssocieStatus\": " + status + "}")));

                dynamic filiado;
                using (var mysql = BaseRepository.ConnectionMySQL())
                    filiado = mysql.QuerySingle("SELECT IdFiliado, Filiado, Ativo FROM filiado_streaming WHERE CNPJ = '91503000000100'");
                Assert.Equal("Canal915 SA", (string)filiado.Filiado);
                Assert.Equal(status == 3 ? 1 : 0, (int)filiado.Ativo);
                using (var sql = BaseRepository.ConnectionSQL("STREAMING"))
                {
                    var empresa = sql.QuerySingle("SELECT [IdFiliado], [IdPerfil], [RazaoSocial], [Cidade], [UF], [Ativo] FROM [streaming].[dbo].[Empresa] WHERE [CNPJ] = '91503000000100'");
                    Assert.Equal(new object[] { (int)filiado.IdFiliado, 4, "Canal915 SA", "Niteroi915", "RJ", status == 3 }, new object[] { empresa.IdFiliado, empresa.IdPerfil, empresa.RazaoSocial, empresa.Cidade, empresa.UF, empresa.Ativo });
                    var canal = sql.QuerySingle("SELECT [IdFiliado], [IdCanalYouTube], [NomeCanal], [DescricaoCanal], [DataLancamento], [VisualizacoesMes], [Ativo] FROM [streaming].[dbo].[Canal] WHERE [UrlCanal] = 'https://video.test/channel/UC915'");
                    Assert.Equal(new object[] { (int)filiado.IdFiliado, "UC915", "Canal915", "Sobre915", new System.DateTime(2021, 3, 5), 1500L, status == 3 },
                        new object[] { canal.IdFiliado, canal.IdCanalYouTube, canal.NomeCanal, canal.DescricaoCanal, canal.DataLancamento, canal.VisualizacoesMes, canal.Ativo });
                }
            }
        }
    }
}
