/*
 * Seeds two statuses in the QUAVOMEX store and checks Associe/AssocieStatus. An empty id lists the
 * statuses sorted by name, and a given id returns a one-item list.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Associe
{
    public class AssocieStatusTests
    {
        [Fact]
        public void ListsTheStatusesByNameOrReadsOne()
        {
            Db.Sql("QUAVOMEX", "DELETE FROM [cysatix].[dbo].[AssocieStatus] WHERE [idAssocieStatus] IN (91501, 91502)");
            Db.Sql("QUAVOMEX", "INSERT INTO [cysatix].[dbo].[AssocieStatus] ([idAssocieStatus], [associeStatus]) VALUES (91501, 'Status915 Z'), (91502, 'Status915 A')");

            // Only ids from 91501 are kept, so other rows in the table don't matter. The
            // associeStatus column comes back as descAssocieStatus, and A listed before Z shows
            // the sort by name.
            var todos = Api.Json(Api.Send(HttpMethod.Get, "Associe/AssocieStatus?id=")).Where(s => (int)s["idAssocieStatus"] >= 91501);
            Assert.Equal(new[] { "Status915 A", "Status915 Z" }, todos.Select(s => (string)s["descAssocieStatus"]));

            Assert.Equal("Status915 Z", (string)Api.Json(Api.Send(HttpMethod.Get, "Associe/AssocieStatus/91501")).Single()["descAssocieStatus"]);
        }
    }
}
