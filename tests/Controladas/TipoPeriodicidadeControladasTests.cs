/*
 * Seeds a certified period ending in June 2023 and circulation rows. It checks that
 * Controladas/TipoPeriodicidadeControladas reports periodicity 9111 with the last counted month.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Controladas
{
    public class TipoPeriodicidadeControladasTests
    {
        [Fact]
        public void ListsThePeriodicitiesOfControlledTitlesUpToTheCertifiedMonth()
        {
            ControladasData.Seed();
            Db.MySql("DELETE FROM periodo_certificados WHERE Id = 91111 OR codTipoCirculacao = 3");
            // Every codTipoCirculacao 3 row is removed first, so this becomes the only certified
            // period of that type.
            Db.MySql("INSERT INTO periodo_certificados (Id, codTipoCirculacao, mesInicial, anoInicial, mes, ano) VALUES (91111, 3, 5, 2015, 6, 2023)");
            // April counts; September is past the certified June; May belongs to the paid title
            Db.MySql(@"INSERT INTO circulacao_revista (codPublicacao, codTipoCirculacao, codTipoPeriodicidade, codEstado, mes, ano, mesFinal, anoFinal, qtdeCirculacao) VALUES
                (91111, 4, 9111, 9111, 3, 2023, 4, 2023, 10), (91113, 4, 9111, 9111, 7, 2023, 9, 2023, 10), (91114, 1, 9111, 9111, 5, 2023, 5, 2023, 10)");

            // Single throws unless exactly one row has periodicity 9111.
            var tipo = Api.Json(Api.Send(HttpMethod.Get, "Controladas/TipoPeriodicidadeControladas")).Single(t => (int)t["idTipoPeriodicidade"] == 9111);

            // The last counted month, April 2023, appears as 202304 and as "abr/2023". The
            // comparison ignores case.
            Assert.Equal("Periodicidade 911|202304|* Disponível até: abr/2023", $"{tipo["descricaoTipoPeriodicidade"]}|{tipo["ultimoMesAno"]}|{tipo["periodoFinal"]}", ignoreCase: true);
        }
    }
}
