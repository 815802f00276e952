/*
 * A tree node of areas: each has a topic id, a description and a parent id, with Profiles and
 * Children lists that start empty. The two-argument constructor leaves idParent at 0.
 */
using System.Collections.Generic;

namespace Entities._Shared
{
    public class ProfilesArea
    {
        public ProfilesArea()
        {
        }

        public ProfilesArea(int idMenuTopic, string description)
        {
            IdMenuTopic = idMenuTopic;
            Description = description;
        }

        public int IdMenuTopic { get; set; }
        public string Description { get; set; }
        public int idParent { get; set; }
        public List<Profile> Profiles { get; set; } = new List<Profile>();
        public List<ProfilesArea> Children { get; set; } = new List<ProfilesArea>();
    }
}
