/*
 * Admin-side access to the MySQL blog table. It lists every post whatever its publication flag,
 * loads one post with its content, toggles the published flag, and inserts or updates a post. Each
 * read joins blog_categoria and users, so a post whose category or author row is missing is left
 * out. InsertOrUpdate chooses insert or update from IdPost, then reads the saved post back on the
 * same connection by category, author and title, because neither write returns the row.
 */
using Dapper;
using Entities.Blog;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Blog
{
    /// <summary>
    /// Classe para acesso ao banco de dados.
    /// </summary>
    public class PostsAdminRepository
    {
        /// <summary>
        /// Método que localiza todos os Posts, publicados ou não.
        /// </summary>
        /// <returns>Lista de objetos.</returns>
        public IEnumerable<Posts> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // A flagPublicado of 'Y' becomes Status 1 and anything else becomes 0, which
                // Dapper maps to the Status property. The list query carries no post body.
                string command = $@" SELECT
                          B.idPost AS idPost,
                          B.dataHora AS dataHora,
                          B.titulo AS titulo,
                          B.idCategoria AS idCategoria,
                          BC.descricaoCategoria AS categoria,
                          BC.classe AS css,
                          IF(flagPublicado = 'Y',1,0) AS Status,
                          A.id AS idAutor,
                          A.Nome AS Autor
                    FROM
                        blog B
                    INNER JOIN
                        blog_categoria BC ON BC.idCategoria = B.idCategoria 
                    INNER JOIN
                        users A ON A.id = B.idUser
                    ORDER BY
                        dataHora DESC;";

                return connection.Query<Posts>(command);
            }
        }

        /// <summary>
        /// FirstOrDefault returns null when no post has this id or when its category or author join
        /// finds no row.
        /// </summary>
        public Posts Get(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string command = $@" SELECT
                          B.idPost AS idPost,
                          B.dataHora AS dataHora,
                          B.titulo AS titulo,
                          B.post AS conteudo,
                          B.idCategoria AS idCategoria,
                          BC.descricaoCategoria AS categoria,
                          BC.classe AS css,
                          IF(flagPublicado = 'Y',1,0) AS Status,
                          A.id AS idAutor,
                          A.Nome AS Autor
                    FROM
                        blog B
                    INNER JOIN
                        blog_categoria BC ON BC.idCategoria = B.idCategoria
                    INNER JOIN
                        users A ON A.id = B.idUser
                    WHERE
                         idPost = {id} 
                    ORDER BY
                        dataHora DESC;";

                return connection.Query<Posts>(command).FirstOrDefault();
            }
        }

        public bool UpdateStatus(Posts post)
        {
            // True is stored as 'Y' and false as 'N', the values the reads translate back through
            // IF(flagPublicado = 'Y',1,0).
            string status = post.Status == true ? "Y" : "N";

            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                try
                {
                    string command = $@"UPDATE 
                                        blog 
                                    SET 
                                         flagPublicado = '{status}'
                                    WHERE 
                                        idPost = {post.IdPost};";


                    // Returns true even when no row has the id; only an exception gives false.
                    connection.Execute(command);

                    return true;

                }
                catch (System.Exception)
                {

                    return false;

                }

            }
        }

        /// <summary>
        /// Edita ou insere um post.
        /// </summary>
        /// <param name="post">Objeto com os dados da postagem.</param>
        /// <returns>Objeto Posts.</returns>
        public Posts InsertOrUpdate(Posts post)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // An IdPost of 0 means a new post; any other value updates the row with that id.
                if (post.IdPost == 0)
                {
                    InsertPost(post, connection);
                }
                else
                {
                    UpdatePost(post, connection);
                }

                // The post is re-read after either write, so the caller gets the dataHora set by
                // NOW() and, for inserts, the generated idPost.
                return GetUpdatedPost(post, connection);
            }
        }

        /// <summary>
        /// Consulta a lista de post usando algumas propriedades do objeto Posts informado.
        /// </summary>
        private static Posts GetUpdatedPost(Posts post, IDbConnection connection)
        {

            // Matches by category, author and title instead of id, because after InsertPost the
            // new id is not known. If several posts share those three values, FirstOrDefault
            // returns whichever row the database yields first.
            string command = $@" SELECT
                          B.idPost AS idPost,
                          B.dataHora AS dataHora,
                          B.titulo AS titulo,
                          B.post AS conteudo,
                          B.idCategoria AS idCategoria,
                          BC.descricaoCategoria AS categoria,
                          BC.classe AS css,
                          IF(flagPublicado = 'Y',1,0) AS Status,
                          A.id AS idAutor,
                          A.Nome AS Autor
                    FROM
                        blog B
                    INNER JOIN
                        blog_categoria BC ON BC.idCategoria = B.idCategoria
                    INNER JOIN
                        users A ON A.id = B.idUser
                    WHERE
                        B.idCategoria = {post.IdCategoria}
                        AND B.idUser = {post.IdAutor}
                        AND titulo = @Titulo;";

            // Only the title is passed as a parameter; the category and author ids are already in
            // the SQL text.
            return connection.Query<Posts>(command, new { post.Titulo }).FirstOrDefault();
        }

        /// <summary>
        /// Insere um novo registro na tabela Posts.
        /// </summary>
        /// <param name="post">Objeto com os dados da postagem.</param>
        /// <param name="connection">Conexão em Use.</param>
        private static void InsertPost(Posts post, IDbConnection connection)
        {
            // dataHora comes from the database clock through NOW(), and the title and content go
            // through @Titulo and @Conteudo.
            string command = $@"INSERT INTO 
                                    blog
                                        (idUser
                                         ,idCategoria
                                         ,dataHora
                                         ,titulo
                                         ,post) 
                                VALUES
                                    ({post.IdAutor}
                                     ,{post.IdCategoria}
                                     ,NOW()
                                     ,@Titulo
                                     ,@Conteudo);";

            connection.Execute(command, new { post.Titulo, post.Conteudo });
        }

        /// <summary>
        /// Edita um registro já existenta tabela Posts.
        /// </summary>
        /// <param name="post">Objeto com os dados da postagem.</param>
        /// <param name="connection">Conexão em Use.</param>
        private static void UpdatePost(Posts post, IDbConnection connection)
        {
            // The update also resets dataHora to NOW(), so an edited post moves to the top of the
            // date-ordered lists. idUser and idCategoria are written as quoted literals.
            string command = $@"UPDATE 
                                    blog 
                                SET 
                                     idUser = '{post.IdAutor}' 
                                    ,idCategoria = '{post.IdCategoria}'
                                    ,titulo = @Titulo
                                    ,post = @Conteudo
                                    ,dataHora = NOW() 
                                WHERE 
                                    idPost = {post.IdPost};";

            // Dapper binds Titulo and Conteudo from the anonymous object to the named parameters.
            connection.Execute(command, new { post.Titulo, post.Conteudo });
        }
    }
}
