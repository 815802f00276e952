/*
 * Pairs IdSegmento and DescricaoSegmento with IdSubsegmento and DescricaoSubsegmento in one row.
 */
namespace Entities._Shared
{
    public class Segmento
    {
        public int IdSegmento { get; set; }
        public string DescricaoSegmento { get; set; }
        public int IdSubsegmento { get; set; }
        public string DescricaoSubsegmento { get; set; }
    }
}
