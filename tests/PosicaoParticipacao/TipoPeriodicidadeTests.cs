/*
 * Stores periodicity 91311 and checks that the periodicity list includes it with its description.
 * The delete first removes any row a prior run left, so only one copy is inserted.
 */
using System.Net.Http;
using Xunit;

namespace Tests.PosicaoParticipacao
{
    public class TipoPeriodicidadeTests
    {
        [Fact]
        public void ListsThePeriodicitiesStored()
        {
            Db.MySql("DELETE FROM tipo_periodicidade WHERE codTipoPeriodicidade = 91311");
            Db.MySql("INSERT INTO tipo_periodicidade (codTipoPeriodicidade, descricaoTipoPeriodicidade) VALUES (91311, 'Quinzenal 913')");

            var tipos = Api.Json(Api.Send(HttpMethod.Get, "PosicaoParticipacao/TipoPeriodicidade"));

            Assert.Contains(tipos, t => (int)t["idTipoPeriodicidade"] == 91311 && (string)t["descricaoTipoPeriodicidade"] == "Quinzenal 913");
        }
    }
}
