/*
 * A menu node built from id, description and uri; Children starts empty, so nested topics can be
 * added directly to form a tree.
 */
using System.Collections.Generic;

namespace Entities._Shared
{
    public class MenuTopics
    {
        public MenuTopics(int idMenuTopic, string description, string uri)
        {
            IdMenuTopic = idMenuTopic;
            Description = description;
            Uri = uri;
        }

        public int IdMenuTopic { get; set; }
        public string Description { get; set; }
        public string Uri { get; set; }
        public List<MenuTopics> Children { get; set; } = new List<MenuTopics>();
    }
}
