/*
 * Public-side reads of published blog posts from MySQL. Each returns at most 10 rows, newest
 * first, with an excerpt of up to 240 characters followed by '...'. Get with an id pages through
 * posts whose idPost is below that id. Post combines the same paging with optional category or
 * text filters, appended as AND clauses to a fixed WHERE.
 */
using Dapper;
using Entities.Blog;
using System.Collections.Generic;
using System.Data;

namespace Repository.Blog
{
    /// <summary>
    /// Classe para acesso ao banco de dados.
    /// </summary>
    public class PostsRepository
    {
        /// <summary>
        /// Método que localiza os 10 Posts publicados mais recentes.
        /// </summary>
        /// <returns>Lista de objetos.</returns>
        public IEnumerable<Posts> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // descricao takes the first 240 characters of the body and always appends '...',
                // even when the body is shorter.
                string command = $@" SELECT
                          B.idPost AS idPost,
                          B.dataHora AS dataHora,
                          B.titulo AS titulo,
                          CONCAT(LEFT(B.post,240),'...') AS descricao,
                          B.post AS conteudo,
                          B.idCategoria AS idCategoria,
                          BC.descricaoCategoria AS categoria,
                          BC.classe AS css
                    FROM
                        blog B
                    INNER JOIN
                        blog_categoria BC ON BC.idCategoria = B.idCategoria
                    WHERE
                         flagPublicado = 'Y'
                    ORDER BY
                        dataHora DESC
                    LIMIT 10;";

                return connection.Query<Posts>(command);
            }
        }

        public IEnumerable<Posts> Get(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Rows are filtered by idPost below the given id but sorted by dataHora, so the
                // cut follows ids while the order follows dates. For id 50 the result is the 10
                // newest published posts with ids under 50.
                string command = $@" SELECT
                          B.idPost AS idPost,
                          B.dataHora AS dataHora,
                          B.titulo AS titulo,
                          CONCAT(LEFT(B.post,240),'...') AS descricao,
                          B.post AS conteudo,
                          B.idCategoria AS idCategoria,
                          BC.descricaoCategoria AS categoria,
                          BC.classe AS css
                    FROM
                        blog B
                    INNER JOIN
                        blog_categoria BC ON BC.idCategoria = B.idCategoria
                    WHERE
                         flagPublicado = 'Y'
                         AND idPost < {id} 
                    ORDER BY
                        dataHora DESC
                    LIMIT 10;";

                return connection.Query<Posts>(command);
            }
        }

        public IEnumerable<Posts> Post(FiltrosPosts filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string parametroPostId = "";
                string parametroCategoria = "";
                string parametroConteudo = "";

                // Each filter stays an empty string unless set, so an unset filter drops out of
                // the WHERE. An idPost or idCategoria of 0 or less means no filter.
                if (filtros.idPost > 0)
                {
                    parametroPostId = "AND idPost < " + filtros.idPost.ToString();
                }

                if (filtros.idCategoria > 0)
                {
                    parametroCategoria = "AND B.idCategoria = " + filtros.idCategoria.ToString();
                }

                // Text search overrides the category: a non-null conteudo clears
                // parametroCategoria. For conteudo "x" and idCategoria 3, the result is published
                // posts whose body or title contains "x", from any category.
                if (filtros.conteudo != null)
                {
                    parametroConteudo = "AND (post LIKE CONCAT('%', @conteudo, '%') OR titulo LIKE CONCAT('%', @conteudo, '%'))";
                    parametroCategoria = "";
                }


                string command = $@" SELECT
                          B.idPost AS idPost,
                          B.dataHora AS dataHora,
                          B.titulo AS titulo,
                          CONCAT(LEFT(B.post,240),'...') AS descricao,
                          B.post AS conteudo,
                          B.idCategoria AS idCategoria,
                          BC.descricaoCategoria AS categoria,
                          BC.classe AS css
                    FROM
                        blog B
                    INNER JOIN
                        blog_categoria BC ON BC.idCategoria = B.idCategoria
                    WHERE
                         flagPublicado = 'Y'
                         {parametroPostId}
                         {parametroCategoria} 
                         {parametroConteudo}
                    ORDER BY
                        dataHora DESC
                    LIMIT 10;";

                // conteudo is always passed as @conteudo. When it is null the search clause is
                // absent and the parameter goes unused.
                return connection.Query<Posts>(command, new { filtros.conteudo });
            }
        }
    }
}
