/*
 * Holds a subscriber name and an email.
 */
namespace Entities.Email
{
    public class Newsletter
    {
        public string nome { get; set; }
        public string email { get; set; }
    }
}
