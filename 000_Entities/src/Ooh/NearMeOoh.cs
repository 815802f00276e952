/*
 * One nearby point result: address id, street and number, point id and description, string
 * coordinates and a double Distance.
 */
namespace Entities.Ooh
{
    public class NearMeOoh
    {
        public int IdAddressPointOoh { get; set; }
        public string Address { get; set; }
        public string Number { get; set; }
        public int IdPointOoh { get; set; }
        public string Description { get; set; }
        public string Lat { get; set; }
        public string Long { get; set; }
        public double Distance { get; set; }
    }
}
