/*
 * Checks the address lookups: the vehicles with points at an address, inactive ones included, and
 * one vehicle's points at one address with screen count and longitude; an address with no points
 * for that vehicle, or none at all, gives statusCode 406.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class PointOohTests
    {
        [Fact]
        public void ListsTheVehiclesAtAnAddressAndTheirPointsThere()
        {
            OohData.Field();

            var vehicles = Api.Json(Api.Send(HttpMethod.Get, "ooh/PointOohVehicle/91601"))["result"];
            Assert.Equal(new[] { "Inativo 916", "Painéis 916" }, vehicles.Select(v => (string)v["vehicle"]).OrderBy(v => v));

            var points = Api.Json(Api.Send(HttpMethod.Get, "ooh/PointOoh?IdAddressPointOoh=91601&IdVehicle=91601"));
            Assert.Equal(200, (int)points["statusCode"]);
            var point = points["result"].Single();
            Assert.Equal(91601, (int)point["idPointOoh"]);
            Assert.Equal("Painel A 916", (string)point["point"]);
            Assert.Equal(2, (int)point["qtt"]);
            // Longitude comes back as a string.
            Assert.Equal("-46.6559", (string)point["long"]);

            Assert.Equal(406, (int)Api.Json(Api.Send(HttpMethod.Get, "ooh/PointOoh?IdAddressPointOoh=91602&IdVehicle=91602"))["statusCode"]);
            Assert.Equal(406, (int)Api.Json(Api.Send(HttpMethod.Get, "ooh/PointOohVehicle/91609"))["statusCode"]);
        }
    }
}
