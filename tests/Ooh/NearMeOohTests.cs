/*
 * Checks the near-me search for points of active vehicles within a distance, nearest first: 1
 * around a spot 0.0009 degrees of latitude from address 91601 finds point 91601 about 0.1 km away,
 * but not 91602 at the same address under the inactive vehicle; 400 also reaches 91603 in Rio.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class NearMeOohTests
    {
        [Fact]
        public void ListsTheActiveVehiclesPointsWithinTheDistanceNearestFirst()
        {
            OohData.Field();

            var near = Api.Json(Api.Send(HttpMethod.Get, "ooh/NearMeOoh?Qtt=50&Lat=-23.5623&Long=-46.6559&Distance=1"));
            Assert.Equal(200, (int)near["statusCode"]);
            var point = near["result"].Single(p => (int)p["idPointOoh"] / 100 == 916);
            Assert.Equal(91601, (int)point["idPointOoh"]);
            Assert.Equal("Avenida Paulista", (string)point["address"]);
            Assert.Equal("1000", (string)point["number"]);
            Assert.Equal(0.1, (double)point["distance"], 2);

            var far = Api.Json(Api.Send(HttpMethod.Post, "ooh/NearMeOoh", "{\"qtt\":50,\"lat\":\"-23.5623\",\"long\":\"-46.6559\",\"distance\":400}"))["result"]
                .Where(p => (int)p["idPointOoh"] / 100 == 916).Select(p => (int)p["idPointOoh"]);
            Assert.Equal(new[] { 91601, 91603 }, far);
        }
    }
}
