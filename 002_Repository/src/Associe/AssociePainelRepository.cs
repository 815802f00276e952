/*
 * Lists association requests for a panel, optionally filtered by status, and changes a request's
 * status. Before an accepted or aggregated status is stored, a request whose filiação id is 12 is
 * first synced to streaming. PostAsync loads the full request through AssocieRepository.GetAsync
 * to decide whether to call FiliadoStreamingRepository. It reports its outcome as a string rather
 * than throwing.
 */
using Dapper;
using Entities.Associe;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System;
using Repository.Streaming;

namespace Repository.Associe
{
    public class AssociePainelRepository
    {
        /// <summary>
        /// Returns every request joined to its status description, newest protocolo first; a null
        /// idAssocieStatus applies no filter.
        /// </summary>
        public async Task<IEnumerable<Pedido>> GetAsync(int? idAssocieStatus)
        {
            const string template = @"
                SELECT 
                    A.[protocolo],
                    A.[filiacao],
                    A.[razaoSocial],
                    A.[dataHoraSolicitacao],
                    A.[idAssocieStatus],
                    S.[associeStatus],
                    A.[dataHoraStatus]
                FROM 
                    [cysatix].[dbo].[Associe] A
                INNER JOIN
                    [cysatix].[dbo].[AssocieStatus] S ON A.[idAssocieStatus] = S.[idAssocieStatus]
                /**where**/
                ORDER BY
                    A.[protocolo] DESC;";

            var builder = new SqlBuilder();
            var sql = builder.AddTemplate(template);
            if (idAssocieStatus.HasValue)
            {
                builder.Where("A.[idAssocieStatus] = @IdStatus", new { IdStatus = idAssocieStatus.Value });
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                return await connection.QueryAsync<Pedido>(sql.RawSql, sql.Parameters);
            }
        }

        /// <summary>
        /// Returns "OK" on success or the exception message otherwise, so callers must compare the
        /// string. A protocolo with no matching row updates nothing and still returns "OK".
        /// </summary>
        public async Task<string> PostAsync(AlteraStatus alteraStatus)
        {
            try
            {
                // SE FOR ACEITO (status 2) OU AGREGADO (status 3), CONSULTA O PEDIDO PRA PEGAR O FILIAÇÃO
                if (alteraStatus.IdAssocieStatus == 2 || alteraStatus.IdAssocieStatus == 3)
                {
                    var associe = await new AssocieRepository().GetAsync(alteraStatus.Protocolo);
                    // Status 3 passes true and status 2 passes false to the streaming sync.
                    bool statusAgregado = alteraStatus.IdAssocieStatus == 3;
                    
                    if (associe != null && associe.Pedido?.IdFiliacao == 12) // ID 12 é Streaming VC conforme consulta no SQL
                    {
                        try
                        {
                            await new FiliadoStreamingRepository().ProcessarFiliadoStreamingAsync(alteraStatus, statusAgregado);
                        }
                        catch (Exception exStreaming)
                        {
                            Console.WriteLine("ERRO na sincronização do streaming: " + exStreaming.Message);
                            // Returning here skips the UPDATE below, so the stored status stays
                            // unchanged when the streaming sync fails.
                            return "Erro ao sincronizar com o streaming: " + exStreaming.Message; 
                        }
                    }
                }

                using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
                {
                    const string query = @"
                        UPDATE [cysatix].[dbo].[associe]
                        SET 
                            [idAssocieStatus] = @IdAssocieStatus,
                            [dataHoraStatus] = @DataHoraStatus,
                            [observacoes] = @Observacoes
                        WHERE 
                            [protocolo] = @Protocolo";
                          
                    // DataHoraStatus is the server's local clock at the moment of the change, not
                    // a value taken from the request.
                    var param = new
                    { 
                        IdAssocieStatus = alteraStatus.IdAssocieStatus,
                        DataHoraStatus = DateTime.Now,
                        Observacoes = alteraStatus.Observacoes,
                        Protocolo = alteraStatus.Protocolo
                    };

                    await connection.ExecuteAsync(query, param);
                    return "OK";
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
