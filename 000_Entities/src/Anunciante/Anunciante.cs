/*
 * Holds one Anunciante record: an integer id, a name, and a list of agency ids stored as strings.
 */
using System.Collections.Generic;

namespace Entities.Anunciante
{
    public class Anunciante
    {
        public int IdAnunciante { get; set; }
        public string Nome { get; set; }
        public List<string> IdsAgencia { get; set; }
    }
}
