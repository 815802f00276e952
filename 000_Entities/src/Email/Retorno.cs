/*
 * Returns a bool result together with a message string.
 */
namespace Entities.Email
{
    public class Retorno
    {
        public bool resultado { get; set; }
        public string mensagem { get; set; }
    }
}
