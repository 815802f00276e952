/*
 * Reads and writes campaign billing data with Dapper, against the SQL Server connection named
 * "OOH" and, for affiliate names, a MySQL connection. Faturamento lists one month's campaigns, and
 * FaturamentoNotas merges totals of unbilled campaigns per affiliate with the billing records
 * issued in a chosen month. DetalheCampanhas expands either kind of row into its campaigns.
 * InsertFaturamentoCampanha writes each row's Id as IdFaturamento, so those rows must carry the
 * identity that InsertFaturamento returns. UpdateCampanha then sets Faturado so the unbilled
 * queries stop returning those campaigns. The database methods open their own connection and catch
 * query errors, returning null, false or 0 instead.
 */
using Dapper;
using Entities.Ooh;
using Entities._Shared;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Repository.Ooh
{
    public class FaturamentoOohRepository
    {
        /// <summary>
        /// Returns every non-courtesy campaign (Cortesia = 0) whose DataInicio falls in filter.Mes
        /// of filter.Ano, whatever its billing state. Both joins are inner, so a campaign without a
        /// matching vehicle or status row is left out. Mes and Ano go into the SQL text as numbers.
        /// </summary>
        public async Task<IEnumerable<Faturamento>> Faturamento(FilterFaturamento filter)
        {
            // The using block disposes the connection on every exit, including the null return
            // from the catch.
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = $@" SELECT [IdCampanha]
                          ,C.[IdStatusCampanha]
                          ,SC.[Descricao] AS StatusCampanha
                          ,V.[Descricao] AS Veiculo
                          ,[NumeroPI]
                          ,[Titulo]
                          ,[DataInicio]
                          ,[DataFim]
                          ,[Anunciante]
                          ,[Marca]
                          ,[Agencia]
                          ,[Solicitante]
                          ,[ValorCampanha]
                          ,[AtualizadoPor]
                          ,[UltimaAtualizacao]
	                      ,[Faturado]
                          ,[TipoPerfil]
                          ,[CodigoFiliado]
                      FROM [mooh].[dbo].[Campanha] C
                      INNER JOIN [mooh].[dbo].[Veiculo] V ON V.IdVeiculo = C.IdVeiculo
                      INNER JOIN [mooh].[dbo].[StatusCampanha] SC ON SC.IdStatusCampanha = C.IdStatusCampanha
                      WHERE 
                         MONTH(DataInicio) = {filter.Mes} AND YEAR(DataInicio) = {filter.Ano}
	                     AND Cortesia = 0";
                try
                {
                    return await connection.QueryAsync<Faturamento>(cmd);
                }
                catch (Exception ex)
                {
                    // A failed query gives null, not an empty sequence, so callers have to check
                    // for null before they enumerate.
                    return null;
                }
            }
        }

        /// <summary>
        /// Combines three sets with UNION into one result. The first two are unbilled, non-courtesy
        /// campaigns grouped per CodigoFiliado, TipoPerfil and Faturado: TipoPerfil 3 with statuses
        /// (4, 7, 8, 9, 10, 11), and every other TipoPerfil with statuses (4, 9, 10, 11). The third
        /// is the billing records issued in filter.Mes of filter.Ano. Only that third set uses the
        /// month filter, so unbilled groups appear for any month asked.
        /// </summary>
        public async Task<IEnumerable<Faturamento>> FaturamentoNotas(FilterFaturamento filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                // Unbilled groups get Id 0, the server's current time and empty Contratante and
                // CNPJ, which keeps them apart from issued records, whose Id is IdFaturamento.
                // Each campaign value is divided by 0.95 and rounded to two places before summing:
                // 95.00 and 47.50 become 100.00 + 50.00 = 150.00. Issued records show the stored
                // ValorTotal unchanged, and every one is reported as Faturado 1.
                string cmd = $@"  SELECT 
                           0 AS Id
                          ,GETDATE() AS UltimaAtualizacao
                          ,[CodigoFiliado]
                          ,[TipoPerfil]
                          ,[Faturado]
						  ,'' AS Contratante
						  ,'' AS CNPJ
						  ,COUNT(IdCampanha) AS QtdCampanhas
                          ,SUM(CAST(ROUND([ValorCampanha] / 0.95, 2) AS DECIMAL(18,2))) AS ValorCampanha
                      FROM [mooh].[dbo].[Campanha]
                      WHERE 
                         IdStatusCampanha IN (4, 7, 8, 9, 10, 11)
                         AND TipoPerfil = 3
	                     AND Cortesia = 0
                         AND Faturado = 0
					  GROUP BY
						   [CodigoFiliado]
                          ,[TipoPerfil]
                          ,[Faturado]
					 UNION
					 SELECT
                           0 AS Id
                          ,GETDATE() AS UltimaAtualizacao
                          ,[CodigoFiliado]
                          ,[TipoPerfil]
                          ,[Faturado]
						  ,'' AS Contratante
						  ,'' AS CNPJ
						  ,COUNT(IdCampanha) AS QtdCampanhas
                          ,SUM(CAST(ROUND([ValorCampanha] / 0.95, 2) AS DECIMAL(18,2))) AS ValorCampanha
                      FROM [mooh].[dbo].[Campanha]
                      WHERE 
                         IdStatusCampanha IN (4, 9, 10, 11)
                         AND TipoPerfil <> 3
	                     AND Cortesia = 0
                         AND Faturado = 0
					  GROUP BY
						   [CodigoFiliado]
                          ,[TipoPerfil]
                          ,[Faturado]
					  UNION
					  SELECT
                           [IdFaturamento] AS Id
                          ,[DataEmissao] AS UltimaAtualizacao
                          ,[CodigoFiliado]
                          ,[TipoPerfil]
                          ,1 AS [Faturado]
						  ,Contratante
                          ,CNPJ
						  ,QtdCampanhas
                          ,ValorTotal AS ValorCampanha
                      FROM [mooh].[dbo].[Faturamento] 
                      WHERE
                         MONTH(DataEmissao) = {filter.Mes} AND YEAR(DataEmissao) = {filter.Ano}";
                try
                {
                    return await connection.QueryAsync<Faturamento>(cmd);
                }
                catch (Exception ex)
                {
                    // As in Faturamento, callers get null on failure and must handle it apart from
                    // an empty result.
                    return null;
                }
            }
        }

        /// <summary>
        /// Gives the range of selectable billing periods, from a fixed first month and year up to
        /// today's month and year on the local clock. It awaits nothing and finishes synchronously
        /// despite returning a Task.
        /// </summary>
        public async Task<PeriodRevenue> GetPeriod()
        {
            DateTime dateActu = DateTime.Today;

            return new PeriodRevenue
            {
                primeiroMes = 1,
                primeiroAno = 2017,
                ultimoMes = dateActu.Month,
                ultimoAno = dateActu.Year,
            };
        }

        /// <summary>
        /// Fetches CodigoFiliado, name (as Contratante) and CNPJ for the given affiliate codes from
        /// MySQL. The rows can then fill the empty Contratante and CNPJ fields of the unbilled
        /// groups.
        /// </summary>
        public async Task<IEnumerable<Faturamento>> DetalheFiliado(string idsFiliado, bool isVeiculo)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Only one of these two fixed table names can reach the SQL text: filiado_impresso
                // when isVeiculo is true, otherwise filiado_consumo.
                string filiado = isVeiculo ? "filiado_impresso" : "filiado_consumo";
                string cmd = $@" SELECT  codFiliado AS CodigoFiliado
                           ,nomeFiliado As Contratante
                           ,cnpj
                      FROM {filiado}
                      WHERE 
                         codFiliado IN @ids";
                try
                {
                    // Splits on commas, then trims spaces and single quotes, so "'12', 34 "
                    // becomes ["12", "34"]; Dapper expands the array into one parameter per
                    // element for IN @ids. An empty string gives one empty id, not an empty list,
                    // and a null string throws inside the try, so the method returns null.
                    var ids = idsFiliado.Split(',').Select(id => id.Trim().Trim('\'')).ToArray();
                    return await connection.QueryAsync<Faturamento>(cmd, new { ids });
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Lists the campaigns behind one row of FaturamentoNotas and returns null on failure.
        /// </summary>
        public async Task<IEnumerable<Faturamento>> DetalheCampanhas(FilterFaturamento filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                // These are the same two status lists FaturamentoNotas uses, so a change must be
                // made in both places or the details will not add up to the grouped totals.
                string statusCampanha = filter.IsVeiculo ? "4, 7, 8, 9, 10, 11" : "4, 9, 10, 11";
                string cmd = string.Empty;

                // Id 0 marks an unbilled group. Its campaigns are read live for filter.IdFiliado
                // and filter.IdProfile, with each value divided by 0.95 and rounded as in the
                // totals.
                if (filter.Id == 0)
                {
                    cmd = string.Format(@"SELECT 
                           [IdCampanha]
                          ,C.[IdStatusCampanha]
                          ,SC.[Descricao] AS StatusCampanha
                          ,V.[Descricao] AS Veiculo
                          ,[NumeroPI]
                          ,[Titulo]
                          ,[DataInicio]
                          ,[DataFim]
                          ,[Anunciante]
                          ,[Marca]
                          ,[Agencia]
                          ,[Solicitante]
                          ,CAST(ROUND([ValorCampanha] / 0.95, 2) AS DECIMAL(18,2)) AS ValorCampanha
                          ,[AtualizadoPor]
                          ,[UltimaAtualizacao]
	                      ,[Faturado]
                          ,[TipoPerfil]
                          ,[CodigoFiliado]
                      FROM [mooh].[dbo].[Campanha] C
                      INNER JOIN [mooh].[dbo].[Veiculo] V ON V.IdVeiculo = C.IdVeiculo
                      INNER JOIN [mooh].[dbo].[StatusCampanha] SC ON SC.IdStatusCampanha = C.IdStatusCampanha
                      WHERE 
                         C.IdStatusCampanha IN ({0})
                         AND CodigoFiliado = {1}
                         AND TipoPerfil = {2}
                         AND Faturado = 0
	                     AND Cortesia = 0
                      ORDER BY
                         [IdCampanha]", statusCampanha, filter.IdFiliado, filter.IdProfile);
                }
                else
                {
                    // Any other Id is a billing record already issued. Its campaigns come from the
                    // FaturamentoCampanha copy written by InsertFaturamentoCampanha, so the values
                    // are those stored then and are not recomputed.
                    cmd = string.Format(@" SELECT 
                                 [IdCampanha]
                                ,[Veiculo]
                                ,[Titulo]
                                ,[DataInicio]
                                ,[DataFim]
                                ,[NumeroPI]
                                ,[Anunciante]
                                ,[Marca]
                                ,[Agencia]
                                ,[StatusCampanha]
                                ,[Solicitante]
                                ,[ValorCampanha]
                                ,[AtualizadoPor]
                                ,[UltimaAtualizacao]
                            FROM 
	                            [mooh].[dbo].[FaturamentoCampanha]
                            WHERE
	                            [IdFaturamento] = {0}
                            ORDER BY
                                [IdCampanha]", filter.Id);
                }

                try
                {
                    return await connection.QueryAsync<Faturamento>(cmd);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The statement touches only the Faturamento table. It returns true whenever it runs
        /// without error, including when no row has that id, and false if it throws.
        /// </summary>
        public async Task<bool> DeleteFaturamento(int idFaturamento)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = string.Format(@" DELETE FROM [dbo].[Faturamento] WHERE IdFaturamento = {0};", idFaturamento);

                try
                {
                    await connection.ExecuteAsync(cmd);
                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Inserts a billing header stamped with the server's current time and returns its new
        /// identity. The entity's ValorCampanha fills the ValorTotal column, which FaturamentoNotas
        /// reads back as ValorCampanha.
        /// </summary>
        public async Task<int> InsertFaturamento(Faturamento faturamento)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = @" INSERT INTO [dbo].[Faturamento]
                           ([DataEmissao]
                           ,[QtdCampanhas]
                           ,[ValorTotal]
                           ,[CodigoFiliado]
                           ,[Contratante]
                           ,[CNPJ]
                           ,[TipoPerfil]
                           ,[Perfil])
                     VALUES
                         (
                            GETDATE()
                            ,@QtdCampanhas
                            ,@ValorCampanha
                            ,@CodigoFiliado
                            ,@Contratante
                            ,@CNPJ
                            ,@TipoPerfil
                            ,@Perfil
                         );
                     SELECT CAST(SCOPE_IDENTITY() as int)";

                // Dapper binds parameters by member name, so these property names must match the @
                // placeholders above.
                var parameters = new
                {
                    faturamento.QtdCampanhas,
                    faturamento.ValorCampanha,
                    faturamento.CodigoFiliado,
                    faturamento.Contratante,
                    faturamento.CNPJ,
                    faturamento.TipoPerfil,
                    faturamento.Perfil
                };

                try
                {
                    // SCOPE_IDENTITY runs in the same batch, so it yields the id from this insert.
                    // FirstOrDefault and the catch both give 0, which callers must treat as no
                    // record created.
                    return (await connection.QueryAsync<int>(cmd, parameters)).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Given a sequence, Dapper runs the insert once for each element and adds up the affected
        /// rows. Each element's Id must already hold the IdFaturamento from InsertFaturamento. An
        /// empty sequence affects 0 rows and returns false. The rows are not wrapped in a
        /// transaction here, so an error partway leaves the earlier rows inserted and returns
        /// false.
        /// </summary>
        public async Task<bool> InsertFaturamentoCampanha(IEnumerable<Faturamento> campanhas)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = @" INSERT INTO [dbo].[FaturamentoCampanha]
                           ([IdFaturamento]
                           ,[IdCampanha]
                           ,[Veiculo]
                           ,[Titulo]
                           ,[DataInicio]
                           ,[DataFim]
                           ,[NumeroPI]
                           ,[Anunciante]
                           ,[Marca]
                           ,[Agencia]
                           ,[StatusCampanha]
                           ,[Solicitante]
                           ,[ValorCampanha]
                           ,[AtualizadoPor]
                           ,[UltimaAtualizacao])
                     VALUES
                           (@Id
                           ,@IdCampanha
                           ,@Veiculo
                           ,@Titulo
                           ,@DataInicio
                           ,@DataFim
                           ,@NumeroPI
                           ,@Anunciante
                           ,@Marca
                           ,@Agencia
                           ,@StatusCampanha
                           ,@Solicitante
                           ,@ValorCampanha
                           ,@AtualizadoPor
                           ,@UltimaAtualizacao)";

                try
                {
                    return await connection.ExecuteAsync(cmd, campanhas) > 0;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }

        public async Task<bool> UpdateCampanha(string ids)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = @" UPDATE [mooh].[dbo].[Campanha] SET Faturado = 1 WHERE IdCampanha IN @ids";

                try
                {
                    var idList = ids.Split(',').Select(id => int.Parse(id.Trim())).ToArray();
                    return await connection.ExecuteAsync(cmd, new { ids = idList }) >= 1;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }

    }
}
