/*
 * Looks up cities with their states in MySQL: all of them, one by a composite id, or those whose
 * name contains a text. The three queries share one id formula, so an id returned by one method
 * can be passed back to Get(int). Each method opens and disposes its own connection.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository._Shared
{
    public class CidadeRepository
    {
        public IEnumerable<Cidade> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // idCidade packs the state and municipality codes: cod_uf 35 with cod_municipio
                // 50308 gives 35*100000 + 50308 = 3550308. Ids stay distinct while municipality
                // codes are below 100000.
                string command = $@" SELECT DISTINCT SQL_CACHE
                        GLLCB.cod_uf*100000 + GLLCB.cod_municipio AS idCidade,
                        GLLCB.municipio AS descricaoCidade,
                        GUC.cod_uf AS idEstado,
                        GUC.estado AS descricaoEstado
                    FROM
                        geo_lat_long_city_br GLLCB
                    INNER JOIN 
                        geo_uf_cods GUC ON GUC.cod_uf = GLLCB.cod_uf
                    ORDER BY
                        GLLCB.municipio;";

                // Dapper's Query buffers by default, so the rows are already read when the
                // connection is disposed.
                var result = connection.Query<Cidade>(command);
                return result;
            }
        }

        public Cidade Get(int idCidade)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The WHERE rebuilds the same formula, so the id must be one produced by this
                // class's queries. No match makes FirstOrDefault return null.
                string command = $@" SELECT DISTINCT SQL_CACHE
                        GLLCB.cod_uf*100000 + GLLCB.cod_municipio AS idCidade, 
                        GLLCB.municipio AS descricaoCidade,
                        GUC.cod_uf AS idEstado,
                        GUC.estado AS descricaoEstado
                    FROM
                        geo_lat_long_city_br GLLCB
                    INNER JOIN 
                        geo_uf_cods GUC ON GUC.cod_uf = GLLCB.cod_uf   
                    WHERE 
                        (GLLCB.cod_uf*100000 + GLLCB.cod_municipio) = {idCidade};";

                var result = connection.Query<Cidade>(command);
                return result.FirstOrDefault();
            }
        }

        public IEnumerable<Cidade> Get(string cidade)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string command = $@" SELECT DISTINCT SQL_CACHE
                        GLLCB.cod_uf*100000 + GLLCB.cod_municipio AS idCidade,
                        GLLCB.municipio AS descricaoCidade,
                        GUC.cod_uf AS idEstado,
                        GUC.estado AS descricaoEstado
                    FROM
                        geo_lat_long_city_br GLLCB
                    INNER JOIN 
                        geo_uf_cods GUC ON GUC.cod_uf = GLLCB.cod_uf
                    WHERE
                        GLLCB.municipio LIKE @Cidade 
                    ORDER BY
                        GLLCB.municipio;";

                // The text is wrapped in % for a substring match, so an empty or null name matches
                // every city. Any % or _ in the caller's text also acts as a wildcard.
                var result = connection.Query<Cidade>(command, new { Cidade = "%" + cidade + "%" });
                return result;
            }
        }
    }
}
