namespace Entities.Ooh
{
    /// <summary>
    /// Holds a UF, a key and an integer value for one map entry.
    /// </summary>
    public class ChartMap
    {
        public string Uf { get; set; }
        public string Key { get; set; }
        public int Value { get; set; }
    }
}
