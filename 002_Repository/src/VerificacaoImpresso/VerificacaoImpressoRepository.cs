/*
 * Reads the VerificacaoImpresso table over the "VERIFICACAO" SQL connection, opening a new
 * connection for each call. Every query except GetFiliados selects the same seven columns, mapped
 * by name onto the entity; GetFiliados returns only the distinct Filiado values. Rows can be
 * fetched all at once, filtered by a set of Filiado values, or reduced to the single row with the
 * latest DataHora.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Entities.VerificacaoImpresso;

namespace Repository.VerificacaoImpresso
{
    public class VerificacaoImpressoRepository
    {
        /// <summary>
        /// There is no filter and no ORDER BY, so the whole table comes back in whatever order SQL
        /// Server returns it.
        /// </summary>
        public async Task<IEnumerable<Entities.VerificacaoImpresso.VerificacaoImpresso>> GetAllList()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("VERIFICACAO"))
            {
                var sql = @"SELECT [DataHora]
                                          ,[Plataforma]
                                          ,[Filiado]
                                          ,[Publicacao]
                                          ,[AnoMes]
                                          ,[Pasta]
                                          ,[Caminho]
                                    FROM 
                                        [verificacaoimpresso].[dbo].[VerificacaoImpresso];";

                return await connection.QueryAsync<Entities.VerificacaoImpresso.VerificacaoImpresso>(sql);
            }
        }

        public async Task<IEnumerable<Entities.VerificacaoImpresso.VerificacaoImpresso>> GetList(string[] filiado)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("VERIFICACAO"))
            {
                var sql = @"SELECT [DataHora]
                                          ,[Plataforma]
                                          ,[Filiado]
                                          ,[Publicacao]
                                          ,[AnoMes]
                                          ,[Pasta]
                                          ,[Caminho]
                                    FROM 
                                        [verificacaoimpresso].[dbo].[VerificacaoImpresso]
                                    WHERE 
                                        [Filiado] IN @filiado;";

                // Dapper expands the filiado array into a list of separate parameters, one per
                // element, inside the IN clause, so any number of values can be matched in one
                // query.
                return await connection.QueryAsync<Entities.VerificacaoImpresso.VerificacaoImpresso>(sql, new { filiado });
            }
        }

        public async Task<Entities.VerificacaoImpresso.VerificacaoImpresso> GetDateTime()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("VERIFICACAO"))
            {
                var sql = @"SELECT TOP(1) 
                                           [DataHora]
                                          ,[Plataforma]
                                          ,[Filiado]
                                          ,[Publicacao]
                                          ,[AnoMes]
                                          ,[Pasta]
                                          ,[Caminho]
                                    FROM 
                                        [verificacaoimpresso].[dbo].[VerificacaoImpresso]
                                    ORDER BY
                                        [DataHora] DESC;";

                // TOP(1) with DataHora descending yields the newest row, and FirstOrDefault turns
                // an empty table into null. Rows tied on DataHora are picked in no fixed order.
                return (await connection.QueryAsync<Entities.VerificacaoImpresso.VerificacaoImpresso>(sql)).FirstOrDefault();
            }
        }

        public async Task<IEnumerable<string>> GetFiliados()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("VERIFICACAO"))
            {
                var sql = @"SELECT DISTINCT 
                                           [Filiado]
                                    FROM 
                                        [verificacaoimpresso].[dbo].[VerificacaoImpresso]
                                    ORDER BY
                                        [Filiado];";

                // DISTINCT with ORDER BY returns each Filiado once, in ascending order. A null
                // Filiado would come back as a single null entry, sorted first.
                return await connection.QueryAsync<string>(sql);
            }
        }
    }
}
