/*
 * Pairs an integer vehicle id with its name.
 */
namespace Entities.Certificates
{
    public class VehiclesCertified
    {
        public int IdVehicle { get; set; }
        public string Vehicle { get; set; }
    }
}
