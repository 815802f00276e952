/*
 * Holds one Filiado: an id, a Veiculo bool flag, a name, and anunciante ids as strings.
 */
using System.Collections.Generic;

namespace Entities.Filiado
{
    public class Filiado
    {
        public int IdFiliado { get; set; }
        public bool Veiculo { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// This list stays null unless it is assigned.
        /// </summary>
        public List<string> IdsAnunciantes { get; set; }
    }
}
