/*
 * Reads and writes a complete association request in the cysatix database: the main row, its
 * responsible contacts and its vehicles, all keyed by protocolo. GetAsync pulls the three parts
 * with one multi-statement query and assembles them into an Associe. It returns null when the
 * protocolo has no main row. PostAsync inserts the three parts inside a single transaction, so a
 * failure in any insert leaves none of them stored. The panel repository calls GetAsync to inspect
 * a request's filiação before changing its status.
 */
using Dapper;
using Entities.Associe;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Repository.Associe
{
    public class AssocieRepository
    {
        public async Task<Entities.Associe.Associe> GetAsync(long protocolo)
        {
            // The three SELECTs must stay in this order because the grid below reads result sets
            // one after another: request with status, then responsáveis, then veículos. Each child
            // list is sorted by its identity column.
            const string query = @"
                SELECT * FROM [cysatix].[dbo].[Associe] A
                INNER JOIN [cysatix].[dbo].[AssocieStatus] S ON A.[idAssocieStatus] = S.[idAssocieStatus]
                WHERE A.[protocolo] = @Protocolo;

                SELECT * FROM [cysatix].[dbo].[associeResponsavel]
                WHERE [protocolo] = @Protocolo
                ORDER BY [idAssocieResponsavel];

                SELECT *
                FROM [cysatix].[dbo].[associeVeiculo]
                WHERE [protocolo] = @Protocolo
                ORDER BY [idAssocieVeiculo];";

            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                using (var grid = await connection.QueryMultipleAsync(query, new { Protocolo = protocolo }))
                {
                    // FirstOrDefault takes the single row for the protocolo, or null when none
                    // exists.
                    var associe = new Entities.Associe.Associe
                    {
                        Pedido = (await grid.ReadAsync<Entities.Associe.Pedido>()).FirstOrDefault()
                    };

                    // valida se veio o resultado 
                    if (associe.Pedido == null)
                    {
                        // Returning before reading the remaining result sets is allowed; disposing
                        // the grid discards them.
                        return null;
                    }

                    // Each ReadAsync consumes the next result set, so swapping these two lines
                    // would hand vehicle rows to Responsavel.
                    associe.Responsaveis = (await grid.ReadAsync<Entities.Associe.Responsavel>()).ToList();
                    associe.Veiculos = (await grid.ReadAsync<Entities.Associe.Veiculo>()).ToList();

                    return associe;
                }
            }
        }

        /// <summary>
        /// Returns "OK" after commit or the exception message after rollback. The caller supplies
        /// Protocolo, which is not generated here. Every child row is written with the request's
        /// protocolo rather than any value on the child objects.
        /// </summary>
        public async Task<string> PostAsync(Entities.Associe.Associe associe)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                // The connection is opened explicitly because BeginTransaction needs an open
                // connection, unlike Dapper's calls, which open a closed connection themselves.
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        var pedido = associe.Pedido;

                        // Estados is kept only when the first vehicle's Contribuicao is exactly
                        // "Regional e Web Sites"; with any other value, or with no vehicles, the
                        // column is stored as null. Example: a first vehicle with "Regional e Web
                        // Sites" and pedido.Estados "SP,RJ" stores "SP,RJ".
                        string estados = associe.Veiculos.FirstOrDefault()?.Contribuicao == "Regional e Web Sites" ? pedido.Estados : null;

                        // DataHoraStatus is set to the solicitation time, so a new request's
                        // status timestamp equals its submission time.
                        await connection.ExecuteAsync(@"
                INSERT INTO [cysatix].[dbo].[associe] (
                    [protocolo], [idAssocieStatus], [dataHoraStatus], [dataHoraSolicitacao], [idFiliacao], [filiacao], 
                    [razaoSocial], [cnpj], [inscricaoEstadual], [inscricaoMunicipal], [websiteEmpresa], [cep], [endereco], 
                    [nro], [complemento], [bairro], [cidade], [estado], [associado], [estados]
                ) VALUES (
                    @Protocolo, @IdAssocieStatus, @DataHoraStatus, @DataHoraSolicitacao, @IdFiliacao, @Filiacao, 
                    @RazaoSocial, @Cnpj, @InscricaoEstadual, @InscricaoMunicipal, @WebsiteEmpresa, @Cep, @Endereco, 
                    @Nro, @Complemento, @Bairro, @Cidade, @Estado, @Associado, @Estados
                );",
                       new
                       {
                           Protocolo = pedido.Protocolo,
                           IdAssocieStatus = 1, // Recebido
                           DataHoraStatus = pedido.DataHoraSolicitacao,
                           DataHoraSolicitacao = pedido.DataHoraSolicitacao,
                           IdFiliacao = pedido.IdFiliacao,
                           Filiacao = pedido.Filiacao,
                           RazaoSocial = pedido.RazaoSocial,
                           Cnpj = pedido.Cnpj,
                           InscricaoEstadual = pedido.InscricaoEstadual,
                           InscricaoMunicipal = pedido.InscricaoMunicipal,
                           WebsiteEmpresa = pedido.WebsiteEmpresa,
                           Cep = pedido.Cep,
                           Endereco = pedido.Endereco,
                           Nro = pedido.Nro,
                           Complemento = pedido.Complemento,
                           Bairro = pedido.Bairro,
                           Cidade = pedido.Cidade,
                           Estado = pedido.Estado,
                           Associado = pedido.Associado,
                           Estados = estados
                       }, transaction);

                        // One INSERT per responsável, each passing the transaction so it is rolled
                        // back with the rest on failure.
                        foreach (var responsavel in associe.Responsaveis)
                        {
                            await connection.ExecuteAsync(@"
                INSERT INTO [cysatix].[dbo].[associeResponsavel] (
                    [protocolo], [titulo], [nome], [cargo], [email], [telefone]
                ) VALUES (
                    @Protocolo, @Titulo, @Nome, @Cargo, @Email, @Telefone
                );",
                           new
                           {
                               Protocolo = pedido.Protocolo,
                               Titulo = responsavel.Titulo,
                               Nome = responsavel.Nome,
                               Cargo = responsavel.Cargo,
                               Email = responsavel.Email,
                               Telefone = responsavel.Telefone
                           }, transaction);
                        }

                        // Vehicles are inserted after the responsáveis; an empty list inserts none
                        // and still commits the main row.
                        foreach (var veiculo in associe.Veiculos)
                        {
                            await connection.ExecuteAsync(@"
                INSERT INTO [cysatix].[dbo].[associeVeiculo] (
                    [protocolo], [titulo], [dataLancamento], [dataEncerramento], [possuiEdicaoDigital], [segmento], 
                    [subsegmento], [tipoCirculacao], [mediaVeiculo], [periodicidade], [suplementoDaPublicacao], 
                    [url], [analytics], [local], [cidade], [contribuicao], [exibicaoDigital], [exibicaoEstatico], 
                    [modalidadeFixo], [modalidadeMovel]
                ) VALUES (
                    @Protocolo, @Titulo, @DataLancamento, @DataEncerramento, @PossuiEdicaoDigital, @Segmento, 
                    @SubSegmento, @TipoCirculacao, @MediaVeiculo, @Periodicidade, @SuplementoDaPublicacao, 
                    @Url, @Analytics, @Local, @Cidade, @Contribuicao, @ExibicaoDigital, @ExibicaoEstatico, 
                    @ModalidadeFixo, @ModalidadeMovel
                );",
                           new
                           {
                               Protocolo = pedido.Protocolo,
                               Titulo = veiculo.Titulo,
                               DataLancamento = veiculo.DataLancamento,
                               DataEncerramento = veiculo.DataEncerramento,
                               PossuiEdicaoDigital = veiculo.PossuiEdicaoDigital,
                               Segmento = veiculo.Segmento,
                               SubSegmento = veiculo.SubSegmento,
                               TipoCirculacao = veiculo.TipoCirculacao,
                               MediaVeiculo = veiculo.MediaVeiculo,
                               Periodicidade = veiculo.Periodicidade,
                               SuplementoDaPublicacao = veiculo.SuplementoDaPublicacao,
                               Url = veiculo.Url,
                               Analytics = veiculo.Analytics,
                               Local = veiculo.Local,
                               Cidade = veiculo.Cidade,
                               Contribuicao = veiculo.Contribuicao,
                               ExibicaoDigital = veiculo.ExibicaoDigital,
                               ExibicaoEstatico = veiculo.ExibicaoEstatico,
                               ModalidadeFixo = veiculo.ModalidadeFixo,
                               ModalidadeMovel = veiculo.ModalidadeMovel
                           }, transaction);
                        }

                        // Commit runs only after the main row and all child rows were inserted.
                        transaction.Commit();
                        return "OK";
                    }
                    catch (System.Exception ex)
                    {
                        // Undoes every insert made so far, whichever statement threw.
                        transaction.Rollback();
                        return ex.Message;
                    }
                }
            }
        }
    }
}
