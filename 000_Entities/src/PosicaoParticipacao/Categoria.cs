/*
 * Category option whose id and description are both strings, named in lower camel case.
 */
namespace Entities.PosicaoParticipacao
{
    public class Categoria
    {
        public string idCategoria { get; set; }
        public string descricaoCategoria { get; set; }
    }
}
