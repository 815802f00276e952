/*
 * Checks that the status list answers exactly two entries, active as "A" and inactive as "I", in
 * that order.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.PosicaoParticipacao
{
    public class StatusTests
    {
        [Fact]
        public void ListsActiveAndInactive()
        {
            var status = Api.Json(Api.Send(HttpMethod.Get, "PosicaoParticipacao/Status"));

            Assert.Equal(new[] { "A Ativas", "I Inativas" }, status.Select(s => $"{s["idStatus"]} {s["descricaoStatus"]}"));
        }
    }
}
