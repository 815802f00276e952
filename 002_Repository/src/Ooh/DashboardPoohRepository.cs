/*
 * Serves read-only dashboard queries through Dapper: a fixed selectable period, the active
 * sectors, state lookups from MySQL, and realized counts with their priced value for one month and
 * year. The revenue queries share one shape: an inner subquery sums Realizado from
 * CampanhaDashboardRealizado per vehicle, point affiliate code and player code (plus further keys
 * per method), and the outer query joins PontoOohPreco for the same month and year and multiplies
 * price by realized count. Anunciantes, Detalhes and DayPartsAnunciantes build the same optional
 * sector, state and city filters by splicing fixed SQL fragments into the query and binding the
 * values as parameters. Each method opens its own connection in a using block, and every method
 * with a try block turns any exception into a null result, so callers must check for null.
 */
using Dapper;
using Entities._Shared;
using Entities.Ooh;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Linq;

namespace Repository.Ooh
{
    /// <summary>
    /// Has no fields, so instances carry no state and calls do not depend on one another or on
    /// their order.
    /// </summary>
    public class DashboardPoohRepository
    {
        /// <summary>
        /// Builds the selectable range without touching the database: from January 2017 up to the
        /// current month. Run in March of some year, it returns primeiroMes 1, primeiroAno 2017,
        /// ultimoMes 3 and ultimoAno that year. The method is async but awaits nothing, so the
        /// returned task has already completed.
        /// </summary>
        public async Task<PeriodRevenue> GetPeriod()
        {
            // DateTime.Today reads the server's local clock, so the last month rolls over at local
            // midnight.
            var currentDate = DateTime.Today;

            return new PeriodRevenue { primeiroMes = 1, primeiroAno = 2017, ultimoMes = currentDate.Month, ultimoAno = currentDate.Year };
        }

        /// <summary>
        /// Lists only the sectors with Ativo = 1.
        /// </summary>
        public async Task<IEnumerable<Setor>> GetSetores()
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    string query = @"SELECT  [IdSetor]
                                              ,[Descricao]
                                              ,[Ativo]
                                       FROM [mooh].[dbo].[Setor]
                                       WHERE Ativo = 1;";

