/*
 * Row with an int id and four strings, agencia, estado, cidade and website; the property names are
 * lowercase.
 */
namespace Entities._Shared
{
    public class Agencia
    {
        public int id { get; set; }
        public string agencia { get; set; }
        public string estado { get; set; }
        public string cidade { get; set; }
        public string website { get; set; }
    }
}
