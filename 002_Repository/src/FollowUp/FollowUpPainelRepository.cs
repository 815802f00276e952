/*
 * Reads and updates campaign follow-up data with Dapper over three connections: the
 * responsible-advertiser table, the OOH campaign database and a MySQL user table. The lookup
 * methods return advertiser ids and contact e-mails that decide who sees a campaign or is told
 * about it. Campanhas lists the campaigns a user may see, and FollowUp returns one campaign's
 * history. Approval and rejection each close the current follow-up entry and then add a new one,
 * and FollowUpRespondido reports whether an entry is already closed. Every method opens and
 * disposes its own connection, so calls share no state.
 */
using System;
using Entities._Shared;
using Entities.Ooh;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Entities._Enum;

namespace Repository.FollowUp
{
    /// <summary>
    /// Follow-up data for outdoor (OOH) campaigns. The advertiser responsible table is reached
    /// through the "QUAVOMEX" connection, campaigns through "OOH", and user logins through MySQL.
    /// </summary>
    public class FollowUpPainelRepository
    {
        /// <summary>
        /// Returns the trimmed e-mails registered as responsible for one advertiser within one
        /// company. A true veiculo keeps only rows with Veiculo = 1, and false keeps only Veiculo =
        /// 0. An empty sequence means nobody is registered.
        /// </summary>
        public async Task<IEnumerable<string>> GetEmailResponsavelAnunciante(int idAnunciante, int idEmpresa, bool veiculo)
        {
            string strVeiculo = veiculo ? "AND Veiculo = 1" : "AND Veiculo = 0";
            string strSQL = string.Format(
                @"SELECT  
                                    TRIM([Email]) AS Email
                             FROM [cysatix].[dbo].[AnuncianteResponsavel]
                             WHERE [IdAnunciante] = {0}
                                   AND [IdEmpresa] = {1}
                                   {2};"
                , idAnunciante
                , idEmpresa, strVeiculo);

            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                return await connection.QueryAsync<string>(strSQL);
            }
        }

        /// <summary>
        /// Lists the advertisers the user is responsible for in their own company. The Veiculo
        /// value to match is 1 for users with the vehicle profile and 0 for any other profile.
        /// </summary>
        public async Task<IEnumerable<int>> GetIdAnunciantes(User user)
        {
            string strVeiculo = "0";
            // A null user yields null rather than an empty sequence, so callers must handle both.
            if (user == null) return null;
            if (user?.IdProfile == (int)ProfileEnum.Veiculo) strVeiculo = "1";

            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                return await connection.QueryAsync<int>(
                    $@" SELECT 
	                    [IdAnunciante]
                    FROM 
	                    [cysatix].[dbo].[AnuncianteResponsavel]
                    WHERE 
	                    [IdEmpresa] = {user.IdCompany}
	                    AND [IdUsuario] = {user.IdUsername}
	                    AND [Veiculo] = {strVeiculo};");
            }
        }

