/*
 * Checks login by query string (GET) and by JSON body (POST): a right password returns statusCode
 * 200 with the user's id, login, profile and name, and a wrong one returns 406 with a null result.
 */
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class LogInOohTests
    {
        [Fact]
        public void LogsInWithLoginAndPasswordAndRefusesAWrongPassword()
        {
            // The user row is deleted before it is inserted so the test can rerun; it is the same
            // checker row the shared fixture writes.
            Db.Sql("OOH", "DELETE FROM [mooh].[dbo].[Usuario] WHERE [IdUsuario] = 91601");
            Db.Sql("OOH", "INSERT INTO [mooh].[dbo].[Usuario] ([IdUsuario], [Nome], [Login], [Senha], [IdPerfil]) VALUES (91601, 'Checador 916', 'chk916@ooh.test', 's3nha', 6)");

            var get = Api.Json(Api.Send(HttpMethod.Get, "ooh/LogInOoh?Username=chk916@ooh.test&Password=s3nha"));
            Assert.Equal(200, (int)get["statusCode"]);
            Assert.Equal(91601, (int)get["result"]["idUser"]);
            Assert.Equal("chk916@ooh.test", (string)get["result"]["username"]);
            Assert.Equal(6, (int)get["result"]["idProfile"]);

            var post = Api.Json(Api.Send(HttpMethod.Post, "ooh/LogInOoh", "{\"username\":\"chk916@ooh.test\",\"password\":\"s3nha\"}"));
            Assert.Equal("Checador 916", (string)post["result"]["name"]);

            // Both request forms are checked with a wrong password.
            foreach (var wrong in new[] { Api.Send(HttpMethod.Get, "ooh/LogInOoh?Username=chk916@ooh.test&Password=outra"),
                                          Api.Send(HttpMethod.Post, "ooh/LogInOoh", "{\"username\":\"chk916@ooh.test\",\"password\":\"errada\"}") })
            {
                var refused = Api.Json(wrong);
                Assert.Equal(406, (int)refused["statusCode"]);
                Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, refused["result"].Type);
            }
        }
    }
}
