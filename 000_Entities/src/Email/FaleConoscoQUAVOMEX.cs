/*
 * Holds six string fields from one contact form message, with no validation.
 */
namespace Entities.Email
{
    public class FaleConoscoQUAVOMEX
    {
        public string motivo { get; set; }
        public string empresa { get; set; }
        public string nome { get; set; }
        public string email { get; set; }
        public string telefone { get; set; }
        public string mensagem { get; set; }
    }
}
