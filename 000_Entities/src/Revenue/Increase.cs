/*
 * Two nullable flags, Previous and Last, each of which can be true, false or null.
 */
namespace Entities.Revenue
{
    public class Increase
    {
        public bool? Previous { get; set; }
        public bool? Last { get; set; }
    }
}
