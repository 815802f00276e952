/*
 * Reads affiliate ids from the SQL Server connection, resolves their names on the MySQL
 * connection, and lists the advertisers linked to one affiliate. GetAll returns ids with a Veiculo
 * flag. FetchFiliado takes such a list and queries one MySQL table per flag value, and
 * GetAnunciantes uses the same flag to choose which SQL Server links count. Each method opens and
 * disposes its own connection.
 */
#pragma warning disable CS8600, CS8602, CS8603, CS8625, CS8618, CS8629

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Entities.Anunciante;
using Entities.Filiado;

namespace Repository.Filiado;

public class FiliadoRepository
{
    public async Task<IEnumerable<Entities.Filiado.Filiado>> GetAll()
    {
        using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
        {
            // Agencies from AnuncianteConta always get Veiculo 0, while AnuncianteResponsavel
            // keeps its own flag. The same id can therefore appear twice, once with each flag
            // value.
            string filiadoListCmd = @"
                    SELECT DISTINCT 
	                    * 
                    FROM (
	                    SELECT DISTINCT
		                        [IdAgencia] AS IdFiliado
		                        ,0 AS Veiculo
	                    FROM [cysatix].[dbo].[AnuncianteConta]
	                    UNION
	                    SELECT DISTINCT
		                        [IdEmpresa] AS IdFiliado
		                        ,[Veiculo]
	                    FROM [cysatix].[dbo].[AnuncianteResponsavel]
                    ) AS Tbl";
            return await connection.QueryAsync<Entities.Filiado.Filiado>(filiadoListCmd);
        }
    }

    public async Task<IEnumerable<Entities.Filiado.Filiado>> FetchFiliado(IEnumerable<Entities.Filiado.Filiado> filiados)
    {
        using (IDbConnection connection = BaseRepository.ConnectionMySQL())
        {
            // DefaultIfEmpty("NULL") keeps each IN list from being empty: with no matching items
            // the clause becomes IN (NULL), which matches no row instead of being invalid SQL. For
            // ids 5 (flagged) and 7 and 9 (not flagged), this gives "5" and "7,9".
            string Veiculo = string.Join(",", filiados.Where(w => w.Veiculo).Select(s => s.IdFiliado.ToString()).DefaultIfEmpty("NULL"));
            string agencia = string.Join(",", filiados.Where(w => !w.Veiculo).Select(s => s.IdFiliado.ToString()).DefaultIfEmpty("NULL"));
            // Flagged ids are looked up in filiado_impresso and returned with Veiculo 1, the rest
            // in filiado_consumo with Veiculo 0. Ids missing from their table drop out of the
            // result.
            string filiadoListCmd = $" SELECT \r\n\t                        codFiliado AS IdFiliado\r\n\t                        ,nomeFiliado AS Nome\r\n                            ,1 AS Veiculo\r\n                        FROM\r\n\t                        filiado_impresso\r\n                        WHERE\r\n\t                        codFiliado IN ({Veiculo})\r\n                        UNION\r\n                        SELECT \r\n\t                        codFiliado AS IdFiliado\r\n\t                        ,nomeFiliado AS Nome\r\n                            ,0 AS Veiculo\r\n                        FROM\r\n\t                        filiado_consumo\r\n                        WHERE\r\n\t                        codFiliado IN ({agencia})";

            return await connection.QueryAsync<Entities.Filiado.Filiado>(filiadoListCmd);
        }
    }
    public async Task<IEnumerable<Entities.Anunciante.Anunciante>> GetAnunciantes(int idFiliado, bool veiculo)
    {
        using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
        {
            try
            {
                // This extra UNION branch adds advertisers linked through AnuncianteConta as
                // agency. It is cleared below when veiculo is true, so vehicle affiliates use only
                // AnuncianteResponsavel.
                string adAgencyCmd = $@"
                            UNION
	                        SELECT DISTINCT
		                            [IdAnunciante]
	                        FROM 
		                        [cysatix].[dbo].[AnuncianteConta]
	                        WHERE 
		                        IdAgencia = {idFiliado}";

                int IsVehicle = 0;

                if (veiculo)
                {
                    IsVehicle = 1;
                    adAgencyCmd = string.Empty;
                }

                string listAnuncianteCmd = $@"
                    SELECT DISTINCT 
	                     Tbl.IdAnunciante
	                    ,Anunciante 
                    FROM (
	                        SELECT DISTINCT
		                            [IdAnunciante]
	                        FROM 
		                        [cysatix].[dbo].[AnuncianteResponsavel]
	                        WHERE
		                        [IdEmpresa] = {idFiliado}
		                        AND [Veiculo] = {IsVehicle}
	                        {adAgencyCmd}        
                    ) AS Tbl
                    INNER JOIN Anunciante A ON A.IdAnunciante = Tbl.IdAnunciante";

                // The inner join keeps only advertiser ids that have a row in Anunciante, which
                // supplies the name column.
                return await connection.QueryAsync<Entities.Anunciante.Anunciante>(listAnuncianteCmd);
            }
            catch (System.Exception ex)
            {
                // Any exception ends as a null result rather than an empty list, so callers must
                // check for null.
                return null;
            }
        }
    }
}
