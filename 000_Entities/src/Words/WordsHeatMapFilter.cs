/*
 * A GeoKey string with three flags, IsWorld, IsDma and IsCountry.
 */
namespace Entities.Words
{
    public class WordsHeatMapFilter
    {
        public string GeoKey { get; set; }
        public bool IsWorld { get; set; }
        public bool IsDma { get; set; }
        public bool IsCountry { get; set; }
    }
}
