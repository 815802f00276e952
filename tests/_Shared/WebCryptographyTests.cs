/*
 * Round-trips an id and email through the hash-encoding and hash-decoding endpoints using one
 * shared key.
 */
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class WebCryptographyTests
    {
        private static string Post(string url, object body) => (string)Api.Json(Api.Send(HttpMethod.Post, url, JToken.FromObject(body).ToString()));

        [Fact]
        public void EncodesAUserLinkAndDecodesItWithTheSameKey()
        {
            var hash = Post("WebCryptography/EncHash", new { id = "91799", email = "link@917.test", key = "chave-917" });
            Assert.DoesNotContain("link@917.test", hash);

            // Decoding with the same key must return the id and email joined by a pipe.
            Assert.Equal("91799|link@917.test", Post("WebCryptography/DecHash", new { hash, key = "chave-917" }));
        }
    }
}
