/*
 * Exposes a fixed list of two circulation type codes, 4 and 8. Each read of Get builds a new list,
 * so a caller changing it affects no other caller.
 */
using System.Collections.Generic;

namespace Services.Helpers
{
    public class CirculacaoJornalHelper
    {
        public static List<int> Get
        {
            get
            {
                return new List<int>
                {
                    4,
                    8
                };
            }
        }
    }
}
