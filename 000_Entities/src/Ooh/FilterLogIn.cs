/*
 * Carries a username and password pair for a log-in request as plain strings.
 */
namespace Entities.Ooh
{
    public class FilterLogIn
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
