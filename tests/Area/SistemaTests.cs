using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Area
{
    public class SistemaTests
    {
        [Fact]
        public void ListsTheSystems()
        {
            Db.Sql("AUTH", "DELETE FROM system WHERE id = 91731");
            Db.Sql("AUTH", "INSERT INTO system (id, description, url, hashKey) VALUES (91731, 'Sistema 917', 'https://s917.test', 'chave917')");

            var system = Api.Json(Api.Send(HttpMethod.Get, "system")).Single(s => (int)s["idSystem"] == 91731);
            Assert.Equal("Sistema 917", (string)system["description"]);
            Assert.Equal("https://s917.test", (string)system["url"]);
        }
    }
}
