/*
 * Returns the matching circulation types sorted by description, mapped onto TipoCirculacao through
 * Dapper's buffered Query.
 */
using Dapper;
using Entities.Revistas;
using System.Collections.Generic;
using System.Data;

namespace Repository.Revistas
{
    /// <summary>
    /// Reads circulation types from the QUAVOMEX connection, keeping only those with plataforma
    /// 'R'.
    /// </summary>
    public class TipoCirculacaoRepository
    {
        public IEnumerable<TipoCirculacao> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                var sql = @" SELECT [idTipoCirculacao]
                          ,[descricaoCirculacao]
                          ,[plataforma]
                    FROM [cysatix].[dbo].[TipoCirculacao]
                    WHERE plataforma = 'R'
                    ORDER BY descricaoCirculacao";

                return connection.Query<TipoCirculacao>(sql);
            }
        }
    }
}
