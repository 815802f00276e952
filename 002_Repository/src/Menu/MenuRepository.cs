/*
 * Builds menu trees from the AUTH database and edits menu topic rows. Each read loads flat topic
 * rows, orders them by description, takes rows with parent 0 as roots and attaches children
 * recursively by matching IdParent to IdMenuTopic. GetByUser first asks the MySQL users table
 * which profile applies, then merges that profile's topics with those of the user's own profiles.
 * The write methods key menu_topics rows by idArea, taken from the idMenuTopic field of the input.
 */
#pragma warning disable CS1998

using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Repository;
using Repository.Ooh;

namespace Repository.Menu
{
    public class MenuRepository
    {
        public async Task<List<MenuTopics>> GetByUser(int idUser)
        {
            // The MySQL check picks one of two fixed profile ids, whose topics are later merged
            // with the user's explicit profiles.
            int profile = await IsQUAVOMEXUser(idUser) ? Profile.QUAVOMEX : Profile.DDM;

            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                string profileCmd = $@"
                    SELECT mt.id as idMenuTopic, 
                           a.description, 
                           idParent, 
                           uri
                    FROM profile p
                    INNER JOIN profile_area pa
                    ON p.id = pa.idProfile
                    INNER JOIN menu_topics mt
                    ON mt.idArea = pa.idArea
                    INNER JOIN area a
                    ON pa.idArea = a.id
                    WHERE p.id = {profile}";

                string userProfileCmd = $@"
                    SELECT mt.id as idMenuTopic, 
                           description, 
                           idParent, 
                           uri
                    FROM user_profile up
                    INNER JOIN profile_area pa
                    ON up.idProfile = pa.idProfile
                    INNER JOIN menu_topics mt
                    ON mt.idArea = pa.idArea
                    INNER JOIN area a
                    ON pa.idArea = a.id
                    WHERE idUser = {idUser};";

                var profileList = await connection.QueryAsync<Topics>(profileCmd);
                var userProfileList = await connection.QueryAsync<Topics>(userProfileCmd);

                // Grouping on all four fields removes rows that appear in both queries or come
                // through several profile areas. Ordering by Description makes roots and siblings
                // come out alphabetically, because the later Where filters keep this order.
                var listAll = profileList.Concat(userProfileList).GroupBy(g => new { g.IdMenuTopic, g.IdParent, g.Description, g.Uri }).Select(x => new Topics
                {
                    IdMenuTopic = x.Key.IdMenuTopic,
                    IdParent = x.Key.IdParent,
                    Description = x.Key.Description,
                    Uri = x.Key.Uri
                }).OrderBy(o => o.Description).ToList();

                // GetParents must run on the deduplicated, sorted list, and GetChildren fills
                // menuTopicList in place.
                var parents = GetParents(listAll);
                var menuTopicList = new List<MenuTopics>();

                GetChildren(listAll, parents, menuTopicList);

                return menuTopicList;
            }
        }

        public async Task<List<MenuTopics>> GetByProfile(int idProfile)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                string profileCmd = $@"
                    SELECT mt.id as idMenuTopic, 
                           a.description, 
                           idParent, 
                           uri
                    FROM profile p
                    INNER JOIN profile_area pa
                    ON p.id = pa.idProfile
                    INNER JOIN menu_topics mt
                    ON mt.idArea = pa.idArea
                    INNER JOIN area a
                    ON pa.idArea = a.id
                    WHERE p.id = {idProfile}";

                var list = await connection.QueryAsync<Topics>(profileCmd);

                // This is the same deduplication and sort as in GetByUser, but for one profile, so
                // duplicates come only from repeated join rows.
                var listAll = list.GroupBy(g => new { g.IdMenuTopic, g.IdParent, g.Description, g.Uri }).Select(x => new Topics
                {
                    IdMenuTopic = x.Key.IdMenuTopic,
                    IdParent = x.Key.IdParent,
                    Description = x.Key.Description,
                    Uri = x.Key.Uri
                }).OrderBy(o => o.Description).ToList();

                var parents = GetParents(listAll);
                var menuTopicList = new List<MenuTopics>();

                GetChildren(listAll, parents, menuTopicList);

