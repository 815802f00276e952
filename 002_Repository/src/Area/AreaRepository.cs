/*
 * Reads and maintains the area and menu_topics tables of the "AUTH" database, and builds a menu
 * tree with the profiles mapped to each node. GetAreaProfiles loads all menu topics joined to
 * their areas, and all profile-to-area mappings, in two queries. It then works in memory: topics
 * with idParent 0 become roots, GetChildren turns each root into a ProfilesArea, and
 * GetChildrenLevel recursively attaches child topics whose idParent equals the node's menu-topic
 * id, copying the matching profiles at every level. The write methods wrap their SQL in try/catch
 * and report failure as false, while the read methods let exceptions propagate.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System;


namespace Repository.Area
{
    /// <summary>
    /// Repository que representas as areas do sistema
    /// </summary>
    public class AreaRepository
    {
        /// <summary>
        /// Recupera todas as areas do sistema
        /// </summary>
        /// <returns>Objeto do tipo MenuProfileArea</returns>
        public async Task<IEnumerable<MenuProfileArea>> GetAll()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // The system description comes from a correlated subquery per row, so an area
                // whose idSystem has no row in system gets a null system.
                string command = @"
                    SELECT  id as idMenuTopic,
		                    (SELECT description FROM system WHERE id = idSystem) as system,
		                    idSystem,
		                    description,
		                    uri 
                    FROM area
					ORDER BY description";
                return await connection.QueryAsync<MenuProfileArea>(command);
            }
        }
        /// <summary>
        /// Método que recupera as áreas mapeadas dos Perfis
        /// </summary>
        public async Task<IEnumerable<ProfilesArea>> GetAreaProfiles()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // Each row is a menu topic with its area's description, uri and system, and
                // idParent links the topics into a tree.
                var commandArea = @"SELECT mt.id as idMenuTopic, Description, idParent, Uri, a.idSystem
                                    FROM area a
                                    INNER JOIN menu_topics mt
                                    ON mt.idArea = a.id";

                // Starts from profile with LEFT JOINs, so a profile mapped to no area still yields
                // a row, with null area and menu-topic columns.
                var commandProfile = @"SELECT 
                                    mt.id as idMenuTopic, P.id as IdProfile, P.description as Profile, A.id AS idArea, 
                                    A.description as Description
                                    FROM profile AS P
                                    LEFT JOIN profile_area AS PA ON P.id = PA.idProfile
                                    LEFT JOIN area AS A ON PA.idArea = A.id
                                    LEFT JOIN menu_topics mt ON A.id = mt.idArea
                                    ORDER BY IdArea, Profile";
                

                var resultAllAreas = await connection.QueryAsync<MenuProfileArea>(commandArea);

                var resultAllProfile = await connection.QueryAsync<MenuProfileArea>(commandProfile);
                // Sorting by description here fixes the order in which roots, children and
                // profiles are emitted, because the tree builders keep list order.
                var listResultAreas = resultAllAreas.OrderBy(o => o.description).ToList();
                var listResultProfiles = resultAllProfile.OrderBy(o => o.description).ToList();

                IEnumerable<MenuProfileArea> listAreaParents = GetParents(listResultAreas);
                IEnumerable<MenuProfileArea> listProfiles = GetProfiles(listResultProfiles);

                var listOfMenus = new List<ProfilesArea>();
                // GetChildren fills listOfMenus in place rather than returning a new list.
                GetChildren(listResultAreas, listResultProfiles, listAreaParents, listOfMenus);

                return listOfMenus;
            }
        }
        /// <summary>
        /// Método para verificar a existência de uma AREA
        /// </summary>
        /// <param name="area">Objeto Area</param>
        /// <returns>bool</returns>
        public async Task<bool> AreaExists(Entities._Shared.Area area)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                string command = "SELECT COUNT(*) FROM area WHERE description = @description AND uri = @uri";
                // COUNT(*) is converted to bool, so any count above zero, duplicates included,
                // reads as true.
                return await connection.ExecuteScalarAsync<bool>(command, new { area.description, area.uri });
            }
        }
        /// <summary>
        /// Método que cria um área no sitema
        /// </summary>
        /// <param name="area">objeto Area</param>
        /// <returns>bool</returns>
        public async Task<bool> Create(Entities._Shared.Area area)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    // idSystem is written as 1 whatever area.idSystem holds, unlike Update, which
                    // takes it from the object.
                    string command = @"INSERT INTO area (idSystem, description, uri)
                                VALUES(1, @description, @uri);";

                    await connection.ExecuteAsync(command, new { area.description, area.uri });
                    return true;
                }
                catch (Exception)
                {

                    return false;
                }
            }
        }
        /// <summary>
        /// Método para atualizar a area.
        /// </summary>
        /// <param name="area">Objeto que representa uma area.</param>
        public async Task<bool> Update(Entities._Shared.Area area)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    string command = @"UPDATE area
                           SET idSystem = @idSystem,
                              description = @description,
                              uri = @uri
                         WHERE id = @idArea";

                    // Every column is overwritten from the object. An idArea with no matching row
                    // updates nothing and still returns true.
                    await connection.ExecuteAsync(command, new { area.idSystem, area.description, area.uri, area.idArea });
                    return true;
                }
                catch (Exception)
                {

                    return false;
                }
            }
        }
        /// <summary>
        /// Método para apagar um tópico de menu e os perfis da sua área
        /// </summary>
        /// <param name="idMenuTopic">Id do tópico de menu</param>
        /// <returns>bool</returns>
        public async Task<bool> Delete(int idMenuTopic)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    // The profile mappings are deleted first, while the menu topic still exists,
                    // because the subquery finds the area through that topic's row. Deleting the
                    // topic first would leave the subquery empty and the mappings in place. The
                    // area row itself is not deleted.
                    string command = string.Format(@"DELETE FROM profile_area WHERE idArea = (SELECT idArea FROM menu_topics Where id = {0})", idMenuTopic);
                    await connection.ExecuteAsync(command);

                    string command2 = string.Format(@"DELETE FROM menu_topics WHERE id = {0}", idMenuTopic);
                    await connection.ExecuteAsync(command2);
                    return true;
                }
                catch (Exception)
                {

                    return false;
                }
            }
        }
        /// <summary>
        /// Método que desvincula a AREA do seu menu pai
        /// </summary>
        public async Task<bool> DeleteAreaMenu(int idArea, int idParent)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    // Sets idParent to NULL instead of deleting the row, so the topic stays but
                    // loses its parent link. A pair that matches nothing still returns true.
                    string command = string.Format(@"UPDATE menu_topics
                                                     SET idParent = NULL
                                                    WHERE idParent = {0} and idArea = {1} ", idParent, idArea);
                    await connection.ExecuteAsync(command);
                    return true;
                }
                catch (Exception)
                {

                    return false;
                }
            }



        }
        /// <summary>
        /// Método  que recupera pais de Areas
        /// </summary>
        private static IEnumerable<MenuProfileArea> GetParents(List<MenuProfileArea> listAll)
        {
            // Roots are the topics whose idParent equals 0. ToList materializes them once so the
            // filter is not re-run on each enumeration.
            return listAll.Where(b => b.idParent.Equals(0)).ToList();
        }
        /// <summary>
        /// Método recursivo que monta a estrutura de Areas e Perfis
        /// </summary>
        private static void GetChildren(IList<MenuProfileArea> listAll, IList<MenuProfileArea> listResultProfiles, IEnumerable<MenuProfileArea> parents, IList<ProfilesArea> menuTopicList)
        {
            foreach (MenuProfileArea parent in parents)
            {
                var menuTopic = new ProfilesArea(parent.idMenuTopic, parent.description);

                // A node with menu-topic id 0 is not searched for children. GetChildrenLevel
                // matches idParent against this id, so id 0 would match every root, itself
                // included, and recurse without end.
                if (!menuTopic.IdMenuTopic.Equals(0))
                {
                    GetChildrenLevel(menuTopic, listAll, listResultProfiles);
                }
                // The node's profiles are every profile row carrying the same menu-topic id, still
                // in description order.
                var listProfiles = listResultProfiles.Where(b => b.idMenuTopic.Equals(menuTopic.IdMenuTopic)).ToList();

                if (!listProfiles.Equals(0))
                {
                    foreach (var item in listProfiles)
                    {
                        // Root-level profiles pass item.system here, while GetChildrenLevel passes
                        // an empty string in that position.
                        var prof = new Profile(item.idProfile, item.system, item.idSystem, item.Profile);
                        menuTopic.Profiles.Add(prof);
                    }
                }

                menuTopicList.Add(menuTopic);
            }

        }
        /// <summary>
        /// Método que recupera os filhos dos filhos
        /// </summary>
        private static void GetChildrenLevel(ProfilesArea menuTopic, IList<MenuProfileArea> listAll, IList<MenuProfileArea> listResultProfiles)
        {
            // Projects the topics whose idParent equals this node's id into ProfilesArea objects;
            // the loop copies each again by id and description before filling it.
            var result = listAll.Where(b => b.idParent == menuTopic.IdMenuTopic)
                .Select(z => new ProfilesArea(z.idMenuTopic, z.description)).ToList();

            foreach (var item in result)
            {
                var childrenLevel = new ProfilesArea(item.IdMenuTopic, item.Description);
                // For a node with id 4 and topics 7 and 9 that have idParent 4, two child nodes
                // are added in description order. Each is then searched for topics whose idParent
                // is 7 or 9.
                var resultProfiles = listResultProfiles.Where(b => b.idMenuTopic.Equals(childrenLevel.IdMenuTopic)).ToList();

                if (!resultProfiles.Equals(0))
                {
                    foreach (var profile in resultProfiles)
                    {
                        var itemProfile = new Profile(profile.idProfile, "", profile.idSystem, profile.Profile);
                        childrenLevel.Profiles.Add(itemProfile);
                    }
                }

                // The child is attached before the recursion. Recursion stops at topics that no
                // other topic names as parent.
                menuTopic.Children.Add(childrenLevel);

                GetChildrenLevel(childrenLevel, listAll, listResultProfiles);
            }
        }
        /// <summary>
        /// Método que recupera perfis mapeados
        /// </summary>
        private static IEnumerable<MenuProfileArea> GetProfiles(List<MenuProfileArea> listAll)
        {
            // Keeps the first row for each idProfile, in the incoming description order. The
            // sequence is lazy and evaluated only when enumerated.
            return listAll.GroupBy(a => a.idProfile)
                            .Select(b => b.First());
        }
    }
}
