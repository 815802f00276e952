/*
 * Near-me query holding a count, latitude and longitude as strings, and a double distance.
 */
namespace Entities.Ooh
{
    public class FilterNearMe
    {
        public int Qtt { get; set; }
        public string Lat { get; set; }
        public string Long { get; set; }
        public double Distance { get; set; }
    }
}
