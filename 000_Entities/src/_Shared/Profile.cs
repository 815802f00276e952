/*
 * A profile row with id, system, system id and description, built empty or from all four values;
 * QUAVOMEX and DDM are fixed ints, 1 and 2.
 */
namespace Entities._Shared
{
    public class Profile
    {
        public const int QUAVOMEX = 1;
        public const int DDM = 2;

        public Profile()
        {
        }

        public Profile(int idProfile, string system, int idSystem, string description)
        {
            IdProfile = idProfile;
            this.system = system;
            this.idSystem = idSystem;
            this.description = description;
        }

        public int IdProfile { get; set; }
        public string system { get; set; }
        public int idSystem { get; set; }
        public string description { get; set; }
    }
}
