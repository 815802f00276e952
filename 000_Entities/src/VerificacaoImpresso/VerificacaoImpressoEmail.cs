/*
 * Four string fields, Para, De, Assunto and Corpo, with no sending logic here.
 */
namespace Entities.VerificacaoImpresso
{
    public class VerificacaoImpressoEmail
    {
        public string Para { get; set; }
        public string De { get; set; }
        public string Assunto { get; set; }
        public string Corpo { get; set; }
    }
}
