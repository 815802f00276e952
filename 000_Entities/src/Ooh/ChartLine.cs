using System.Collections.Generic;

namespace Entities.Ooh
{
    /// <summary>
    /// SerieName stays null unless assigned, while SerieData starts as an empty list.
    /// </summary>
    public class ChartLine
    {
        public string[] SerieName { get; set; }
        public List<Chart> SerieData { get; set; } = new List<Chart>();
    }
}
