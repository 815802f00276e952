/*
 * Holds a pairing of an integer status id with its description text.
 */
namespace Entities.Associe
{
    public class AssocieStatus
    {
        public int IdAssocieStatus { get; set; }
        public string DescAssocieStatus { get; set; }
    }
}
