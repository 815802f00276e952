/*
 * A Key paired with a Where string, both plain text.
 */
namespace Entities.Words
{
    public class MapQuery
    {
        public string Key { get; set; }
        public string Where { get; set; }
    }
}
