namespace Entities.Revenue
{
    /// <summary>
    /// One website's brand, URL, logo and long page views, with float PageViewsPercent,
    /// ValueVehicle and ValueManHour.
    /// </summary>
    public class Website
    {
        public int IdWebsite { get; set; }
        public string Brand { get; set; }
        public string Url { get; set; }
        public string Logo { get; set; }
        public long PageViews { get; set; }
        public float PageViewsPercent { get; set; }
        public float ValueVehicle { get; set; }
        public float ValueManHour { get; set; }
    }
}
