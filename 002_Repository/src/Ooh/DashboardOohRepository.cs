using Dapper;
using Entities._Shared;
using Entities.Ooh;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Entities._Enum;

namespace Repository.Ooh
{
    /// <summary>
    /// Plays of digital campaigns, planned (CampanhaDashboardPrevisto) against delivered
    /// (CampanhaDashboardRealizado) or invalidated (CampanhaDashboardInvalidado) plays.
    /// </summary>
    public class DashboardOohRepository
    {
        /// <summary>
        /// Offers a fixed range from January 2017 up to the current month, as DashboardPoohRepository.
        /// </summary>
        public async Task<PeriodRevenue> GetPeriod()
        {
            var currentDate = DateTime.Today;

            return new PeriodRevenue { primeiroMes = 1, primeiroAno = 2017, ultimoMes = currentDate.Month, ultimoAno = currentDate.Year };
        }

        /// <summary>
        /// Campaigns with planned plays in the month. Company 47 and profile 2 see every campaign;
        /// other users are limited by company and, unless bypassAnunciante is set, by their
        /// advertisers (an empty list matches no campaign), as in FollowUpPainelRepository.
        /// </summary>
        public async Task<IEnumerable<dynamic>> Campanhas(string mes, string ano, User user, List<int> anunciantes, bool bypassAnunciante)
        {
            string strWhere = string.Empty;
            string strWhereAnunciante = string.Empty;

            if (user.IdCompany != (int)CompanyEnum.DaldeTor && user.IdProfile != (int)ProfileEnum.Auditor)
            {
                if (!bypassAnunciante)
                {
                    strWhereAnunciante = "AND C.[IdAnunciante] IN @anunciantes";
                }

                strWhere = user.IdProfile == (int)ProfileEnum.Veiculo ? "AND E.[CodFiliado] = @IdCompany" : "AND C.[CodigoFiliado] = @IdCompany";
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = $@" SELECT
                           C.[IdCampanha]
                          ,C.[Titulo]
                          ,C.[IdVeiculo]
                          ,V.[Descricao] AS Veiculo
                          ,C.[IdAnunciante]
                          ,C.[Anunciante]
                          ,C.[Marca]
                          ,C.[Agencia]
                          ,C.[DataInicio]
                          ,C.[DataFim]
                          ,SC.[Descricao] AS StatusCampanha
                      FROM [mooh].[dbo].[Campanha] C
                      INNER JOIN [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = C.[IdVeiculo]
                      INNER JOIN [mooh].[dbo].[Company] E ON E.[idCompany] = V.[IdCompany]
                      INNER JOIN [mooh].[dbo].[StatusCampanha] SC ON SC.[IdStatusCampanha] = C.[IdStatusCampanha]
                      WHERE C.[IdCampanha] IN (
                                SELECT CDP.[IdCampanha]
                                FROM [mooh].[dbo].[CampanhaDashboardPrevisto] CDP
                                WHERE MONTH(CDP.[Data]) = @mes
                                      AND YEAR(CDP.[Data]) = @ano)
                            {strWhere}
                            {strWhereAnunciante}
                      ORDER BY C.[Titulo];";

                return await connection.QueryAsync<dynamic>(query, new { mes, ano, user.IdCompany, anunciantes });
            }
        }

        /// <summary>
        /// Returns null when no campaign has this id.
        /// </summary>
        public async Task<InfoCampanha> InfoCampanha(int idCampanha)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = @" SELECT
                           C.[IdCampanha]
                          ,C.[Titulo]
                          ,V.[Descricao] AS Veiculo
                          ,C.[NumeroPI]
                          ,C.[Anunciante]
                          ,C.[Marca]
                          ,C.[Agencia]
                          ,C.[DataInicio]
                          ,C.[DataFim]
                          ,SC.[Descricao] AS StatusCampanha
                      FROM [mooh].[dbo].[Campanha] C
                      INNER JOIN [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = C.[IdVeiculo]
                      INNER JOIN [mooh].[dbo].[StatusCampanha] SC ON SC.[IdStatusCampanha] = C.[IdStatusCampanha]
                      WHERE C.[IdCampanha] = @idCampanha;";

                return (await connection.QueryAsync<InfoCampanha>(query, new { idCampanha })).FirstOrDefault();
            }
        }

