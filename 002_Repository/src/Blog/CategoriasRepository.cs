/*
 * Reads all blog categories over the MySQL connection, sorted by description. descricaoCategoria
 * is mapped to categoria and classe to css on the Categorias entity.
 */
using Dapper;
using Entities.Blog;
using System.Collections.Generic;
using System.Data;

namespace Repository.Blog
{
    public class CategoriasRepository
    {
        /// <summary>
        /// Método que recupera as categorias do blog.
        /// </summary>
        /// <returns>Lista de objetos.</returns>
        public IEnumerable<Categorias> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string command = $@" SELECT                          
                          idCategoria AS idCategoria,
                          descricaoCategoria AS categoria,
                          classe AS css
                    FROM                        
                        blog_categoria                    
                    ORDER BY
                        descricaoCategoria ASC;";

                // Query is synchronous and buffered by default, so all rows are read before the
                // connection is disposed.
                return connection.Query<Categorias>(command);
            }
        }
    }
}
