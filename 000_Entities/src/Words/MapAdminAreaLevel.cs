/*
 * Place row: a country short name, then ids and names for admin area levels one and two, and only
 * an id for level three.
 */
namespace Entities.Words
{
    public class MapAdminAreaLevel
    {
        public string CountryShortName { get; set; }
        public string IdAdminAreaLevel1 { get; set; }
        public string AdminAreaLevel1ShortName { get; set; }
        public string AdminAreaLevel1LongName { get; set; }
        public string IdAdminAreaLevel2 { get; set; }
        public string AdminAreaLevel2LongName { get; set; }
        public string IdAdminAreaLevel3 { get; set; }
    }
}
