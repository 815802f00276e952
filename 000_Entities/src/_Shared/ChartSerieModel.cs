/*
 * A named chart series whose values are nullable decimals, so a point can be left empty.
 */
using System.Collections.Generic;

namespace Entities._Shared
{
    public class ChartSerieModel
    {
        public ChartSerieModel(List<decimal?> data, string name)
        {
            Data = data;
            Name = name;
        }

        public List<decimal?> Data { get; set; }
        public string Name { get; set; }
    }
}
