/*
 * Posts a user to the token endpoint and decodes the JWT it answers, to check that the claims
 * carry the posted email, ids and system.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Text;
using Xunit;

namespace Tests.Words
{
    public class QuavomexTokenTests
    {
        [Fact]
        public void BuildsATokenForThePostedUser()
        {
            var response = Api.Send(HttpMethod.Post, "Words/QuavomexToken", "{\"email\":\"ana@908.test\",\"idUsername\":908,\"idCompany\":47}");

            string token = (string)Api.Json(response);
            // The payload is the second dot-separated part, in base64url, which is turned here
            // into plain base64 characters.
            string payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            // Pads with '=' up to a multiple of 4: a length of 10 gets (4 - 2) % 4 = 2 pads, and a
            // length of 12 gets none.
            var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '='))));
            Assert.Equal("ana@908.test", (string)claims["user"]);
            // The numeric ids come back as string claims.
            Assert.Equal("908", (string)claims["idUser"]);
            Assert.Equal("47", (string)claims["company"]);
            Assert.Equal("words", (string)claims["system"]);
        }
    }
}