                    // Rows map onto Setor by the column names IdSetor, Descricao and Ativo.
                    return await connection.QueryAsync<Setor>(query);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while connecting, yields null rather than an empty
                // list, so callers must tell null apart from "no sectors".
                return null;
            }
        }

        /// <summary>
        /// Returns the month's overall Realizado and Preco totals as one row; unlike the methods
        /// below it takes no sector or geography filter.
        /// </summary>
        public async Task<dynamic> TotalGeral(string mes, string ano)
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    // The inner query first sums Realizado per advertiser, vehicle, affiliate code
                    // and player code for the month, counting NULL as 0; only then is each group
                    // multiplied by its price. The inner join to PontoOohPreco keeps only groups
                    // that have a price row dated in the same month and year, and the join to
                    // Anunciante in the cysatix database drops groups whose advertiser is absent
                    // there. A group with Realizado 500 and a matching price of 0.02 adds 500 to
                    // Realizado and 10 to Preco.
                    string query = $@" SELECT
	                         SUM(POOH.[Realizado]) AS Realizado
	                        ,SUM(POP.[Preco] * POOH.[Realizado]) AS Preco
                        FROM (
		                        SELECT 
			                           C.[IdAnunciante]
			                          ,V.[IdVeiculo] AS IdVeiculo
			                          ,V.[Descricao] AS Veiculo
			                          ,CDR.[CodigoPontoOohFiliado]
			                          ,CDR.[CodigoPlayerPontoOoh]
			                          ,SUM(ISNULL([Realizado], 0)) AS Realizado
		                        FROM 
			                         [mooh].[dbo].[CampanhaDashboardRealizado] CDR
		                        INNER JOIN 
			                         [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = CDR.[IdCampanha]
		                        INNER JOIN
			                         [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = C.[IdVeiculo]
		                        WHERE
			                         MONTH(CDR.[Data]) = @mes
			                         AND YEAR(CDR.[Data]) = @ano
		                        GROUP BY
			                          C.[IdAnunciante]
			                         ,V.[IdVeiculo]
			                         ,V.[Descricao]
			                         ,CDR.[CodigoPontoOohFiliado]
			                         ,CDR.[CodigoPlayerPontoOoh]
	                        ) AS POOH
                        INNER JOIN 
	                        [mooh].[dbo].[PontoOohPreco] POP ON POP.[IdVeiculo] = POOH.[IdVeiculo]
	                        AND POP.[CodigoPontoOohFiliado] = POOH.[CodigoPontoOohFiliado] 
	                        AND POP.[CodigoPlayerPontoOoh] = POOH.[CodigoPlayerPontoOoh]
                        INNER JOIN
	                        [cysatix].[dbo].Anunciante A ON A.[IdAnunciante] = POOH.[IdAnunciante]
                        WHERE
	                        MONTH(POP.[Data]) = @mes
	                        AND YEAR(POP.[Data]) = @ano;";

                    // An aggregate with no GROUP BY always returns exactly one row, so
                    // FirstOrDefault yields a row even for a month without data, with Realizado
                    // and Preco NULL in that case. mes and ano are bound as strings and the server
                    // converts them implicitly when comparing them to the integer results of MONTH
                    // and YEAR.
                    return (await connection.QueryAsync<dynamic>(query, new { mes, ano })).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // Errors such as a non-numeric mes, which fails that conversion, end here and the
                // caller gets null.
                return null;
            }
        }

        /// <summary>
        /// Looks up states in MySQL by their cod_uf codes, ordered by state name. Unlike the other
        /// queries it is synchronous and has no try block, so connection and query errors reach the
        /// caller, and a null list throws NullReferenceException at the ToArray call.
        /// </summary>
        public IEnumerable<Estado> GetEstados(List<string> estados)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // DISTINCT collapses repeated rows for one state, and SQL_CACHE asks MySQL's query
                // cache to keep the result. Dapper expands IN @estados into one parameter per
                // array element.
                string query = $@" SELECT DISTINCT SQL_CACHE 
                        GUC.cod_uf AS idEstado, 
                        GUC.estado AS descricaoEstado,
                        GUC.uf
                    FROM 
                        geo_uf_cods GUC                          
                    WHERE
                        cod_uf IN @estados
                    ORDER BY
                        GUC.estado;";

                // The aliases idEstado and descricaoEstado let each row map onto Estado by name.
                return connection.Query<Estado>(query, new { estados = estados.ToArray() });
            }
        }

        /// <summary>
        /// Returns totals per advertiser and vehicle for filter.Mes and filter.Ano, narrowed by
        /// whichever sector, state and city lists the filter carries. The value is Dapper's
        /// sequence of dynamic rows typed as dynamic. A null filter throws inside the try, so it
        /// also yields null.
        /// </summary>
        public async Task<dynamic> Anunciantes(FilterDashboard filter)
        {
            try
            {
                // Each fragment stays empty unless its list has items, so a null or empty list
                // means no filter on that column rather than matching nothing.
                string stringSetor = string.Empty;
                string stringEstados = string.Empty;
                string stringCidades = string.Empty;

                // Values are bound as parameters; only the fixed fragment text is spliced into the
                // SQL, so filter contents never become part of the query text.
                var parameters = new DynamicParameters();
                parameters.Add("Mes", filter.Mes);
                parameters.Add("Ano", filter.Ano);

                // Sector ids are compared with P.IdSetor, the sector of the point reached through
                // CDP.IdPontoOoh.
                if (filter.Setor != null && filter.Setor.Any())
                {
                    stringSetor = "AND P.[IdSetor] IN @Setor";
                    parameters.Add("Setor", filter.Setor.ToArray());
                }

                // States are matched on CDP.AdminAreaLevel1ShortName and cities, below, on
                // CDP.IdAdminAreaLevel2; when several lists are set, their conditions combine with
                // AND.
                if (filter.GeoEstado != null && filter.GeoEstado.Any())
                {
                    stringEstados = "AND CDP.[AdminAreaLevel1ShortName] IN @GeoEstado";
                    parameters.Add("GeoEstado", filter.GeoEstado.ToArray());
                }

                if (filter.GeoCidade != null && filter.GeoCidade.Any())
                {
                    stringCidades = "AND CDP.[IdAdminAreaLevel2] IN @GeoCidade";
                    parameters.Add("GeoCidade", filter.GeoCidade.ToArray());
                }

                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    // Realized rows are joined to CampanhaDashboardPrevisto on campaign, campaign
                    // point, circuit, date, affiliate code and player code, so a realized row
                    // without its planned counterpart is dropped. The month filter reads CDP.Data,
                    // which equals CDR.Data through that join. After pricing, the outer GROUP BY
                    // merges points into one row per advertiser and vehicle: two points of one
                    // vehicle with Realizado 100 and 300, priced 0.05 and 0.10, give Realizado 400
                    // and Preco 35.
                    string query = $@" SELECT
							 A.[IdAnunciante]
							,A.[Anunciante]
                            ,POOH.[IdVeiculo]
			                ,[Veiculo]
	                        ,SUM(POOH.[Realizado]) AS Realizado
	                        ,SUM(POP.[Preco] * POOH.[Realizado]) AS Preco
                        FROM (
		                        SELECT 
			                           C.[IdAnunciante]
			                          ,V.[IdVeiculo]
			                          ,V.[Descricao] AS Veiculo
			                          ,CDR.[CodigoPontoOohFiliado]
			                          ,CDR.[CodigoPlayerPontoOoh]
			                          ,SUM(ISNULL([Realizado], 0)) AS Realizado
		                        FROM 
			                         [mooh].[dbo].[CampanhaDashboardRealizado] CDR
								INNER JOIN
									 [mooh].[dbo].[CampanhaDashboardPrevisto] CDP ON CDR.[IdCampanha] = CDP.[IdCampanha] 
                                                         AND CDR.[IdCampanhaPontoOoh] = CDP.[IdCampanhaPontoOoh]
                                                         AND CDR.[IdCircuito] = CDP.[IdCircuito]
                                                         AND CDR.[Data] = CDP.[Data]
														 AND CDR.[CodigoPontoOohFiliado] = CDP.[CodigoPontoOohFiliado]
														 AND CDR.[CodigoPlayerPontoOoh] = CDP.[CodigoPlayerPontoOoh]
								INNER JOIN 
			                         [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = CDR.[IdCampanha]
		                        INNER JOIN
			                         [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = C.[IdVeiculo]
                                INNER JOIN
			                         [mooh].[dbo].[PontoOoh] P ON P.[IdPontoOoh] = CDP.[IdPontoOoh]
					            WHERE
			                         MONTH(CDP.[Data]) = @Mes
			                         AND YEAR(CDP.[Data]) = @Ano
									 {stringSetor}
                                     {stringEstados}
									 {stringCidades}
                                GROUP BY
			                          C.[IdAnunciante]
			                         ,V.[IdVeiculo]
			                         ,V.[Descricao]
			                         ,CDR.[CodigoPontoOohFiliado]
			                         ,CDR.[CodigoPlayerPontoOoh]
	                        ) AS POOH
                        INNER JOIN 
	                        [mooh].[dbo].[PontoOohPreco] POP ON POP.[IdVeiculo] = POOH.[IdVeiculo]
	                        AND POP.[CodigoPontoOohFiliado] = POOH.[CodigoPontoOohFiliado] 
	                        AND POP.[CodigoPlayerPontoOoh] = POOH.[CodigoPlayerPontoOoh]
                        INNER JOIN
	                        [cysatix].[dbo].[Anunciante] A ON A.[IdAnunciante] = POOH.[IdAnunciante]
                        WHERE
	                        MONTH(POP.[Data]) = @Mes
	                        AND YEAR(POP.[Data]) = @Ano
						GROUP BY
							A.[IdAnunciante]
						   ,A.[Anunciante]
                           ,POOH.[IdVeiculo]
			               ,[Veiculo];";

                    // Each dynamic row exposes IdAnunciante, Anunciante, IdVeiculo, Veiculo,
                    // Realizado and Preco as named by the query.
                    return await connection.QueryAsync<dynamic>(query, parameters);
                }
            }
            catch (Exception ex)
            {
                // Any failure yields null instead of an empty sequence.
                return null;
            }
        }

        /// <summary>
        /// Breaks the priced totals down further for the advertisers in filter.IdAnunciantes: one
        /// row per advertiser, campaign title, vehicle, affiliate and player code, date, and the
        /// planned row's point, sector and location columns. It takes the same optional filters as
        /// Anunciantes, and rows map onto AnunciantesDados by column name.
        /// </summary>
        public async Task<IEnumerable<AnunciantesDados>> Detalhes(FilterDashboard filter)
        {
            try
            {
                string stringSetor = string.Empty;
                string stringEstados = string.Empty;
                string stringCidades = string.Empty;

                var parameters = new DynamicParameters();
                parameters.Add("Mes", filter.Mes);
                parameters.Add("Ano", filter.Ano);

                if (filter.Setor != null && filter.Setor.Any())
                {
                    stringSetor = "AND P.[IdSetor] IN @Setor";
                    parameters.Add("Setor", filter.Setor.ToArray());
                }

                if (filter.GeoEstado != null && filter.GeoEstado.Any())
                {
                    stringEstados = "AND CDP.[AdminAreaLevel1ShortName] IN @GeoEstado";
                    parameters.Add("GeoEstado", filter.GeoEstado.ToArray());
                }

                if (filter.GeoCidade != null && filter.GeoCidade.Any())
                {
                    stringCidades = "AND CDP.[IdAdminAreaLevel2] IN @GeoCidade";
                    parameters.Add("GeoCidade", filter.GeoCidade.ToArray());
                }

                // Unlike the optional lists, IdAnunciantes is always bound and always filtered on;
                // if it is null the call throws here and the catch returns null.
                parameters.Add("IdAnunciantes", filter.IdAnunciantes.ToArray());

                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    // Titulo and the planned-row columns pass through the inner GROUP BY so that
                    // the outer query can group on them again, and because Data is one of those
                    // keys each output row covers a single day for one point. The price lookup
                    // still ignores the day: every day of a point in the month is priced by the
                    // same PontoOohPreco match on vehicle, affiliate code, player code and month.
                    string query = $@" SELECT
							                 A.[IdAnunciante]
							                ,A.[Anunciante]
                                            ,POOH.[Titulo] AS Campanha
                                            ,POOH.[IdVeiculo]
			                                ,POOH.[Veiculo]
							                ,POOH.[CodigoPontoOohFiliado]
			                                ,POOH.[CodigoPlayerPontoOoh]
							                ,POOH.[Data]
							                ,[DiaDaSemana]
							                ,[Ponto]
							                ,[Setor]
							                ,[IdAdminAreaLevel1]
							                ,[AdminAreaLevel1ShortName]
							                ,[AdminAreaLevel1LongName]
							                ,[IdAdminAreaLevel2]
							                ,[AdminAreaLevel2LongName]
	                                        ,SUM(POOH.[Realizado]) AS Realizado
	                                        ,SUM(POP.[Preco] * POOH.[Realizado]) AS Preco
                                        FROM (
		                                        SELECT 
			                                            C.[IdAnunciante]
                                                        ,C.[Titulo]
			                                            ,V.[IdVeiculo] AS IdVeiculo
			                                            ,V.[Descricao] AS Veiculo
			                                            ,CDR.[CodigoPontoOohFiliado]
			                                            ,CDR.[CodigoPlayerPontoOoh]
									                    ,CDP.[Data]
									                    ,CDP.[DiaDaSemana]
									                    ,CDP.[Ponto]
									                    ,CDP.[Setor]
									                    ,CDP.[IdAdminAreaLevel1]
									                    ,CDP.[AdminAreaLevel1ShortName]
									                    ,CDP.[AdminAreaLevel1LongName]
									                    ,CDP.[IdAdminAreaLevel2]
									                    ,CDP.[AdminAreaLevel2LongName]
									                    ,SUM(ISNULL([Realizado], 0)) AS Realizado
		                                        FROM 
			                                            [mooh].[dbo].[CampanhaDashboardRealizado] CDR
								                INNER JOIN
									                    [mooh].[dbo].[CampanhaDashboardPrevisto] CDP ON CDR.[IdCampanha] = CDP.[IdCampanha] 
                                                                            AND CDR.[IdCampanhaPontoOoh] = CDP.[IdCampanhaPontoOoh]
                                                                            AND CDR.[IdCircuito] = CDP.[IdCircuito]
                                                                            AND CDR.[Data] = CDP.[Data]
														                    AND CDR.[CodigoPontoOohFiliado] = CDP.[CodigoPontoOohFiliado]
														                    AND CDR.[CodigoPlayerPontoOoh] = CDP.[CodigoPlayerPontoOoh]
								                INNER JOIN 
			                                            [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = CDR.[IdCampanha]
		                                        INNER JOIN
			                                            [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = C.[IdVeiculo]
                                                INNER JOIN
			                                            [mooh].[dbo].[PontoOoh] P ON P.[IdPontoOoh] = CDP.[IdPontoOoh]
					                            WHERE
                                                        C.[IdAnunciante] IN @IdAnunciantes
			                                            AND MONTH(CDP.[Data]) = @Mes
			                                            AND YEAR(CDP.[Data]) = @Ano
									                    {stringSetor}
                                                        {stringEstados}
									                    {stringCidades}
                                                GROUP BY
			                                             C.[IdAnunciante]
                                                        ,C.[Titulo]
			                                            ,V.[IdVeiculo]
			                                            ,V.[Descricao]
			                                            ,CDR.[CodigoPontoOohFiliado]
			                                            ,CDR.[CodigoPlayerPontoOoh]
									                    ,CDP.[Data]
									                    ,CDP.[DiaDaSemana]
									                    ,CDP.[Ponto]
									                    ,CDP.[Setor]
									                    ,CDP.[IdAdminAreaLevel1]
									                    ,CDP.[AdminAreaLevel1ShortName]
									                    ,CDP.[AdminAreaLevel1LongName]
									                    ,CDP.[IdAdminAreaLevel2]
									                    ,CDP.[AdminAreaLevel2LongName]
	                                        ) AS POOH
                                        INNER JOIN 
	                                        [mooh].[dbo].[PontoOohPreco] POP ON POP.[IdVeiculo] = POOH.[IdVeiculo]
	                                        AND POP.[CodigoPontoOohFiliado] = POOH.[CodigoPontoOohFiliado] 
	                                        AND POP.[CodigoPlayerPontoOoh] = POOH.[CodigoPlayerPontoOoh]
                                        INNER JOIN
	                                        [cysatix].[dbo].[Anunciante] A ON A.[IdAnunciante] = POOH.[IdAnunciante]
                                        WHERE
	                                        MONTH(POP.[Data]) = @Mes
	                                        AND YEAR(POP.[Data]) = @Ano
						                GROUP BY
							                    A.[IdAnunciante]
							                ,A.[Anunciante]
                                            ,POOH.[Titulo]
                                            ,POOH.[IdVeiculo]
			                                ,POOH.[Veiculo]
							                ,POOH.[CodigoPontoOohFiliado]
			                                ,POOH.[CodigoPlayerPontoOoh]
							                ,POOH.[Data]
							                ,[DiaDaSemana]
							                ,[Ponto]
							                ,[Setor]
							                ,[IdAdminAreaLevel1]
							                ,[AdminAreaLevel1ShortName]
							                ,[AdminAreaLevel1LongName]
							                ,[IdAdminAreaLevel2]
							                ,[AdminAreaLevel2LongName];";

                    // The campaign title arrives in the column named Campanha, the alias given to
                    // C.Titulo.
                    return await connection.QueryAsync<AnunciantesDados>(query, parameters);
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Spreads the selected advertisers' realized counts and priced value over the hours of the
        /// day, returning one CircuitoDayParts row per Hora value for the month.
        /// </summary>
        public async Task<IEnumerable<CircuitoDayParts>> DayPartsAnunciantes(FilterDashboard filter)
        {
            try
            {
                string stringSetor = string.Empty;
                string stringEstados = string.Empty;
                string stringCidades = string.Empty;

                var parameters = new DynamicParameters();
                parameters.Add("Mes", filter.Mes);
                parameters.Add("Ano", filter.Ano);

                if (filter.Setor != null && filter.Setor.Any())
                {
                    stringSetor = "AND P.[IdSetor] IN @Setor";
                    parameters.Add("Setor", filter.Setor.ToArray());
                }

                if (filter.GeoEstado != null && filter.GeoEstado.Any())
                {
                    stringEstados = "AND CDP.[AdminAreaLevel1ShortName] IN @GeoEstado";
                    parameters.Add("GeoEstado", filter.GeoEstado.ToArray());
                }

                if (filter.GeoCidade != null && filter.GeoCidade.Any())
                {
                    stringCidades = "AND CDP.[IdAdminAreaLevel2] IN @GeoCidade";
                    parameters.Add("GeoCidade", filter.GeoCidade.ToArray());
                }

                // As in Detalhes, IdAnunciantes is required; a null list throws here and the call
                // yields null.
                parameters.Add("IdAnunciantes", filter.IdAnunciantes.ToArray());

                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    // Each realized count is divided by CDP.QtdDias before summing, so a row with
                    // Realizado 300 and QtdDias 30 adds 10 to its hour. IdVeiculo is taken
                    // straight from Campanha, with no Veiculo or Anunciante join, so advertisers
                    // missing from the cysatix table still count here. Groups are per vehicle,
                    // affiliate code, player code and hour; the outer query prices them and
                    // collapses all points into one row per Hora.
                    string query = $@" SELECT
							                 [Hora]
	                                        ,SUM(POOH.[Realizado]) AS Realizado
	                                        ,SUM(POP.[Preco] * POOH.[Realizado]) AS Preco
                                        FROM (
		                                        SELECT 
			                                             C.[IdVeiculo]
			                                            ,CDR.[CodigoPontoOohFiliado]
			                                            ,CDR.[CodigoPlayerPontoOoh]
									                    ,CDR.[Hora]
									                    ,SUM(ISNULL([Realizado], 0) / CDP.[QtdDias]) AS Realizado
		                                        FROM 
			                                            [mooh].[dbo].[CampanhaDashboardRealizado] CDR
								                INNER JOIN
									                    [mooh].[dbo].[CampanhaDashboardPrevisto] CDP ON CDR.[IdCampanha] = CDP.[IdCampanha] 
                                                                            AND CDR.[IdCampanhaPontoOoh] = CDP.[IdCampanhaPontoOoh]
                                                                            AND CDR.[IdCircuito] = CDP.[IdCircuito]
                                                                            AND CDR.[Data] = CDP.[Data]
														                    AND CDR.[CodigoPontoOohFiliado] = CDP.[CodigoPontoOohFiliado]
														                    AND CDR.[CodigoPlayerPontoOoh] = CDP.[CodigoPlayerPontoOoh]
								                INNER JOIN 
			                                            [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = CDR.[IdCampanha]
                                                INNER JOIN
			                                            [mooh].[dbo].[PontoOoh] P ON P.[IdPontoOoh] = CDP.[IdPontoOoh]
					                            WHERE
                                                        C.[IdAnunciante] IN @IdAnunciantes
			                                            AND MONTH(CDP.[Data]) = @Mes
			                                            AND YEAR(CDP.[Data]) = @Ano
									                    {stringSetor}
                                                        {stringEstados}
									                    {stringCidades}
                                                GROUP BY
			                                             C.[IdVeiculo]
			                                            ,CDR.[CodigoPontoOohFiliado]
			                                            ,CDR.[CodigoPlayerPontoOoh]
									                    ,CDR.[Hora]
	                                        ) AS POOH
                                        INNER JOIN 
	                                        [mooh].[dbo].[PontoOohPreco] POP ON POP.[IdVeiculo] = POOH.[IdVeiculo]
	                                        AND POP.[CodigoPontoOohFiliado] = POOH.[CodigoPontoOohFiliado] 
	                                        AND POP.[CodigoPlayerPontoOoh] = POOH.[CodigoPlayerPontoOoh]
                                        WHERE
	                                        MONTH(POP.[Data]) = @Mes
	                                        AND YEAR(POP.[Data]) = @Ano
						                GROUP BY
							                    [Hora];";

                    // There is no ORDER BY, so the hour rows come back in whatever order the
                    // server returns them.
                    return await connection.QueryAsync<CircuitoDayParts>(query, parameters);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null filter or IdAnunciantes list, yields null.
                return null;
            }
        }
    }
}
