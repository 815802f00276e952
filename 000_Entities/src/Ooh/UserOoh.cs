/*
 * Minimal user record holding an id, a username, a name and a profile id.
 */
namespace Entities.Ooh
{
    public class UserOoh
    {
        public int IdUser { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public int IdProfile { get; set; }
    }
}
