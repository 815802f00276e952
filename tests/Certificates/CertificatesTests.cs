/*
 * Checks the certificates endpoints, which take a platform number: one lists the vehicles of
 * platforms 3, 4, 6 and 12, and the other lists the certificates of the chosen vehicles. Rows are
 * seeded in MySQL tables and in the STREAMING store's channel and audit tables. Every seeded name
 * ends in 921 or belongs to ids 92131 to 92133, so the helpers can filter them out of other data.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Certificates
{
    public class CertificatesTests
    {
        /// <summary>
        /// Keeps only vehicles whose name ends in " 921" and formats each as id and name, in
        /// response order.
        /// </summary>
        private static string[] Vehicles(int plataforma) =>
            Api.Json(Api.Send(HttpMethod.Get, "certificates/list/vehicles/" + plataforma)).Where(v => ((string)v["vehicle"]).EndsWith(" 921")).Select(v => $"{v["idVehicle"]} {v["vehicle"]}").ToArray();

        /// <summary>
        /// Sends the vehicle ids as a JSON array and formats each certificate as its vehicle, its
        /// period as yyyy-MM, and its certificate name.
        /// </summary>
        private static string[] List(int plataforma, params int[] ids) =>
            Api.Json(Api.Send(HttpMethod.Post, "certificates/list/" + plataforma, JToken.FromObject(ids).ToString()))
                .Select(c => $"{c["vehicle"]} {(System.DateTime)c["period"]:yyyy-MM} {c["certificate"]}").ToArray();

        [Fact]
        public void ListsTheCertifiedVehiclesOfEachPlatform()
        {
            // INSERT IGNORE makes sure circulation codes 8 and 12 exist without failing when they
            // are already there. The second website's last column is 'Y', and it is expected to be
            // left out.
            Db.MySql(@"DELETE FROM publicacao WHERE codPublicacao IN (92131, 92132, 92133); DELETE FROM website WHERE cod_filiado IN (92131, 92132);
                INSERT IGNORE INTO circulacao (codCirculacao) VALUES (8), (12);
                INSERT INTO publicacao (codPublicacao, codCirculacao, nomePublicacao) VALUES (92131, 8, 'Gratuito B 921'), (92132, 8, 'Gratuito A 921'), (92133, 12, 'Painel 921');
                INSERT INTO website VALUES (92131, 'Site 921', 'Y', 'N'), (92132, 'Parado 921', 'Y', 'Y')");
            Db.Sql("STREAMING", "DELETE FROM [streaming].[dbo].[Canal] WHERE [IdCanal] = 92131");
            Db.Sql("STREAMING", "INSERT INTO [streaming].[dbo].[Canal] ([IdCanal], [IdFiliado], [IdCanalYouTube], [NomeCanal], [Ativo]) VALUES (92131, 921, 'yt921', 'Canal 921', 1)");

            // Platform 3 lists codCirculacao 8 publications by name (A before B, against id
            // order), platform 4 lists websites, platform 6 lists codCirculacao 12, and platform
            // 12 lists the STREAMING channels.
            Assert.Equal(new[] { "92132 Gratuito A 921", "92131 Gratuito B 921" }, Vehicles(3));
            Assert.Equal(new[] { "92131 Site 921" }, Vehicles(4));
            Assert.Equal(new[] { "92133 Painel 921" }, Vehicles(6));
            Assert.Equal(new[] { "92131 Canal 921" }, Vehicles(12));
        }

        [Fact]
        public void ListsOnlyTheAuditedOrPublishedCertificatesOfTheChosenVehicles()
        {
            // Only audited planner months (auditado 1) and 'S' out-of-home certificates are
            // expected. The April 2091 planner row with a NULL auditado and the 'N' row are left
            // out.
            Db.MySql(@"DELETE FROM publicacao WHERE codPublicacao IN (92131, 92133); DELETE FROM website WHERE cod_filiado IN (92131, 92132);
                DELETE FROM gra_dados_gratuito_planner WHERE idPublicacao = 92131; DELETE FROM ooh_certificado WHERE idPublicacao = 92133;
                DELETE FROM dados_complementares WHERE cod_filiado IN (92131, 92132); DELETE FROM metricas_certificadas WHERE cod_filiado IN (92131, 92132);
                INSERT INTO publicacao (codPublicacao, nomePublicacao) VALUES (92131, 'Gratuito 921'), (92133, 'Painel 921');
                INSERT INTO gra_dados_gratuito_planner (idPublicacao, mes, ano, auditado) VALUES (92131, 3, 2091, 1), (92131, 11, 2090, 1), (92131, 4, 2091, NULL);
                INSERT INTO ooh_certificado VALUES (92133, 7, 2091, 'S'), (92133, 8, 2091, 'N');
                INSERT INTO website VALUES (92131, 'Site 921', 'Y', 'N'), (92132, 'Outro 921', 'Y', 'N');
                INSERT INTO dados_complementares VALUES (92131, 2016, 5, NULL), (92131, 2016, 6, NULL), (92131, 2017, 5, NULL), (92132, 2016, 5, NULL);
                INSERT INTO metricas_certificadas VALUES (92131, '2016-05-10', 'Y'), (92131, '2016-05-11', 'Y'), (92131, '2016-06-01', 'N'), (92131, '2017-05-01', 'Y'), (92132, '2016-05-02', 'Y')");
            Db.Sql("STREAMING", "DELETE FROM [streaming].[dbo].[Canal] WHERE [IdCanal] = 92131");
            Db.Sql("STREAMING", "DELETE FROM [streaming].[dbo].[Auditoria] WHERE [IdAuditoria] IN (92131, 92132)");
            Db.Sql("STREAMING", "DELETE FROM [streaming].[dbo].[AuditoriaRelatorio] WHERE [IdAuditoria] IN (92131, 92132)");
            Db.Sql("STREAMING", "INSERT INTO [streaming].[dbo].[Canal] ([IdCanal], [IdFiliado], [IdCanalYouTube], [NomeCanal], [Ativo]) VALUES (92131, 921, 'yt921', 'Canal 921', 1)");
            Db.Sql("STREAMING", "INSERT INTO [streaming].[dbo].[Auditoria] VALUES (92131, 'yt921', '2091-06-01'), (92132, 'yt921', '2091-07-01')");
            // Only the report with 7 in its second column and 1 in its last is expected. Its
            // period comes from its audit's date, and its certificate is the stored file address.
            Db.Sql("STREAMING", "INSERT INTO [streaming].[dbo].[AuditoriaRelatorio] VALUES (92131, 7, 'https://files.test/921.pdf', 1), (92131, 6, 'outro', 1), (92132, 7, 'pendente', 0)");

            // Platform 3 names files CDG_ plus month, year and id, newest period first.
            Assert.Equal(new[] { "Gratuito 921 2091-03 CDG_032091_92131.pdf", "Gratuito 921 2090-11 CDG_112090_92131.pdf" }, List(3, 92131));
            // Platform 6 follows the same scheme with a CDOOH_ prefix.
            Assert.Equal(new[] { "Painel 921 2091-07 CDOOH_072091_92133.pdf" }, List(6, 92133));
            Assert.Equal(new[] { "Canal 921 2091-06 https://files.test/921.pdf" }, List(12, 92131));
            // Platform 4 lists only May 2016 for each site, named certificado_ plus id, year and
            // month. The response order is not asserted, so the result is sorted here.
            Assert.Equal(new[] { "Outro 921 2016-05 certificado_92132_2016_05.pdf", "Site 921 2016-05 certificado_92131_2016_05.pdf" }, List(4, 92131, 92132).OrderBy(c => c));
            // An empty id list answers with the JSON body null.
            Assert.Equal("null", Api.Body(Api.Send(HttpMethod.Post, "certificates/list/3", "[]")));
        }
    }
}
