/*
 * The email and password pair that AccountServices passes to its repositories.
 */
namespace Entities._Shared
{
    public class Login
    {
        public string email { get; set; }
        public string password { get; set; }
    }
}
