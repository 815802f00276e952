/*
 * Copies a membership order's company and channel data into two databases.
 * ProcessarFiliadoStreamingAsync loads the Associe by protocol, then upserts a filiado_streaming
 * row in MySQL, keyed by CNPJ, to get an IdFiliado. Under that id it upserts dbo.Empresa and one
 * dbo.Canal per Veiculo on the STREAMING connection. Each database is written in its own
 * transaction, and MySQL commits before the second connection opens, so a later failure leaves the
 * MySQL row committed. The ativo flag is written to every row touched.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Entities.Associe;
using Repository.Associe;

namespace Repository.Streaming
{
    public class FiliadoStreamingRepository
    {
        private readonly AssocieRepository _associeRepository;

        public FiliadoStreamingRepository()
        {
            _associeRepository = new AssocieRepository();
        }

        public async Task<int> ProcessarFiliadoStreamingAsync(AlteraStatus alteraStatus, bool ativo)
        {
            // Throws when no Associe or no Pedido is found for the protocol, before any database
            // write.
            var associe = await _associeRepository.GetAsync(alteraStatus.Protocolo);

            if (associe?.Pedido == null)
                throw new Exception($"Nenhum pedido encontrado com o protocolo {alteraStatus.Protocolo}.");

            int idFiliado = await UpsertFiliadoMySQLAsync(associe.Pedido, ativo);

            // A zero or negative id stops the process before anything is written to the STREAMING
            // database.
            if (idFiliado <= 0)
                throw new Exception("Não foi possível obter um IdFiliado válido do banco MySQL.");

            await UpsertDadosStreamingSQLServerAsync(idFiliado, associe, ativo);

            return idFiliado;
        }

        /// <summary>
        /// Inserts or updates the filiado_streaming row matched by CNPJ. An existing row gets only
        /// its name and Ativo refreshed and keeps its id.
        /// </summary>
        private async Task<int> UpsertFiliadoMySQLAsync(Pedido pedido, bool ativo)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // BeginTransaction needs an open connection, so the connection is opened
                // explicitly here.
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    var selectQuery = "SELECT IdFiliado FROM filiado_streaming WHERE CNPJ = @Cnpj";
                    // When no row matches, the nullable scalar comes back null, which picks the
                    // insert branch.
                    int? idFiliado = await connection.ExecuteScalarAsync<int?>(selectQuery, new { pedido.Cnpj }, transaction);

                    if (idFiliado != null)
                    {
                        var updateQuery = "UPDATE filiado_streaming SET Filiado = @RazaoSocial, Ativo = @Ativo WHERE IdFiliado = @IdFiliado";
                        await connection.ExecuteAsync(updateQuery, new { IdFiliado = idFiliado.Value, pedido.RazaoSocial, Ativo = ativo }, transaction);

                        transaction.Commit();
                        return idFiliado.Value;
                    }
                    else
                    {
                        var insertQuery = @"
                            INSERT INTO filiado_streaming (Filiado, CNPJ, Ativo) VALUES (@RazaoSocial, @Cnpj, @Ativo);
                            SELECT LAST_INSERT_ID();";

                        // The INSERT yields no result set, so the scalar is LAST_INSERT_ID from
                        // the same batch and connection, which is the new row's id.
                        int novoIdFiliado = await connection.ExecuteScalarAsync<int>(insertQuery, new { pedido.RazaoSocial, pedido.Cnpj, Ativo = ativo }, transaction);
                        transaction.Commit(); 
                        return novoIdFiliado;
                    }
                }
            }
        }

        /// <summary>
        /// Upserts the Empresa row and then every Canal for the id. All of these writes share one
        /// transaction, so an exception before Commit disposes it uncommitted and none of them
        /// persist.
        /// </summary>
        private async Task UpsertDadosStreamingSQLServerAsync(int idFiliado, Entities.Associe.Associe associe, bool ativo)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("STREAMING"))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    var selectEmpresaQuery = "SELECT 1 FROM dbo.Empresa WHERE IdFiliado = @IdFiliado";
                    int? empresaExists = await connection.ExecuteScalarAsync<int?>(selectEmpresaQuery, new { IdFiliado = idFiliado }, transaction);

                    // The same parameter object serves both branches, so an update also rewrites
                    // IdPerfil and CNPJ.
                    var empresaParams = MapearParametrosEmpresa(idFiliado, associe.Pedido, ativo);
                    if (empresaExists != null)
                    {
                        var updateEmpresaQuery = @"
            UPDATE dbo.Empresa SET
                IdPerfil = @IdPerfil, RazaoSocial = @RazaoSocial, CNPJ = @CNPJ, InscricaoEstadual = @InscricaoEstadual, 
                InscricaoMunicipal = @InscricaoMunicipal, CEP = @CEP, Endereco = @Endereco, Nro = @Nro, Complemento = @Complemento, 
                Bairro = @Bairro, Cidade = @Cidade, UF = @UF, Website = @Website, Ativo = @Ativo
            WHERE IdFiliado = @IdFiliado;";
                        await connection.ExecuteAsync(updateEmpresaQuery, empresaParams, transaction);
                    }
                    else
                    {
                        var insertEmpresaQuery = @"
            INSERT INTO dbo.Empresa (IdPerfil, IdFiliado, RazaoSocial, CNPJ, InscricaoEstadual, InscricaoMunicipal, CEP, Endereco, Nro, Complemento, Bairro, Cidade, UF, Website, Ativo)
            VALUES (@IdPerfil, @IdFiliado, @RazaoSocial, @CNPJ, @InscricaoEstadual, @InscricaoMunicipal, @CEP, @Endereco, @Nro, @Complemento, @Bairro, @Cidade, @UF, @Website, @Ativo);";
                        await connection.ExecuteAsync(insertEmpresaQuery, empresaParams, transaction);
                    }

                    // Canals are matched by IdFiliado and URL, and a null Url is treated as the
                    // empty string both here and in the stored value. A second Veiculo with no Url
                    // in the same call therefore finds and updates the row the first one inserted.
                    // Canal rows with no matching Veiculo are left untouched, and a null Veiculos
                    // list throws.
                    foreach (var veiculo in associe.Veiculos)
                    {
                        var selectCanalQuery = "SELECT IdCanal FROM dbo.Canal WHERE IdFiliado = @IdFiliado AND UrlCanal = @UrlCanal";
                        int? canalExists = await connection.ExecuteScalarAsync<int?>(selectCanalQuery, new { IdFiliado = idFiliado, UrlCanal = veiculo.Url ?? string.Empty }, transaction);

                        var canalParams = MapearParametrosCanal(idFiliado, veiculo, ativo);
                        if (canalExists != null)
                        {
                            // Copies the anonymous object's properties into a bag so that IdCanal
                            // can be added for the UPDATE's WHERE clause.
                            var paramsWithId = new DynamicParameters(canalParams);
                            paramsWithId.Add("IdCanal", canalExists.Value);

                            var updateCanalQuery = @"
            UPDATE dbo.Canal SET
                IdCanalYouTube = @IdCanalYouTube, UrlCanal = @UrlCanal, NomeCanal = @NomeCanal, DescricaoCanal = @DescricaoCanal, 
                DataLancamento = @DataLancamento, VisualizacoesMes = @VisualizacoesMes, Ativo = @Ativo
            WHERE IdCanal = @IdCanal;";
                            await connection.ExecuteAsync(updateCanalQuery, paramsWithId, transaction);
                        }
                        else
                        {
                            var insertCanalQuery = @"
            INSERT INTO dbo.Canal (IdFiliado, IdCanalYouTube, UrlCanal, NomeCanal, DescricaoCanal, DataLancamento, VisualizacoesMes, Ativo)
            VALUES (@IdFiliado, @IdCanalYouTube, @UrlCanal, @NomeCanal, @DescricaoCanal, @DataLancamento, @VisualizacoesMes, @Ativo);";
                            await connection.ExecuteAsync(insertCanalQuery, canalParams, transaction);
                        }
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Null registration numbers become empty strings; all other fields pass through unchanged,
        /// with Estado written to UF and WebsiteEmpresa to Website.
        /// </summary>
        private object MapearParametrosEmpresa(int idFiliado, Pedido p, bool ativo)
        {
            return new
            {
                IdFiliado = idFiliado, IdPerfil = 4, RazaoSocial = p.RazaoSocial, CNPJ = p.Cnpj,
                InscricaoEstadual = p.InscricaoEstadual ?? string.Empty, InscricaoMunicipal = p.InscricaoMunicipal ?? string.Empty,
                CEP = p.Cep, Endereco = p.Endereco, Nro = p.Nro, Complemento = p.Complemento, Bairro = p.Bairro,
                Cidade = p.Cidade, UF = p.Estado, Website = p.WebsiteEmpresa, Ativo = ativo
            };
        }

        private object MapearParametrosCanal(int idFiliado, Veiculo veiculo, bool ativo)
        {
            // Builds a 20-digit timestamp as the fallback channel id, with the prefix "semcanal";
            // it is replaced whenever the Url has a usable last segment.
            string aleatorio = DateTime.Now.ToString("yyyyMMddHHmmssffffff");
            var aleatorioColonado = "semcanal" + aleatorio;

            if (!string.IsNullOrEmpty(veiculo.Url))
            {
                // Takes the text after the last '/': "a/b/abc" gives "abc", while "a/b/abc/" gives
                // an empty segment and keeps the fallback. A fallback is regenerated on every
                // call, so updating a canal with no usable Url overwrites its stored id.
                string aleatorioHash = veiculo.Url.Split('/').LastOrDefault()?.Trim('/');
                if (!string.IsNullOrEmpty(aleatorioHash))
                {
                    aleatorioColonado = aleatorioHash;
                }
            }
            DateTime? dataLancamento = null;
            // Accepts only day, month and four-digit year with no separators; empty or unparseable
            // input leaves null, and the current time is stored instead.
            if (!string.IsNullOrEmpty(veiculo.DataLancamento) && DateTime.TryParseExact(veiculo.DataLancamento, "ddMMyyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var dtLancamento))
            {
                dataLancamento = dtLancamento;
            }

            return new
            {
                IdFiliado = idFiliado, IdCanalYouTube = aleatorioColonado, UrlCanal = veiculo.Url ?? string.Empty,
                NomeCanal = veiculo.Titulo, DescricaoCanal = veiculo.SuplementoDaPublicacao,
                DataLancamento = dataLancamento ?? DateTime.Now, VisualizacoesMes = veiculo.MediaVeiculo,
                Ativo = ativo
            };
        }
    }
}
