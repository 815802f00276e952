/*
 * Bundles one Faturamento header with a list of Faturamento campaigns; the list starts null.
 */
using System.Collections.Generic;

namespace Entities.Ooh
{
    public class Faturar
    {
        public Faturamento Faturamento { get; set; }
        public List<Faturamento> Campanhas { get; set; }
    }
}
