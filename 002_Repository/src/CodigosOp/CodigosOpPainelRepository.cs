/*
 * Reads and writes campaign operation codes through Dapper, with each method opening its own
 * connection from BaseRepository.ConnectionSQL and disposing it at the end. GetIdAnunciantes and
 * CheckUsuarioOOHVeiculoResponsavel answer questions about a user: which anunciante ids are linked
 * to them, and whether their e-mail is listed on a vehicle of their company. Campanhas lists
 * digital campaigns with a per-campaign code count, and CampanhaOp returns one campaign's codes.
 * CodigosOpUpdate replaces a campaign's codes inside one transaction.
 */
using Dapper;
using Entities._Shared;
using Entities.Ooh;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Entities._Enum;

namespace Repository.CodigosOp
{
    using FollowUp = Entities.Ooh.FollowUp;
    public class CodigosOpPainelRepository
    {
        /// <summary>
        /// Returns null rather than an empty sequence when user is null; otherwise returns the
        /// anunciante ids linked to the user's company and username.
        /// </summary>
        public async Task<IEnumerable<int>> GetIdAnunciantes(User user)
        {
            // The flag is written into the SQL as a literal. A user with the Veiculo profile gets
            // "[Veiculo] = 1"; any other profile gets "[Veiculo] = 0".
            var veiculo = "0";

            if (user != null)
            {
                if (user.IdProfile == (int)ProfileEnum.Veiculo)
                {
                    veiculo = "1";
                }
            }
            else
            {
                return null;
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                string sqlCommand = $@" SELECT 
	                    [IdAnunciante]
                    FROM 
	                    [cysatix].[dbo].[AnuncianteResponsavel]
                    WHERE 
	                    [IdEmpresa] = @IdCompany
	                    AND [IdUsuario] = @IdUsername
	                    AND [Veiculo] = {veiculo};";

                return await connection.QueryAsync<int>(sqlCommand, new { user.IdCompany, user.IdUsername });
            }
        }

        /// <summary>
        /// Returns false without querying when the user's e-mail is empty or whitespace. Otherwise
        /// it checks the e-mail against every vehicle whose company has codFiliado equal to
        /// user.IdCompany.
        /// </summary>
        public async Task<bool> CheckUsuarioOOHVeiculoResponsavel(User user)
        {
            if (string.IsNullOrWhiteSpace(user.Email)) return false;
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string sqlCommand = @"SELECT 
	                    V.Email
                    FROM 
	                    [mooh].[dbo].[Veiculo] V
                    INNER JOIN
                        [mooh].[dbo].[Company] E ON E.[idCompany] = V.[IdCompany]
                    WHERE 
	                    E.[codFiliado] = @IdCompany";

                var emailsVeiculo = await connection.QueryAsync<string>(sqlCommand, new { user.IdCompany });

                // Any vehicle whose e-mail list (split by "," or ";") holds the user's e-mail counts.
                return emailsVeiculo.Any(emails => (emails ?? "").Split(',', ';').Any(email => email.Trim().Equals(user.Email.Trim(), StringComparison.OrdinalIgnoreCase)));
            }
        }

        /// <summary>
        /// Returns all code rows for the campaign, or an empty sequence when it has none.
        /// </summary>
        public async Task<IEnumerable<CampanhaOp>> CampanhaOp(int idCampanha)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string sqlCommand = @"SELECT 
	                        IdCampanha
                            ,CodigoOp
                            ,Tempo
                            ,DataHoraInsert
                            ,DataHoraUpdate
                        FROM 
	                        [mooh].[dbo].[CampanhaOp]
                        WHERE 
	                        IdCampanha = @idCampanha;";

                var campanhaOpResult = await connection.QueryAsync<CampanhaOp>(sqlCommand, new { idCampanha });

