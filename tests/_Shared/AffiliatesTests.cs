/*
 * Exercises the affiliates endpoints against seeded MySQL member rows and SQL Server
 * advertiser-agency links. It checks that inactive members are dropped, results come back in name
 * order, and an advertiser's agencies come from its AnuncianteConta rows.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class AffiliatesTests
    {
        /// <summary>
        /// Keeps only keys 91790 through 91799 (k / 10 == 9179), so rows that other data puts in
        /// the same tables don't disturb the assertions; the response order is kept.
        /// </summary>
        private static int[] Keys(string url) => Api.Json(Api.Send(HttpMethod.Get, url)).Select(a => (int)a["key"]).Where(k => k / 10 == 9179).ToArray();

        [Fact]
        public void ListsTheActiveMembersOfAMediaAndTheAgenciesOfAnAdvertiser()
        {
            Db.MySql("DELETE FROM filiado_consumo WHERE codFiliado IN (91795, 91796, 91797)");
            Db.MySql("DELETE FROM filiado_web WHERE cod_editor IN (91795, 91796)");
            Db.MySql("INSERT INTO filiado_consumo (codFiliado, nomeFiliado, status) VALUES (91795, 'Agencia B917', 'A'), (91796, 'Agencia A917', 'A'), (91797, 'Agencia C917', 'I')");
            Db.MySql("INSERT INTO filiado_web (cod_editor, razao_social, ativo) VALUES (91795, 'Site 917', 1), (91796, 'Site Inativo 917', 0)");
            Db.Sql("CYSATIX", "DELETE FROM AnuncianteConta WHERE IdAnunciante IN (91795, 91796)");
            Db.Sql("CYSATIX", "INSERT INTO AnuncianteConta (IdAnunciante, IdAgencia) VALUES (91795, 91795), (91795, 91797)");

            Assert.Equal(new[] { 91796, 91795 }, Keys("affiliates/1"));
            Assert.Equal(new[] { 91795 }, Keys("affiliates/2"));
            // Advertiser 91795 links to 91795 and 91797, but only 91795 is expected because 91797
            // has status 'I'.
            Assert.Equal(new[] { 91795 }, Keys("affiliates/1/91795"));
            Assert.Empty(Api.Json(Api.Send(HttpMethod.Get, "affiliates/1/91796")));
        }
    }
}