                return menuTopicList;
            }
        }

        public async Task<List<MenuTopics>> GetAll()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // Starts from area with a left join, so each area appears even without a menu
                // topic. The area id, not the menu_topics id, becomes IdMenuTopic here.
                string allMenusCmd = $@"
                    SELECT a.id as idMenuTopic, 
                            description, 
                            idParent, 
                            uri
                    FROM area a
                    LEFT JOIN menu_topics mt
                    ON mt.idArea = a.id;";

                var listAll = (await connection.QueryAsync<Topics>(allMenusCmd)).OrderBy(o => o.Description).ToList();
                var parents = GetParents(listAll);
                var menuTopicList = new List<MenuTopics>();

                GetChildren(listAll, parents, menuTopicList);

                return menuTopicList;
            }
        }

        private static async Task<bool> IsQUAVOMEXUser(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string isQUAVOMEXUserCmd = $@"
                    SELECT COUNT(*) FROM users WHERE login LIKE '%@quavomex.org.br' AND Id = {id};";
                // COUNT(*) converts to bool, so one or more matching rows give true and zero gives
                // false. The login must end with the fixed domain in the LIKE pattern.
                return await connection.ExecuteScalarAsync<bool>(isQUAVOMEXUserCmd);
            }
        }

        private static IEnumerable<Topics> GetParents(List<Topics> listAll)
        {
            return listAll.Where(b => b.IdParent.Equals(0)).ToList();
        }

        private static void GetChildren(IList<Topics> listAll, IEnumerable<Topics> parents, IList<MenuTopics> menuTopicList)
        {
            foreach (var item in parents)
            {
                var menuTopic = new MenuTopics(item.IdMenuTopic, item.Description, item.Uri);

                // A root with id 0 gets no children. Looking up children of 0 would return every
                // root, itself included, and the recursion would repeat itself forever.
                if (!menuTopic.IdMenuTopic.Equals(0))
                {
                    GetChildrenLevel(menuTopic, listAll);
                }

                menuTopicList.Add(menuTopic);
            }
        }

        private static void GetChildrenLevel(MenuTopics menuTopic, IList<Topics> listAll)
        {
            // Works depth-first: each child is attached and then its own children are searched in
            // the full list, so any depth is built. Parent links must not form a cycle, or the
            // recursion never ends. Each call scans the whole list.
            var children = listAll.Where(b => b.IdParent == menuTopic.IdMenuTopic)
                                  .Select(b => new MenuTopics(b.IdMenuTopic, b.Description, b.Uri)).ToList();

            foreach (var child in children)
            {
                var menuTopicChild = new MenuTopics(child.IdMenuTopic, child.Description, child.Uri);
                menuTopic.Children.Add(menuTopicChild);
                GetChildrenLevel(menuTopicChild, listAll);
            }
        }

        public async Task<bool> MenuTopicExists(MenuProfileArea Menu)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // Matches on idArea using the input's idMenuTopic. Any count above zero yields
                // true.
                string MenuTopicExistsCmd = $@"SELECT COUNT(*) FROM menu_topics WHERE idArea = '{Menu.idMenuTopic}'";
                return await connection.ExecuteScalarAsync<bool>(MenuTopicExistsCmd);
            }
        }

        public async Task<bool> CreateMenuTopic(MenuProfileArea Menu)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    // idMenuTopic is stored as idArea and idParent is written as given, including
                    // 0. The method returns true when the insert raises no exception and false on
                    // any failure.
                    string createMenuTopic = $@"INSERT INTO menu_topics (idParent,idArea) VALUES ({Menu.idParent},{Menu.idMenuTopic})";
                    await connection.ExecuteAsync(createMenuTopic);
                    return true;
                }
                catch (System.Exception ex) { return false; }
            }
        }

        public async Task<bool> UpdateMenuTopic(MenuProfileArea menu)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    string updateMenuTopic = "";
                    // A parent of 0 is stored as NULL to mark a root; other values are written as
                    // the new parent id. Rows are matched by idArea, so every row for that area
                    // changes.
                    if (menu.idParent == 0)
                    {
                        updateMenuTopic = $@"UPDATE menu_topics SET idParent = NULL Where idArea = {menu.idMenuTopic}";
                    }
                    else
                    {
                        updateMenuTopic = $@"UPDATE menu_topics SET idParent = {menu.idParent} Where idArea = {menu.idMenuTopic}";
                    }
                    await connection.ExecuteAsync(updateMenuTopic);
                    return true;
                }
                catch (System.Exception ex) { return false; }
            }
        }
    }
}