                return campanhaOpResult;
            }
        }

        /// <summary>
        /// Returns null when user is null.
        /// </summary>
        public async Task<IEnumerable<FollowUp>> Campanhas(User user, List<int> anunciantes, bool bypassAnunciante)
        {
            // Only campaigns whose status id is 3, 5 or 7 are listed.
            var statusCampanha = "3,5,7";

            var filiado = string.Empty;
            var anunciante = string.Empty;

            if (user != null)
            {
                // Users of the DaldeTor company or with the Auditor profile see campaigns of all
                // companies. Everyone else is limited to vehicles whose company codFiliado equals
                // their IdCompany.
                if (user.IdCompany != (int)CompanyEnum.DaldeTor && user.IdProfile != (int)ProfileEnum.Auditor)
                {
                    filiado = "AND E.[codFiliado] = @IdCompany";
                }
            }
            else
            {
                return null;
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                // DISTINCT is needed because the CampanhaCircuito join gives one row per circuit,
                // so a campaign with two digital circuits would otherwise appear twice.
                // QtdCodigosOp counts distinct codes, and ISNULL turns a campaign with no
                // CampanhaOp rows into 0.
                string sqlCommand = $@" SELECT DISTINCT
                           C.[IdCampanha]
                          ,C.[IdVeiculo]
	                      ,V.[Descricao] AS Veiculo
                          ,C.[IdVeiculoPI]
	                      ,VPI.[Nome] AS VeiculoPI
                          ,C.[Titulo]
                          ,C.[IdAnunciante]
                          ,C.[Anunciante]
                          ,C.[Marca]
                          ,C.[Agencia]
                          ,C.[TipoPerfil]
                          ,C.[CodigoFiliado]
                          ,C.[UltimaAtualizacao]
                          ,C.[IdStatusCampanha]
                          ,SC.[Descricao] AS StatusCampanha
                          ,ISNULL(CO.[QtdCodigosOp], 0) AS QtdCodigosOp
                      FROM [mooh].[dbo].[Campanha] C
                      LEFT JOIN ( 
										SELECT 
										 [IdCampanha]
										,COUNT(DISTINCT [CodigoOp]) AS QtdCodigosOp
									FROM 
										[mooh].[dbo].[CampanhaOp]
									GROUP BY
										[IdCampanha]
								) CO ON CO.IdCampanha = C.IdCampanha
                      INNER JOIN [mooh].[dbo].[Veiculo] V ON V.IdVeiculo = C.IdVeiculo
                      INNER JOIN [mooh].[dbo].[Company] E ON E.[idCompany] = V.[IdCompany]
                      INNER JOIN [mooh].[dbo].[StatusCampanha] SC ON SC.IdStatusCampanha = C.IdStatusCampanha
                      INNER JOIN [mooh].[dbo].[CampanhaCircuito] CC ON CC.IdCampanha = C.IdCampanha
                      INNER JOIN [mooh].[dbo].[Circuito] CI ON CI.IdCircuito = CC.IdCircuito
                      INNER JOIN [mooh].[dbo].[VeiculoPI] VPI ON VPI.IdVeiculoPI = C.IdVeiculoPI
                      WHERE C.IdStatusCampanha IN ({statusCampanha})
                            {filiado}
                            {anunciante}
                            AND CI.Digital = 1;";

                // IdCompany is passed even when the filiado filter is left out of the SQL.
                var result = await connection.QueryAsync<FollowUp>(sqlCommand, new { user.IdCompany });

                return result;
            }
        }

        /// <summary>
        /// Replaces a campaign's whole set of codes. It deletes every row for idCampanha and then
        /// inserts the given items. It returns false on any exception.
        /// </summary>
        public async Task<bool> CodigosOpUpdate(int idCampanha, IEnumerable<CampanhaOp> campanhaOps)
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    string sqlCommand = @"DELETE FROM [mooh].[dbo].[CampanhaOp] 
                                        WHERE [IdCampanha] = @idCampanha;";

                    // The old rows are deleted before the new ones go in, and the two statements
                    // share one transaction, so an INSERT that fails afterwards rolls the delete
                    // back and the method returns false.
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }

                    IDbTransaction transaction = connection.BeginTransaction();

                    await connection.ExecuteAsync(sqlCommand, new { idCampanha }, transaction);

                    // With an empty input only the delete is committed, so the campaign's codes
                    // are cleared and the method returns true.
                    if (campanhaOps.Count() == 0)
                    {
                        transaction.Commit();
                        return true;
                    }

                    // All items in one call share this single timestamp.
                    DateTime? now = DateTime.Now;

                    foreach (var item in campanhaOps)
                    {
                        // An item without DataHoraInsert is treated as new and gets the current
                        // time, keeping whatever DataHoraUpdate it carried. An item that already
                        // has one keeps its insert time and gets DataHoraUpdate set to now. The
                        // caller's objects are changed in place.
                        if (!item.DataHoraInsert.HasValue)
                        {
                            item.DataHoraInsert = now;
                        }
                        else
                        {
                            item.DataHoraUpdate = now;
                        }
                    }

                    // VALUES has no column list, so these six values must follow the table's
                    // column order, and the last column always gets 1. @IdCampanha is read from
                    // each item, not from the idCampanha argument.
                    sqlCommand = $@" INSERT INTO 
                            [mooh].[dbo].[CampanhaOp] 
                        VALUES ( 
                             @IdCampanha
                            ,@CodigoOp
                            ,@Tempo
                            ,@DataHoraInsert
                            ,@DataHoraUpdate
                            ,1);";

                    // Dapper runs the INSERT once per element and returns the total rows affected,
                    // so three items give 3.
                    int result = await connection.ExecuteAsync(sqlCommand, campanhaOps, transaction);

                    transaction.Commit();

                    // Reports success when at least one row was inserted.
                    return result >= 1;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