        /// <summary>
        /// Returns the campaign's Solicitante, or null when no campaign has that id.
        /// </summary>
        public async Task<string> GetEmailResponsavelCampanhaOOH(int idCampanha)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string sql = string.Format(
                    @"SELECT 
	                    Solicitante
                    FROM 
	                    [mooh].[dbo].[Campanha]
                    WHERE 
	                    IdCampanha = {0}", idCampanha);
                return (await connection.QueryAsync<string>(sql)).FirstOrDefault();
            }
        }

        /// <summary>
        /// The argument is matched against the company's codFiliado, not against a vehicle id
        /// column. When that company has several vehicles, the query has no ORDER BY, so which
        /// e-mail is returned depends on the database's row order. The result is null when nothing
        /// matches.
        /// </summary>
        public async Task<string> GetEmailResponsavelVeiculoOOH(int idVeiculo)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string sql = string.Format(
                    @"SELECT 
	                    V.Email
                    FROM 
	                    [mooh].[dbo].[Veiculo] V
                    INNER JOIN
                        [mooh].[dbo].[Company] E ON E.[idCompany] = V.[IdCompany]
                    WHERE 
	                    E.[codFiliado] = {0}", idVeiculo);
                return (await connection.QueryAsync<string>(sql)).FirstOrDefault();
            }
        }

        /// <summary>
        /// True when any vehicle of the user's company lists the user's e-mail in its e-mail column
        /// (addresses split by "," or ";"). A user with no e-mail is never a vehicle responsible.
        /// </summary>
        public async Task<bool> CheckUsuarioOOHVeiculoResponsavel(User user)
        {
            if (string.IsNullOrWhiteSpace(user.Email)) return false;
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string sql = string.Format(
                    @"SELECT 
	                    V.Email
                    FROM 
	                    [mooh].[dbo].[Veiculo] V
                    INNER JOIN
                        [mooh].[dbo].[Company] E ON E.[idCompany] = V.[IdCompany]
                    WHERE 
	                    E.[codFiliado] = {0}", user.IdCompany);
                // A null column counts as empty, and each entry is trimmed and compared without
                // regard to case, so a column holding "A ; b" matches a user e-mail of "B".
                return (await connection.QueryAsync<string>(sql)).Any(emails => (emails ?? "").Split(',', ';').Any(email => email.Trim().Equals(user.Email.Trim(), StringComparison.OrdinalIgnoreCase)));
            }
        }

        /// <summary>
        /// Builds the campaign list from three SQL fragments: the status id list, a company filter
        /// and an advertiser filter.
        /// </summary>
        public async Task<IEnumerable<Entities.Ooh.FollowUp>> Campanhas(User user, List<int> anunciantes, bool bypassAnunciante)
        {
            string strStatusCampanha = "3,4,6,7,8,9,10,11";
            string strWhere = "";
            string strWhereAnunciante = "";

            if (user == null) return null;

            // Users whose IdCompany equals the CompanyEnum value tested here, and users with the
            // auditor profile, skip both filters. They see the default status set across all
            // companies and advertisers.
            if (user?.IdCompany != (int)CompanyEnum.DaldeTor && user?.IdProfile != (int)ProfileEnum.Auditor)
            {
                // A true bypassAnunciante drops only the advertiser filter; the company and status
                // filters still apply.
                if (bypassAnunciante == false)
                {
                    // A non-empty list becomes an IN list, so [5, 8] gives "IN (5,8)". An empty
                    // list becomes IN (0), which keeps the clause valid and keeps the filter in
                    // place instead of dropping it.
                    if (anunciantes.Count() > 0)
                    {
                        strWhereAnunciante = "AND C.[IdAnunciante] IN (" + (string.Join(",", anunciantes.ToArray())) + ")";
                    }
                    else
                    {
                        strWhereAnunciante = "AND C.[IdAnunciante] IN (0)";
                    }
                }

                // Vehicle-profile users are matched through the vehicle's company code and get
                // status set 4,7,8,11. Other users are matched through the campaign's
                // CodigoFiliado and get 4,9,10,11.
                if (user?.IdProfile == (int)ProfileEnum.Veiculo)
                {
                    strWhere = string.Format("AND E.[CodFiliado] = {0}", user.IdCompany);
                    strStatusCampanha = "4,7,8,11";
                }
                else
                {
                    strWhere = string.Format("AND C.[CodigoFiliado] = {0}", user?.IdCompany);
                    strStatusCampanha = "4,9,10,11";
                }
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                // DISTINCT is needed because the join to CampanhaFollowUp yields one row per
                // follow-up entry. The same inner join means a campaign with no follow-up entry is
                // never listed.
                return await connection.QueryAsync<Entities.Ooh.FollowUp>(
                    @" SELECT DISTINCT
                           C.[IdCampanha]
                          ,C.[IdVeiculo]
	                      ,V.[Descricao] AS Veiculo
                          ,C.[IdVeiculoPI]
	                      ,VPI.[Nome] AS VeiculoPI
                          ,C.[NumeroPI]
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
                      FROM [mooh].[dbo].[Campanha] C
                            INNER JOIN [mooh].[dbo].[CampanhaFollowUp] CF ON C.IdCampanha = CF.IdCampanha
                            INNER JOIN [mooh].[dbo].[Veiculo] V ON V.IdVeiculo = C.IdVeiculo
                            INNER JOIN [mooh].[dbo].[Company] E ON E.[idCompany] = V.[IdCompany]
                            INNER JOIN [mooh].[dbo].[StatusCampanha] SC ON SC.IdStatusCampanha = C.IdStatusCampanha
                            INNER JOIN [mooh].[dbo].[VeiculoPI] VPI ON VPI.IdVeiculoPI = C.IdVeiculoPI
                      WHERE C.IdStatusCampanha IN (" + strStatusCampanha + $@")
                            {strWhere}
                            {strWhereAnunciante};"
                    );
            }
        }

        /// <summary>
        /// Finds a campaign's auditor in two steps: first the user id on its newest auditor
        /// follow-up entry (the highest IdCampanhaFollowUp), then that user's login from the MySQL
        /// users table.
        /// </summary>
        public async Task<string> GetEmailAuditor(int idCampanha)
        {
            try
            {
                int idUsuario;
                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    // When there is no auditor entry, FirstOrDefault gives 0, so the second query
                    // runs with Id = 0.
                    idUsuario = (await connection.QueryAsync<int>(
                        $@" SELECT TOP(1)
                            idUsuario
                        FROM 
                            [mooh].[dbo].[CampanhaFollowUp] 
                        WHERE 
                            [IdCampanha] = {idCampanha}
                            AND Auditor = 1
						ORDER BY
							IdCampanhaFollowUp DESC;")).FirstOrDefault();
                }

                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    string email = (await connection.QueryAsync<string>(
                        $@" SELECT 
                            login
                        FROM 
                            users 
                        WHERE 
                            Id = {idUsuario};")).FirstOrDefault();
                    if (email == null) { return null; }
                    return email;
                }
            }
            catch (Exception)
            {
                // A failure in either query is reported as null, the same result as finding no
                // auditor.
                return null;
            }
        }

        /// <summary>
        /// Returns the description for a status id, or null when the id is unknown.
        /// </summary>
        public async Task<string> GetStatusCampanha(int idStatusCampanha)
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    return (await connection.QueryAsync<string>(
                        $@" SELECT
                            [Descricao]
                        FROM
                            [mooh].[dbo].[StatusCampanha] 
                        WHERE 
                            [IdStatusCampanha] = {idStatusCampanha};")).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                // An error comes back as this fixed text instead of an exception, so by type alone
                // a caller cannot tell it apart from a real description.
                return "Erro ao buscar o status!";
            }
        }

        /// <summary>
        /// Sets a campaign's status and stamps the editor name and the local server time. It
        /// returns true only when exactly one row changed, so an unknown campaign id or any
        /// exception gives false.
        /// </summary>
        public async Task<bool> UpdateStatusCampanha(int idCampanha, int idStatusCampanha)
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    return (await connection.ExecuteAsync(
                        $@" UPDATE 
                            [mooh].[dbo].[Campanha] 
                        SET 
                            [IdStatusCampanha] = {idStatusCampanha}
                           ,[AtualizadoPor] = 'API - FollowUp'
                           ,[UltimaAtualizacao] = '{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}'
                        WHERE 
                            [IdCampanha] = {idCampanha};")) == 1;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Rejects a follow-up entry: it marks the current entry Aprovado = 0, then adds a new
        /// entry for campaign idCampanha built from followUp.
        /// </summary>
        public async Task<bool> FollowUpRejeitar(int idCampanha, Entities.Ooh.FollowUp followUp)
        {
            try
            {
                // Nullable flags become the literals 1 or 0, with null and false both written as
                // 0. Here that includes Aprovado, which FollowUpAprovar writes as NULL instead.
                string strAuditor = followUp.Auditor == true ? "1" : "0";
                string strPossuiAprovacao = followUp.PossuiAprovacao == true ? "1" : "0";
                string strAprovado = followUp.Aprovado == true ? "1" : "0";

                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    int result = await connection.ExecuteAsync(
                        $@" UPDATE 
                            [mooh].[dbo].[CampanhaFollowUp] 
                        SET 
                            [Aprovado] = 0
                        WHERE 
                            [IdCampanhaFollowUp] = {followUp.IdCampanhaFollowUp};");
                    // The insert runs only when the update changed exactly one row, so an unknown
                    // IdCampanhaFollowUp returns false without inserting. The two statements share
                    // no transaction, so a failed insert leaves the entry already marked as
                    // rejected.
                    if (result == 1)
                    {
                        // This INSERT names [dbo] without a database, so it resolves against the
                        // connection's default database. The free-text fields go in as Dapper
                        // parameters. A null Usuario throws on Trim, and the catch turns that into
                        // false.
                        result = await connection.ExecuteAsync(
                            $@" INSERT INTO [dbo].[CampanhaFollowUp]
                                       ([IdStatusCampanha]
                                       ,[IdCampanha]
                                       ,[IdUsuario]
                                       ,[Usuario]
                                       ,[Auditor]
                                       ,[DataHora]
                                       ,[Observacao]
                                       ,[EnviadoPara]
                                       ,[PossuiAprovacao]
                                       ,[Aprovado])
                                 VALUES
                                       ({followUp.IdStatusCampanha}
                                       ,{idCampanha}
                                       ,{followUp.IdUsuario}
                                       ,@usuario
                                       ,{strAuditor}
                                       ,'{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}'
                                       ,@observacao
                                       ,@enviadoPara
                                       ,{strPossuiAprovacao}
                                       ,{strAprovado});",
                            new { usuario = followUp.Usuario.Trim(), observacao = followUp.Observacao?.Trim(), enviadoPara = followUp.EnviadoPara?.Trim() });
                    }
                    return result == 1;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the entry already has Aprovado set to 0 or 1. A NULL Aprovado fails the IN
        /// test, so such an entry reads as not yet answered.
        /// </summary>
        public async Task<bool> FollowUpRespondido(Entities.Ooh.FollowUp followUp)
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    int result = (await connection.QueryAsync<int>($@"SELECT 
                            [IdCampanhaFollowUp]
                       FROM 
                            [mooh].[dbo].[CampanhaFollowUp]
                       WHERE 
                            [IdCampanhaFollowUp] = {followUp.IdCampanhaFollowUp}
                            AND Aprovado IN (0,1);")).Count();

                    if (result > 0)
                    {
                        return true;
                    }

                    return false;
                }
            }
            catch (Exception)
            {
                // An error is reported as answered, so a failed lookup makes the entry look
                // already handled.
                return true;
            }
        }

        /// <summary>
        /// Approves a follow-up entry with the same update-then-insert sequence as
        /// FollowUpRejeitar, but it sets Aprovado = 1 and takes the campaign id from
        /// followUp.IdCampanha.
        /// </summary>
        public async Task<bool> FollowUpAprovar(Entities.Ooh.FollowUp followUp)
        {
            try
            {
                string strAuditor = followUp.Auditor == true ? "1" : "0";
                string strPossuiAprovacao = followUp.PossuiAprovacao == true ? "1" : "0";
                // Unlike the rejection path, an Aprovado that is not true is stored as SQL NULL,
                // so the new entry counts as unanswered in FollowUpRespondido.
                string strAprovado = followUp.Aprovado == true ? "1" : "NULL";

                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    int result = await connection.ExecuteAsync(
                        $@" UPDATE 
                            [mooh].[dbo].[CampanhaFollowUp] 
                        SET 
                            [Aprovado] = 1
                        WHERE 
                            [IdCampanhaFollowUp] = {followUp.IdCampanhaFollowUp};");
                    if (result == 1)
                    {
                        result = await connection.ExecuteAsync(
                            $@" INSERT INTO [dbo].[CampanhaFollowUp]
                                       ([IdStatusCampanha]
                                       ,[IdCampanha]
                                       ,[IdUsuario]
                                       ,[Usuario]
                                       ,[Auditor]
                                       ,[DataHora]
                                       ,[Observacao]
                                       ,[EnviadoPara]
                                       ,[PossuiAprovacao]
                                       ,[Aprovado])
                                 VALUES
                                       ({followUp.IdStatusCampanha}
                                       ,{followUp.IdCampanha}
                                       ,{followUp.IdUsuario}
                                       ,@usuario
                                       ,{strAuditor}
                                       ,'{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}'
                                       ,@observacao
                                       ,@enviadoPara
                                       ,{strPossuiAprovacao}
                                       ,{strAprovado});",
                            new { usuario = followUp.Usuario.Trim(), observacao = followUp.Observacao?.Trim(), enviadoPara = followUp.EnviadoPara?.Trim() });
                    }
                    return result == 1;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a campaign's follow-up history, newest first by DataHora, with each row carrying
        /// its status description. The inner join drops any entry whose status id has no
        /// StatusCampanha row.
        /// </summary>
        public async Task<IEnumerable<Entities.Ooh.FollowUp>> FollowUp(int idCampanha)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                return await connection.QueryAsync<Entities.Ooh.FollowUp>(
                    $@" SELECT SC.[Descricao] AS StatusCampanha
                          ,CF.[IdCampanhaFollowUp]
                          ,CF.[IdStatusCampanha]
                          ,CF.[IdUsuario]
                          ,CF.[Usuario]
                          ,CF.[Auditor]
                          ,CF.[DataHora]
                          ,CF.[Observacao]
                          ,CF.[EnviadoPara]
                          ,CF.[PossuiAprovacao]
                          ,CF.[Aprovado]
                      FROM 
                            [mooh].[dbo].[CampanhaFollowUp] CF
                      INNER JOIN 
                            [mooh].[dbo].[StatusCampanha] SC ON SC.IdStatusCampanha = CF.IdStatusCampanha
                      WHERE CF.[IdCampanha] = {idCampanha}
                      ORDER BY CF.[DataHora] DESC;");
            }
        }
    }
}
