/*
 * Holds one named chart series of integers, with the list starting empty.
 */
using System.Collections.Generic;

namespace Entities.Ooh
{
    public class Chart
    {
        public string Name { get; set; }
        public List<int> Data { get; set; } = new List<int>();
    }
}
