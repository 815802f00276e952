/*
 * Checks the CEP lookup endpoint by status code and response body for a known postal code, an
 * unknown one and one with too few digits.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class BuscaCEPTests
    {
        [Fact]
        public void AnswersTheAddressOfAKnownCep()
        {
            var response = Api.Send(HttpMethod.Get, "_Shared/BuscaCEP/20040-020");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var cep = Api.Json(response);
            Assert.True((bool)cep["resultado"]);
            Assert.Equal("Avenida Rio Branco", (string)cep["logradouro"]);
            Assert.Equal("Rio de Janeiro", (string)cep["cidade"]);
            Assert.Equal("RJ", (string)cep["uf"]);
            Assert.Equal("3304557", (string)cep["idIBGE"]);
        }

        [Fact]
        public void AnUnknownCepIsNotFoundAndAShortOneIsRefused()
        {
            // A well-formed eight-digit code with no address is expected as 404 rather than an
            // empty success.
            var unknown = Api.Send(HttpMethod.Get, "_Shared/BuscaCEP/99999999");
            Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
            Assert.Null(unknown.Content); // an empty body is one the served app can't write

            // Seven digits fails validation with 400 and a message naming the required length.
            var shortCep = Api.Send(HttpMethod.Get, "_Shared/BuscaCEP/1234567");
            Assert.Equal(HttpStatusCode.BadRequest, shortCep.StatusCode);
            Assert.Contains("8 dígitos", Api.Body(shortCep));
        }
    }
}