        public async Task<IEnumerable<string>> CodigosOp(int idCampanha)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = @" SELECT DISTINCT
                           [CodigoOp]
                      FROM [mooh].[dbo].[CampanhaOp]
                      WHERE [IdCampanha] = @idCampanha
                      ORDER BY [CodigoOp];";

                return await connection.QueryAsync<string>(query, new { idCampanha });
            }
        }

        /// <summary>
        /// One row per circuit of the campaign: its points and screens (a screen is a point code
        /// and player code pair) and its planned plays, from CampanhaDashboardPrevisto, its plays
        /// from the chosen table and their share of the planned ones. A circuit with no rows
        /// counts 0.
        /// </summary>
        public async Task<IEnumerable<Circuito>> Circuitos(string table, int idCampanha)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = $@" SELECT
                           CI.[IdCircuito]
                          ,CI.[Descricao]
                          ,ISNULL(PO.[Pontos], 0) AS Pontos
                          ,ISNULL(TE.[Telas], 0) AS Telas
                          ,ISNULL(PR.[Previsto], 0) AS Previsto
                          ,ISNULL(RE.[Realizado], 0) AS Realizado
                          ,CASE WHEN ISNULL(PR.[Previsto], 0) = 0 THEN 0 ELSE CAST(ISNULL(RE.[Realizado], 0) AS DECIMAL(18,2)) * 100 / PR.[Previsto] END AS Percentual
                      FROM [mooh].[dbo].[CampanhaCircuito] CC
                      INNER JOIN [mooh].[dbo].[Circuito] CI ON CI.[IdCircuito] = CC.[IdCircuito]
                      LEFT JOIN (
                                SELECT [IdCircuito], COUNT(DISTINCT [IdPontoOoh]) AS Pontos
                                FROM [mooh].[dbo].[CampanhaDashboardPrevisto]
                                WHERE [IdCampanha] = @idCampanha
                                GROUP BY [IdCircuito]
                            ) PO ON PO.[IdCircuito] = CC.[IdCircuito]
                      LEFT JOIN (
                                SELECT T.[IdCircuito], COUNT(*) AS Telas
                                FROM (
                                        SELECT DISTINCT [IdCircuito], [CodigoPontoOohFiliado], [CodigoPlayerPontoOoh]
                                        FROM [mooh].[dbo].[CampanhaDashboardPrevisto]
                                        WHERE [IdCampanha] = @idCampanha
                                    ) T
                                GROUP BY T.[IdCircuito]
                            ) TE ON TE.[IdCircuito] = CC.[IdCircuito]
                      LEFT JOIN (
                                SELECT [IdCircuito], SUM([Previsto]) AS Previsto
                                FROM [mooh].[dbo].[CampanhaDashboardPrevisto]
                                WHERE [IdCampanha] = @idCampanha
                                GROUP BY [IdCircuito]
                            ) PR ON PR.[IdCircuito] = CC.[IdCircuito]
                      LEFT JOIN (
                                SELECT [IdCircuito], SUM(ISNULL([Realizado], 0)) AS Realizado
                                FROM {Tabela(table)}
                                WHERE [IdCampanha] = @idCampanha
                                GROUP BY [IdCircuito]
                            ) RE ON RE.[IdCircuito] = CC.[IdCircuito]
                      WHERE CC.[IdCampanha] = @idCampanha
                      ORDER BY CI.[Descricao];";

                return await connection.QueryAsync<Circuito>(query, new { idCampanha });
            }
        }

        /// <summary>
        /// Average OP time in seconds of the campaign's codes; 0 when it has none.
        /// </summary>
        public async Task<int> MediaTempoOP(int idCampanha)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = @" SELECT
                           CAST(ISNULL(AVG([Tempo]), 0) AS INT) AS MediaTempoOP
                      FROM [mooh].[dbo].[CampanhaOp]
                      WHERE [IdCampanha] = @idCampanha;";

                return (await connection.QueryAsync<int>(query, new { idCampanha })).FirstOrDefault();
            }
        }

        /// <summary>
        /// One row per planned screen and day of the chosen circuits (all circuits when none is
        /// given), with its plays from the chosen table (0 when none). A screen counts in
        /// TelasPrevisto when it has planned plays and in TelasRealizado when it has plays. With an
        /// idStatusInvalidado on the invalidated table, only the screens and days with that cause
        /// are returned.
        /// </summary>
        public async Task<IEnumerable<CircuitoDados>> DadosCircuitos(string table, int idCampanha, int[] idCircuitos, int idStatusInvalidado)
        {
            string stringCircuitos = idCircuitos != null && idCircuitos.Any() ? "AND CDP.[IdCircuito] IN @idCircuitos" : string.Empty;
            string stringStatus = string.Empty;
            string join = "LEFT JOIN";

            if (idStatusInvalidado > 0 && table.StartsWith("I"))
            {
                stringStatus = "AND [IdStatusInvalidado] = @idStatusInvalidado";
                join = "INNER JOIN";
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = $@" SELECT
                           C.[IdVeiculo]
                          ,CDP.[Data]
                          ,CDP.[DiaDaSemana]
                          ,CDP.[CodigoPontoOohFiliado]
                          ,CDP.[CodigoPlayerPontoOoh]
                          ,CDP.[Ponto]
                          ,CDP.[Setor]
                          ,CDP.[IdAdminAreaLevel1]
                          ,CDP.[AdminAreaLevel1ShortName]
                          ,CDP.[IdAdminAreaLevel2]
                          ,CDP.[AdminAreaLevel2LongName]
                          ,CASE WHEN CDP.[Previsto] > 0 THEN 1 ELSE 0 END AS TelasPrevisto
                          ,CDP.[Previsto]
                          ,CASE WHEN ISNULL(R.[Realizado], 0) > 0 THEN 1 ELSE 0 END AS TelasRealizado
                          ,ISNULL(R.[Realizado], 0) AS Realizado
                      FROM [mooh].[dbo].[CampanhaDashboardPrevisto] CDP
                      INNER JOIN [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = CDP.[IdCampanha]
                      {join} (
                                SELECT
                                       [IdCampanhaPontoOoh]
                                      ,[IdCircuito]
                                      ,[Data]
                                      ,[CodigoPontoOohFiliado]
                                      ,[CodigoPlayerPontoOoh]
                                      ,SUM(ISNULL([Realizado], 0)) AS Realizado
                                FROM {Tabela(table)}
                                WHERE [IdCampanha] = @idCampanha
                                      {stringStatus}
                                GROUP BY
                                       [IdCampanhaPontoOoh]
                                      ,[IdCircuito]
                                      ,[Data]
                                      ,[CodigoPontoOohFiliado]
                                      ,[CodigoPlayerPontoOoh]
                            ) R ON R.[IdCampanhaPontoOoh] = CDP.[IdCampanhaPontoOoh]
                                   AND R.[IdCircuito] = CDP.[IdCircuito]
                                   AND R.[Data] = CDP.[Data]
                                   AND R.[CodigoPontoOohFiliado] = CDP.[CodigoPontoOohFiliado]
                                   AND R.[CodigoPlayerPontoOoh] = CDP.[CodigoPlayerPontoOoh]
                      WHERE CDP.[IdCampanha] = @idCampanha
                            {stringCircuitos}
                      ORDER BY CDP.[Data], CDP.[Ponto];";

                return await connection.QueryAsync<CircuitoDados>(query, new { idCampanha, idCircuitos, idStatusInvalidado });
            }
        }

        /// <summary>
        /// Campaigns of the vehicle, up to this one by start date, that have invalidated plays.
        /// </summary>
        public async Task<IEnumerable<int>> HistoricoIndicadores(int idVeiculo, int idCampanha)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = @" SELECT DISTINCT
                           C.[IdCampanha]
                      FROM [mooh].[dbo].[Campanha] C
                      INNER JOIN [mooh].[dbo].[CampanhaDashboardInvalidado] CDI ON CDI.[IdCampanha] = C.[IdCampanha]
                      WHERE C.[IdVeiculo] = @idVeiculo
                            AND C.[DataInicio] <= (SELECT CA.[DataInicio] FROM [mooh].[dbo].[Campanha] CA WHERE CA.[IdCampanha] = @idCampanha);";

                return await connection.QueryAsync<int>(query, new { idVeiculo, idCampanha });
            }
        }

        /// <summary>
        /// Hourly plays of the chosen circuits (all when none is given) from the chosen table,
        /// averaged over qtdDias days. Hours with no plays give no row.
        /// </summary>
        public async Task<IEnumerable<CircuitoDayParts>> DayPartsCircuitos(string table, int idCampanha, int[] idCircuitos, int qtdDias)
        {
            string stringCircuitos = idCircuitos != null && idCircuitos.Any() ? "AND [IdCircuito] IN @idCircuitos" : string.Empty;

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = $@" SELECT
                           [Hora]
                          ,CAST(SUM(ISNULL([Realizado], 0)) / @qtdDias AS INT) AS Realizado
                      FROM {Tabela(table)}
                      WHERE [IdCampanha] = @idCampanha
                            {stringCircuitos}
                      GROUP BY [Hora]
                      ORDER BY [Hora];";

                return await connection.QueryAsync<CircuitoDayParts>(query, new { idCampanha, idCircuitos, qtdDias });
            }
        }

        /// <summary>
        /// Totals of the campaign's invalidated rows for the chosen circuits (all when none is
        /// given): Total is the number of rows, QtdDias the days with rows and
        /// MediaQtdDiasAtrasado the sum of the days late, which the caller divides by Total.
        /// </summary>
        public async Task<TotaisInvalidados> DadosCircuitosInvalidados(int idCampanha, int[] idCircuitos)
        {
            string stringCircuitos = idCircuitos != null && idCircuitos.Any() ? "AND [IdCircuito] IN @idCircuitos" : string.Empty;

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = $@" SELECT
                           COUNT(*) AS Total
                          ,COUNT(DISTINCT [Data]) AS QtdDias
                          ,ISNULL(SUM([QtdDiasAtrasado]), 0) AS MediaQtdDiasAtrasado
                      FROM [mooh].[dbo].[CampanhaDashboardInvalidado]
                      WHERE [IdCampanha] = @idCampanha
                            {stringCircuitos};";

                return (await connection.QueryAsync<TotaisInvalidados>(query, new { idCampanha, idCircuitos })).FirstOrDefault();
            }
        }

        /// <summary>
        /// Per cause of invalidation: the number of rows and the plays they hold.
        /// </summary>
        public async Task<IEnumerable<TotalRealizadoIndicador>> TotalRealizadoPorIndicadores(int idCampanha, int[] idCircuitos)
        {
            string stringCircuitos = idCircuitos != null && idCircuitos.Any() ? "AND [IdCircuito] IN @idCircuitos" : string.Empty;

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string query = $@" SELECT
                           [IdStatusInvalidado]
                          ,COUNT(*) AS QtdeIndicador
                          ,SUM(ISNULL([Realizado], 0)) AS Realizado
                      FROM [mooh].[dbo].[CampanhaDashboardInvalidado]
                      WHERE [IdCampanha] = @idCampanha
                            {stringCircuitos}
                      GROUP BY [IdStatusInvalidado];";

                return await connection.QueryAsync<TotalRealizadoIndicador>(query, new { idCampanha, idCircuitos });
            }
        }

        /// <summary>
        /// Tables whose name starts with "I" read the invalidated plays, any other the delivered
        /// ones; the name is never taken from the caller's text.
        /// </summary>
        private static string Tabela(string table)
        {
            return table.StartsWith("I") ? "[mooh].[dbo].[CampanhaDashboardInvalidado]" : "[mooh].[dbo].[CampanhaDashboardRealizado]";
        }
    }
}
