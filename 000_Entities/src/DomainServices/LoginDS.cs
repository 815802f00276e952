/*
 * Carries an email, a password and an optional newPassword as plain strings.
 */
namespace Entities.DomainServices
{
    public class LoginDS
    {
        public string email { get; set; }
        public string password { get; set; }
        public string newPassword { get; set; }
    }
}
