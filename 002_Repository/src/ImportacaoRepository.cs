/*
 * Reads member, publication, magazine and newspaper circulation data with Dapper through
 * BaseRepository.ConnectionMySQLQuavomex and writes it, reshaped, into reporting tables through
 * BaseRepository.ConnectionMySQL. Most data sets pair a Get method with an Insert method: the Get
 * method runs one SELECT, usually filtered by a month range that GetPeriodo builds from a
 * FiltroImportacao, and the Insert method writes each returned item as one or more rows.
 * TruncateTable and DeleteTable empty a target table or a month range of it. JornaisIndex and
 * RevistasIndex drop and re-create three named indexes on each newspaper or magazine table. Every
 * method opens and disposes its own connection, so the only shared state is the constant error
 * text. Write methods catch exceptions from their SQL and return "OK" or a message, while the Get
 * methods let exceptions reach the caller.
 */
using Dapper;
using Entities.Intranet.Importacao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Repository
{
    /// <summary>
    /// Holds no connection or cache between calls, so the public methods are independent of each
    /// other. The inserts send a plain INSERT for every item and never look at what the target
    /// table already holds. Old rows for a re-imported period are therefore neither replaced nor
    /// skipped by this code; removing them first is left to DeleteTable or TruncateTable.
    /// </summary>
    public class ImportacaoRepository
    {
        /// <summary>
        /// The single message every Insert method returns when any of its items fails. The
        /// exception text is not included, so the caller learns that something failed but not which
        /// item or why. TruncateTable and DeleteTable work differently: they prefix the exception
        /// message and return it.
        /// </summary>
        private readonly string msgErroPadrao = "Ocorreu um erro ao inserir no banco cysatix";


        /// <summary>
        /// Builds the six-character yyyymm period key used by DeleteTable and by every filtered
        /// query. For example, mes "3" with ano "2021" gives "202103", and mes "11" with ano "2021"
        /// gives "202111". Only a one-character month is padded, so ano must already have four
        /// digits and mes one or two for the key to line up with yyyymm periods. An empty mes
        /// yields just the year. A null mes throws NullReferenceException at the Length check.
        /// </summary>
        private string GetPeriodo(string mes, string ano)
        {
            // Without the padding, March 2021 would become "20213", which fits neither text nor
            // numeric order of yyyymm keys. As text, for example, it would compare greater than
            // "202110".
            if (mes.Length == 1)
            {
                mes = "0" + mes;
            }
            return ano + mes;
        }

        /// <summary>
        /// Turns an empty string into null so the column receives SQL NULL instead of ''. Any other
        /// value passes through unchanged, whitespace-only text included. For example, Site ""
        /// becomes NULL, while Site " " stays " ". Most text columns of the inserts go through this
        /// step.
        /// </summary>
        private string PreparaStringParaInsert(string input)
        {
            if (input == null || input == "")
            {
                return null;
            }
            else
            {
                return input;
            }
        }

        #region Common
        /// <summary>
        /// Empties the named table through ConnectionMySQL. Returns "OK", or "TRUNCATE " followed
        /// by the exception message when the connection or the statement fails. tableName is placed
        /// into the SQL text exactly as given, because SQL parameters cannot stand in for table
        /// names, so it must already be a complete, valid table name.
        /// </summary>
        public async Task<string> TruncateTable(string tableName)
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    // MySQL TRUNCATE removes all rows regardless of period, unlike DeleteTable,
                    // and commits at once. If a later import step fails, there is nothing left to
                    // roll back.
                    await connection.ExecuteAsync("TRUNCATE TABLE " + tableName);
                }

                return "OK";
            }
            catch (Exception err)
            {
                // The prefix tells the caller which cleanup step failed, since TruncateTable and
                // DeleteTable share the same string return convention.
                return "TRUNCATE " + err.Message;
            }
        }

        /// <summary>
        /// Removes from tableName every row whose mes and ano columns fall between the filter's
        /// first and last month, both ends included. Returns "OK", or "DELETE " plus the exception
        /// message. The period keys come from GetPeriodo inside the try, so a null month in the
        /// filter is also reported as a DELETE message rather than thrown.
        /// </summary>
        public async Task<string> DeleteTable(string tableName, FiltroImportacao filtro)
        {
            try
            {
                // An initial period later than the final one matches no rows. In that case nothing
                // is deleted and the method still returns "OK".
                var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
                var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    // The WHERE rebuilds a yyyymm number from each row's own columns, because the
                    // table stores month and year separately. For ano 2021 and mes 3, the IF takes
                    // the mes < 10 branch: CONCAT(2021,0,3) gives "202103" and CAST makes it
                    // 202103. For mes 11 it gives 202111. MySQL compares these numbers with the
                    // string parameters numerically, so the range "202101" to "202106" removes
                    // January through June 2021.
                    string sql = "DELETE FROM " + tableName + " WHERE CAST(IF (mes < 10, CONCAT(ano,0,mes),  CONCAT(ano,mes)) AS SIGNED) >= @periodoInicial AND CAST(IF (mes < 10, CONCAT(ano,0,mes),  CONCAT(ano,mes)) AS SIGNED) <= @periodoFinal ";
                    // Dapper binds the anonymous object's members to @periodoInicial and
                    // @periodoFinal by name, so these member names must stay in step with the SQL
                    // text.
                    await connection.ExecuteAsync(sql, new { periodoInicial, periodoFinal });
                }

                return "OK";
            }
            catch (Exception err)
            {
                // Returned rather than thrown, so the caller must check the string to know whether
                // the range was removed.
                return "DELETE " + err.Message;
            }
        }
        #endregion


        #region Filiados
        /// <summary>
        /// Reads the member publishers from the source database. The state and city codes are
        /// translated into the reporting database's codes through the cysatix geo tables. The
        /// INNER JOINs to estados and cidades drop any filiado whose region, state or city has no
        /// matching row. Each subquery returns NULL when no geo code matches. Where LIMIT 1 is
        /// used, it keeps only the first of several matches.
        /// </summary>
        public async Task<IEnumerable<FiliadoImportacao>> GetFiliados()
        {
            // Reads in this class go through ConnectionMySQLQuavomex, while every insert and
            // cleanup uses ConnectionMySQL. Dapper's QueryAsync buffers all rows before the using
            // block disposes the connection, so the returned sequence does not need an open
            // connection.
            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // Column aliases must match FiliadoImportacao property names for Dapper to fill
                // them. A property with no matching column keeps its default. The Estado1 to
                // Estado3 subqueries match on the full state name and have no LIMIT 1, so a name
                // that appears twice in geo_uf_cods makes MySQL fail the whole query. CodUf and
                // CodCidade match on the uf abbreviation instead. The city lookup is confined to
                // the state code found by that same abbreviation.
                string sqlGetFiliados = @"SELECT Codigo_Filiado AS CodFiliado
                                          ,Nome AS NomeFiliado
                                          ,CNPJ AS Cnpj
                                          ,Site AS Site
                                          ,Email
                                          ,Cat_Contribuicao AS CatContribuicao
                                          ,Grupo_CENP AS CatCENP
                                          ,Codigo_Categoria AS CodPerfilConsumo
                                          ,(SELECT cod_uf FROM cysatix.geo_uf_cods bdIps WHERE bdIps.estado = bdImpresso.Estado1) AS Estado1
                                          ,(SELECT cod_uf FROM cysatix.geo_uf_cods bdIps2 WHERE bdIps2.estado = bdImpresso.Estado2) AS Estado2
                                          ,(SELECT cod_uf FROM cysatix.geo_uf_cods bdIps3 WHERE bdIps3.estado = bdImpresso.Estado3) AS Estado3
                                          ,(SELECT cod_uf FROM cysatix.geo_uf_cods bdIps4 WHERE bdIps4.uf = estados.uf Limit 1) AS CodUf
                                          ,(SELECT cod_municipio FROM cysatix.geo_lat_long_city_br bdIpsCidades WHERE bdIpsCidades.Municipio = cidades.cidade AND bdIpsCidades.cod_uf = (SELECT cod_uf FROM cysatix.geo_uf_cods bdIps WHERE bdIps.uf = estados.uf Limit 1) Limit 1) AS CodCidade
                                          ,Logradouro AS Logradouro
                                          ,Nome_Logradouro AS NomeLogradouro
                                          ,Numero AS Numero
                                          ,Complemento AS Complemento
                                          ,Bairro AS Bairro
                                          ,Cep AS Cep
                                          ,Status AS Status
                                    FROM filiados bdImpresso
                                    INNER JOIN estados ON bdImpresso.Codigo_Regiao = estados.Codigo_Regiao AND bdImpresso.Codigo_Estado = estados.Codigo_Estado
                                    INNER JOIN cidades ON bdImpresso.Codigo_Regiao = cidades.Codigo_Regiao AND bdImpresso.Codigo_Estado = cidades.Codigo_Estado AND bdImpresso.Codigo_Cidade = cidades.Codigo_Cidade
                                    ORDER BY codigo_Filiado;";

                // Rows arrive ordered by Codigo_Filiado. InsertFiliados writes them in parallel,
                // however, so this order is not kept in the order of the inserts.
                return await connection.QueryAsync<FiliadoImportacao>(sqlGetFiliados);
            }
        }

        /// <summary>
        /// Writes each filiado as one row in filiado_consumo or filiado_impresso, chosen by
        /// CodPerfilConsumo, and returns "OK" or msgErroPadrao. All work runs synchronously on the
        /// calling thread and thread-pool workers. The finished string is then wrapped in an
        /// already completed Task, so awaiting it never yields. A failing item does not stop the
        /// others, and rows already written stay in place.
        /// </summary>
        public Task<string> InsertFiliados(IEnumerable<FiliadoImportacao> filiados)
        {
            string retorno = "OK";

            // Parallel.ForEach blocks until every item has been processed; items run concurrently
            // and in no fixed order. Every failing item assigns the same constant, so concurrent
            // writes can only leave retorno as "OK" or msgErroPadrao.
            Parallel.ForEach(filiados, item =>
            {
                // Each item opens and disposes its own connection, because one IDbConnection
                // cannot run commands from several threads at once.
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        string sql = string.Empty;
                        object parametros = null;
                        // The test compares strings. Only a code of exactly "4" goes to
                        // filiado_impresso. Every other value, including null, "" or " 4", goes to
                        // filiado_consumo together with the contribution and state columns.
                        if (item.CodPerfilConsumo != "4")
                        {
                            int codCatContribuicao = 0;
                            // The null-conditional call lets a null CatContribuicao reach default,
                            // leaving the code at 0. ToLower makes matching case-insensitive:
                            // "Nacional" or "NACIONAL" gives 3 and "estadual" gives 1. "Estadual "
                            // with a trailing space, or any other text, gives 0.
                            switch (item.CatContribuicao?.ToLower())
                            {
                                case "estadual":
                                    codCatContribuicao = 1;
                                    break;
                                case "regional":
                                    codCatContribuicao = 2;
                                    break;
                                case "nacional":
                                    codCatContribuicao = 3;
                                    break;
                                default:
                                    break;
                            }

                            // The same empty-to-null rule as PreparaStringParaInsert, written
                            // inline for the three state codes. GetFiliados already returns these
                            // as NULL when no geo row matches.
                            string estado1 = item.Estado1 == null || item.Estado1 == "" ? null : item.Estado1;
                            string estado2 = item.Estado2 == null || item.Estado2 == "" ? null : item.Estado2;
                            string estado3 = item.Estado3 == null || item.Estado3 == "" ? null : item.Estado3;

                            sql = @"INSERT INTO filiado_consumo (codFiliado,nomeFiliado,cnpj,site,email,catContribuicao,catCENP,codPerfilConsumo,estado1,estado2,estado3,codUf,codCidade,logradouro,nomeLogradouro,numero,complemento,bairro,cep,status) 
                                            VALUES(@codFiliado,
                                                    @nomeFiliado,
                                                    @cnpj,
                                                    @site,
                                                    @email,
                                                    @catContribuicao,
                                                    @catCENP,
                                                    @codPerfilConsumo,
                                                    @estado1,
                                                    @estado2,
                                                    @estado3,
                                                    @codUf,
                                                    @codCidade,
                                                    @logradouro,
                                                    @nomeLogradouro,
                                                    @numero,
                                                    @complemento,
                                                    @bairro,
                                                    @cep,
                                                    @status);";
                            // catContribuicao receives the translated number rather than the
                            // source text. catCENP and codPerfilConsumo are passed as they are,
                            // without the empty-to-null step used for the text columns, so an
                            // empty value is sent as an empty string.
                            parametros = new
                            {
                                codFiliado = item.CodFiliado,
                                nomeFiliado = PreparaStringParaInsert(item.NomeFiliado),
                                cnpj = PreparaStringParaInsert(item.Cnpj),
                                site = PreparaStringParaInsert(item.Site),
                                email = PreparaStringParaInsert(item.Email),
                                catContribuicao = codCatContribuicao,
                                catCENP = item.CatCENP,
                                codPerfilConsumo = item.CodPerfilConsumo,
                                estado1,
                                estado2,
                                estado3,
                                codUf = PreparaStringParaInsert(item.CodUf),
                                codCidade = PreparaStringParaInsert(item.CodCidade),
                                logradouro = PreparaStringParaInsert(item.Logradouro),
                                nomeLogradouro = PreparaStringParaInsert(item.NomeLogradouro),
                                numero = PreparaStringParaInsert(item.Numero),
                                complemento = PreparaStringParaInsert(item.Complemento),
                                bairro = PreparaStringParaInsert(item.Bairro),
                                cep = PreparaStringParaInsert(item.Cep),
                                status = PreparaStringParaInsert(item.Status)
                            };
                        }
                        else
                        {
                            // filiado_impresso has no contribution, CENP, profile or extra-state
                            // columns, so those item values are not written for items on this
                            // branch.
                            sql = @"INSERT INTO filiado_impresso (codFiliado,nomeFiliado,cnpj,site,email,codUf,codCidade,logradouro,nomeLogradouro,numero,complemento,bairro,cep,status) 
                                            VALUES(@codFiliado,
                                                    @nomeFiliado,
                                                    @cnpj,
                                                    @site,
                                                    @email,
                                                    @codUf,
                                                    @codCidade,
                                                    @logradouro,
                                                    @nomeLogradouro,
                                                    @numero,
                                                    @complemento,
                                                    @bairro,
                                                    @cep,
                                                    @status);";
                            parametros = new
                            {
                                codFiliado = item.CodFiliado,
                                nomeFiliado = PreparaStringParaInsert(item.NomeFiliado),
                                cnpj = PreparaStringParaInsert(item.Cnpj),
                                site = PreparaStringParaInsert(item.Site),
                                email = PreparaStringParaInsert(item.Email),
                                codUf = PreparaStringParaInsert(item.CodUf),
                                codCidade = PreparaStringParaInsert(item.CodCidade),
                                logradouro = PreparaStringParaInsert(item.Logradouro),
                                nomeLogradouro = PreparaStringParaInsert(item.NomeLogradouro),
                                numero = PreparaStringParaInsert(item.Numero),
                                complemento = PreparaStringParaInsert(item.Complemento),
                                bairro = PreparaStringParaInsert(item.Bairro),
                                cep = PreparaStringParaInsert(item.Cep),
                                status = PreparaStringParaInsert(item.Status)
                            };
                        }

                        // Synchronous Dapper call, one INSERT per item. No transaction is opened
                        // here, so under MySQL's default autocommit each row is committed on its
                        // own.
                        connection.Execute(sql, parametros);
                    }
                    catch (Exception err)
                    {
                        // The exception is neither logged nor returned; only the fact of a failure
                        // reaches the caller. The loop carries on with the remaining items.
                        retorno = msgErroPadrao;
                    }
                }
            });

            // Parallel.ForEach has already returned at this point, so the wrapped value is final.
            return Task.FromResult(retorno);
        }
        #endregion Filiados


        #region Publicacoes
        /// <summary>
        /// Reads every publication, with no period filter, and converts its region, state and city
        /// codes into codes from geo_uf_cods and geo_lat_long_city_br. Columns without an alias,
        /// such as Codigo_Publica and Nome_Publica, map onto PublicacaoImportacao properties of the
        /// same name. Renaming a source column therefore changes which property is filled.
        /// </summary>
        public async Task<IEnumerable<PublicacaoImportacao>> GetPublicacoes()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // The INNER JOINs to Estados and Cidades drop any publication whose region, state
                // and city codes have no row there, so such a publication never reaches
                // InsertPublicacoes. Uf comes from the state abbreviation. Cidade looks the city
                // name up only within that state code. Either value is NULL when nothing matches.
                string sqlGetPublicacoes = @"SELECT Codigo_Publica
	                                       ,Nome_Publica
	                                       ,Status
	                                       ,Codigo_Filiado
	                                       ,Codigo_TipoPub
	                                       ,Codigo_Period
	                                       ,Codigo_TipoCirc
	                                       ,Codigo_CatPublica
	                                       ,Domingo
	                                       ,Segunda
	                                       ,Terca
	                                       ,Quarta
	                                       ,Quinta
	                                       ,Sexta
	                                       ,Sabado
	                                       ,(SELECT cod_uf FROM cysatix.geo_uf_cods bdIps WHERE bdIps.uf = bdImpressoEstados.uf Limit 1) AS Uf
	                                       ,(SELECT cod_municipio FROM cysatix.geo_lat_long_city_br bdIpsCidades WHERE bdIpsCidades.Municipio = bdImpressoCidades.cidade AND bdIpsCidades.cod_uf = (SELECT cod_uf FROM cysatix.geo_uf_cods bdIps WHERE bdIps.uf = bdImpressoEstados.uf Limit 1) Limit 1) AS Cidade
                                    FROM Publicacoes bdImpresso
                                    INNER JOIN Estados bdImpressoEstados ON bdImpresso.Codigo_Regiao = bdImpressoEstados.Codigo_Regiao AND bdImpresso.Codigo_Estado = bdImpressoEstados.Codigo_Estado
                                    INNER JOIN Cidades bdImpressoCidades ON bdImpresso.Codigo_Regiao = bdImpressoCidades.Codigo_Regiao AND bdImpresso.Codigo_Estado = bdImpressoCidades.Codigo_Estado AND bdImpresso.Codigo_Cidade = bdImpressoCidades.Codigo_Cidade
                                    ORDER BY Codigo_Publica;";

                // The result is ordered by Codigo_Publica, but as with the other inserts,
                // InsertPublicacoes writes the items in parallel.
                return await connection.QueryAsync<PublicacaoImportacao>(sqlGetPublicacoes);
            }
        }

        /// <summary>
        /// Writes each publication as one row in publicacao, adding a codSegmento derived from
        /// Codigo_CatPublica, and returns "OK" or msgErroPadrao. Threading, per-item connections
        /// and error handling follow the same pattern as InsertFiliados.
        /// </summary>
        public Task<string> InsertPublicacoes(IEnumerable<PublicacaoImportacao> publicacoes)
        {
            string retorno = "OK";

            Parallel.ForEach(publicacoes, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        // Starts at 0, which is also the value unlisted categories end up with
                        // after the switch.
                        int codSegmento = 0;
                        // Maps source category numbers onto segment numbers through fixed groups
                        // of case labels. Traced through the cases: 100 gives 2, 55 gives 7, 15
                        // gives 8, 107 gives 14, 31 gives 18 and 88 gives 0. A number not listed,
                        // such as 108, falls to default and also gives 0. No category produces 12
                        // or 17. Adding a category means adding a case label here, because the
                        // mapping is not read from any table.
                        switch (item.Codigo_CatPublica)
                        {
                            case 88:
                                codSegmento = 0;
                                break;
                            case 77:
                                codSegmento = 1;
                                break;
                            case 78:
                            case 100:
                            case 101:
                                codSegmento = 2;
                                break;
                            case 10:
                                codSegmento = 3;
                                break;
                            case 80:
                            case 91:
                            case 93:
                            case 94:
                                codSegmento = 4;
                                break;
                            case 26:
                                codSegmento = 5;
                                break;
                            case 19:
                            case 20:
                            case 23:
                            case 25:
                            case 38:
                            case 39:
                            case 40:
                            case 41:
                            case 42:
                            case 43:
                            case 44:
                            case 45:
                            case 79:
                            case 84:
                            case 85:
                                codSegmento = 6;
                                break;
                            case 46:
                            case 47:
                            case 48:
                            case 49:
                            case 50:
                            case 51:
                            case 52:
                            case 53:
                            case 54:
                            case 55:
                            case 56:
                            case 57:
                            case 58:
                            case 59:
                            case 60:
                            case 61:
                            case 62:
                            case 63:
                            case 64:
                            case 65:
                            case 66:
                            case 67:
                            case 68:
                            case 69:
                            case 70:
                            case 71:
                            case 72:
                            case 73:
                            case 74:
                            case 75:
                            case 96:
                            case 97:
                            case 98:
                                codSegmento = 7;
                                break;
                            case 9:
                            case 11:
                            case 12:
                            case 13:
                            case 14:
                            case 15:
                            case 16:
                            case 17:
                            case 18:
                                codSegmento = 8;
                                break;
                            case 81:
                                codSegmento = 9;
                                break;
                            case 82:
                            case 83:
                            case 86:
                            case 92:
                            case 102:
                            case 103:
                                codSegmento = 10;
                                break;
                            case 87:
                            case 99:
                                codSegmento = 11;
                                break;
                            case 24:
                            case 89:
                                codSegmento = 13;
                                break;
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 22:
                            case 27:
                            case 32:
                            case 33:
                            case 34:
                            case 35:
                            case 36:
                            case 37:
                            case 95:
                            case 107:
                                codSegmento = 14;
                                break;
                            case 76:
                                codSegmento = 15;
                                break;
                            case 90:
                                codSegmento = 16;
                                break;
                            case 6:
                            case 7:
                            case 8:
                            case 21:
                            case 28:
                            case 29:
                            case 30:
                            case 31:
                                codSegmento = 18;
                                break;
                            case 104:
                            case 105:
                            case 106:
                                codSegmento = 19;
                                break;
                            // Because 88 and unknown categories both yield 0, the stored segment
                            // alone cannot tell them apart. codCategoriaAnterior keeps the source
                            // number alongside it.
                            default:
                                codSegmento = 0;
                                break;
                        }

                        // The column list and the VALUES placeholders must stay in the same order.
                        // Dapper binds by @name, so reordering the anonymous object alone changes
                        // nothing.
                        string sql = @"INSERT INTO publicacao (codPublicacao,codFiliado,codTipoPublicacao,codCirculacao,codTipoPeriodicidade,nomePublicacao,codCategoriaAnterior,subCategoria,codUfSede,codCidadeSede,status,codSegmento) 
                                            VALUES(@codPublicacao,
                                                    @codFiliado,
                                                    @codTipoPublicacao,
                                                    @codCirculacao,
                                                    @codTipoPeriodicidade,
                                                    @nomePublicacao,
                                                    @codCategoriaAnterior,
                                                    @subCategoria,
                                                    @codUfSede,
                                                    @codCidadeSede,
                                                    @status,
                                                    @codSegmento);";

                        // codCategoriaAnterior and subCategoria both receive the same
                        // Codigo_CatPublica value. Only Nome_Publica and Status go through the
                        // empty-to-null step. The numeric codes and the Uf and Cidade geo codes
                        // are written as read, NULL included.
                        connection.Execute(sql, new
                        {
                            codPublicacao = item.Codigo_Publica,
                            codFiliado = item.Codigo_Filiado,
                            codTipoPublicacao = item.Codigo_TipoPub,
                            codCirculacao = item.Codigo_TipoCirc,
                            codTipoPeriodicidade = item.Codigo_Period,
                            nomePublicacao = PreparaStringParaInsert(item.Nome_Publica),
                            codCategoriaAnterior = item.Codigo_CatPublica,
                            subCategoria = item.Codigo_CatPublica,
                            codUfSede = item.Uf,
                            codCidadeSede = item.Cidade,
                            status = PreparaStringParaInsert(item.Status),
                            codSegmento
                        });
                    }
                    catch (Exception err)
                    {
                        // One failed publication sets the shared result; the other publications
                        // are still inserted.
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion Publicacoes


        #region AssociativaJornais
        /// <summary>
        /// Writes one associativa_jornal_circulacao row per item, holding the publication code and
        /// its number of circulation days. Returns "OK" or msgErroPadrao. The items arrive already
        /// built, and the method only copies these two members.
        /// </summary>
        public Task<string> InsertAssociativaJornais(IEnumerable<AssociativaJornaisImportacao> associativaJornais)
        {
            string retorno = "OK";

            Parallel.ForEach(associativaJornais, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        // Both values are bound as they are, without the empty-to-null step.
                        string sql = @"INSERT INTO associativa_jornal_circulacao (codPublicacao,qtdeDiasCirculacao) 
                                            VALUES(@codPublicacao,
                                                    @qtdeDiasCirculacao);";

                        connection.Execute(sql, new
                        {
                            codPublicacao = item.Codigo_Publica,
                            qtdeDiasCirculacao = item.QtdeDias
                        });
                    }
                    catch (Exception err)
                    {
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion AssociativaJornais


        #region Revistas
        /// <summary>
        /// Collects magazine circulation for published periods in the filter range from seven
        /// source tables, one SELECT per table joined by UNION. Each row becomes a
        /// RevistasImportacao holding two circulation types, A and B, each split into capital and
        /// interior counts. InsertRevistas later turns every row into two or four target rows.
        /// </summary>
        public async Task<IEnumerable<RevistasImportacao>> GetRevistas(FiltroImportacao filtro)
        {
            // Both bounds are inclusive and compared with bdImpresso.periodo, so periodo must use
            // the same yyyymm form that GetPeriodo produces. A null month throws here, outside any
            // try, and the exception reaches the caller.
            var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
            var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);

            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // Shared leading columns of every branch. The text ends with a comma so each
                // table's own columns can follow. mes and ano are Ultimo_Mes moved back by an
                // offset chosen by periodicidade: 0 for 1–4 and 11, 1 for 5, 2 for 6, 3 for 7, 5
                // for 8, 11 for 9 and 23 for 10. For periodicidade 6 and Ultimo_Mes "202103",
                // DATE_ADD('2021-03-01', INTERVAL -2 MONTH) is 2021-01-01. That gives mes 1, ano
                // 2021, mesFinal "03" and anoFinal "2021". A periodicidade outside 1–11 leaves
                // mes, ano and periodo NULL, because the CASEs have no ELSE.
                string sqlPartials = @"bdImpresso.codigo_publica AS codPublicacao, 
                                            E.periodicidade AS codTipoPeriodicidade, 
                                            CASE E.periodicidade 
                                            WHEN 1 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            WHEN 2 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            WHEN 3 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            WHEN 4 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            WHEN 5 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -1 MONTH)) 
                                            WHEN 6 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -2 MONTH)) 
                                            WHEN 7 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -3 MONTH)) 
                                            WHEN 8 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -5 MONTH)) 
                                            WHEN 9 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -11 MONTH)) 
                                            WHEN 10 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -23 MONTH)) 
                                            WHEN 11 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            END AS mes, 
                                            CASE E.periodicidade 
                                            WHEN 1 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            WHEN 2 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            WHEN 3 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            WHEN 4 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            WHEN 5 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -1 MONTH)) 
                                            WHEN 6 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -2 MONTH)) 
                                            WHEN 7 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -3 MONTH)) 
                                            WHEN 8 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -5 MONTH)) 
                                            WHEN 9 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -11 MONTH)) 
                                            WHEN 10 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -23 MONTH)) 
                                            WHEN 11 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                            END AS ano, 
                                            RIGHT(E.Ultimo_Mes,2) AS mesFinal,  
                                            LEFT(E.Ultimo_Mes,4) AS anoFinal,  
                                            RIGHT(bdImpresso.periodo,2) AS idPeriodo,  
                                            CASE E.periodicidade 
                                            WHEN 1 THEN 'Mês' 
                                            WHEN 2 THEN 'Mês' 
                                            WHEN 3 THEN 'Mês' 
                                            WHEN 4 THEN 'Mês' 
                                            WHEN 5 THEN 'Bimestre' 
                                            WHEN 6 THEN 'Trimestre' 
                                            WHEN 7 THEN 'Quadrimestre' 
                                            WHEN 8 THEN 'Semestre' 
                                            WHEN 9 THEN 'Anual' 
                                            WHEN 10 THEN 'Bianual' 
                                            WHEN 11 THEN 'Indeterminada' 
                                            END AS periodo, 
                                            LEFT(bdImpresso.periodo,4) AS anoPeriodo, 
                                            (SELECT cod_uf FROM cysatix.geo_uf_cods bdIps WHERE bdIps.uf = bdImpresso.uf) AS uf,";
                // Shared tail of every branch. The join to edicoes_ije requires the publication,
                // periodo and Periodicidade to match, so a circulation row without its edition
                // record is left out. The WHERE keeps periods inside the inclusive range with
                // Divulgado = 1. The same two parameters appear in all seven branches, and Dapper
                // supplies the one pair to each.
                string sqlJoin = @"INNER JOIN edicoes_ije E ON bdImpresso.codigo_publica = E.codigo_publica AND bdImpresso.periodo = E.periodo AND bdImpresso.Periodicidade = E.Periodicidade 
                                       WHERE bdImpresso.periodo >= @periodoInicial AND bdImpresso.periodo <= @periodoFinal AND bdImpresso.Divulgado = 1";
                // tijeaz02 and tijervpgdigital02 report single-copy and subscription sales as
                // types '1' and '2'. The other five tables report paid circulation as '4' and
                // either free or controlled circulation as '5', depending on which columns each
                // table has. IFNULL ensures none of the six counts comes back NULL. UNION, not
                // UNION ALL, drops rows that are identical in every column across branches. The
                // final ORDER BY sorts the combined result by ano, mes, codPublicacao and
                // codTipoPeriodicidade.
                string sqlRevistas = @"SELECT  " + sqlPartials + @"
                                            '1' AS tipoCirculacaoA, 
                                            IFNULL(VendaAvulsa_Capital,0) AS circulacaoCapitalA, 
                                            IFNULL(VendaAvulsa_Interior,0) AS circulacaoInteriorA,
                                            '2' AS tipoCirculacaoB, 
                                            IFNULL(Assinaturas_Capital,0) AS circulacaoCapitalB, 
                                            IFNULL(Assinaturas_Interior,0) AS circulacaoInteriorB 
                                FROM tijeaz02 bdImpresso 
                                " + sqlJoin + @" 
                                UNION
                                SELECT " + sqlPartials + @"
                                        '4' as tipoCirculacaoA, 
                                        IFNULL(Circul_Paga_Capital,0) AS circulacaoCapitalA, 
                                        IFNULL(Circul_Paga_Interior,0) AS circulacaoInteriorA,
                                        '5' as tipoCirculacaoB, 
                                        IFNULL(Circul_Gratuita_Capital,0) AS circulacaoCapitalB, 
                                        IFNULL(Circul_Gratuita_Interior,0) AS circulacaoInteriorB             
                                FROM tijema02 bdImpresso 
                                " + sqlJoin + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        '4' as tipoCirculacaoA, 
                                        IFNULL(Circul_Paga_Capital,0) AS circulacaoCapitalA, 
                                        IFNULL(Circul_Paga_Interior,0) AS circulacaoInteriorA,
                                        '5' as tipoCirculacaoB, 
                                        IFNULL(Circul_Control_Capital,0) AS circulacaoCapitalB, 
                                        IFNULL(Circul_Control_Interior,0) AS circulacaoInteriorB             
                                FROM tijero02 bdImpresso
                                " + sqlJoin + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        '4' as tipoCirculacaoA, 
                                        IFNULL(Circul_Paga_Capital,0) AS circulacaoCapitalA, 
                                        IFNULL(Circul_Paga_Interior,0) AS circulacaoInteriorA,
                                        '5' as tipoCirculacaoB, 
                                        IFNULL(Circul_Gratuita_Capital,0) AS circulacaoCapitalB, 
                                        IFNULL(Circul_Gratuita_Interior,0) AS circulacaoInteriorB             
                                FROM tijeve02 bdImpresso
                                " + sqlJoin + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        '4' as tipoCirculacaoA, 
                                        IFNULL(Circul_Paga_Capital,0) AS circulacaoCapitalA, 
                                        IFNULL(Circul_Paga_Interior,0) AS circulacaoInteriorA,
                                        '5' as tipoCirculacaoB, 
                                        IFNULL(Circul_Control_Capital,0) AS circulacaoCapitalB, 
                                        IFNULL(Circul_Control_Interior,0) AS circulacaoInteriorB             
                                FROM tijemcda02 bdImpresso
                                " + sqlJoin + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        '4' as tipoCirculacaoA, 
                                        IFNULL(Circul_Paga_Capital,0) AS circulacaoCapitalA, 
                                        IFNULL(Circul_Paga_Interior,0) AS circulacaoInteriorA,
                                        '5' as tipoCirculacaoB, 
                                        IFNULL(Circul_Gratuita_Capital,0) AS circulacaoCapitalB, 
                                        IFNULL(Circul_Gratuita_Interior,0) AS circulacaoInteriorB             
                                FROM tijeccda02 bdImpresso
                                " + sqlJoin + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        '1' AS tipoCirculacaoA, 
                                        IFNULL(VendaAvulsa_Capital,0) AS circulacaoCapitalA, 
                                        IFNULL(VendaAvulsa_Interior,0) AS circulacaoInteriorA,
                                        '2' AS tipoCirculacaoB, 
                                        IFNULL(Assinaturas_Capital,0) AS circulacaoCapitalB, 
                                        IFNULL(Assinaturas_Interior,0) AS circulacaoInteriorB             
                                FROM tijervpgdigital02 bdImpresso
                                " + sqlJoin + @"
                                ORDER BY ano, mes, codPublicacao, codTipoPeriodicidade;";

                // Only the two period strings are parameters; the rest of the query text is fixed.
                return await connection.QueryAsync<RevistasImportacao>(sqlRevistas, new { periodoInicial, periodoFinal });
            }
        }

        /// <summary>
        /// Splits each RevistasImportacao into circulacao_revista rows, one per circulation type
        /// and area, and returns "OK" or msgErroPadrao. For uf 53 it writes two rows, adding
        /// capital and interior together and flagging both metropolitana "S". For any other uf it
        /// writes four rows: capital counts as "S" and interior counts as "N". Each row is a
        /// separate statement, so if a later row of an item fails, the earlier ones stay in the
        /// table.
        /// </summary>
        public Task<string> InsertRevistas(IEnumerable<RevistasImportacao> revistas)
        {
            string retorno = "OK";

            Parallel.ForEach(revistas, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        // The column list and the VALUES part are kept apart, and every
                        // Execute below joins them, so a new column must be added to both
                        // strings and to each of the parameter objects.
                        string insertCommand = @"INSERT INTO circulacao_revista (codPublicacao,codTipoCirculacao,codTipoPeriodicidade,codEstado,metropolitana,mes,ano,mesFinal,anoFinal,idPeriodo,periodo,anoPeriodo,qtdeCirculacao)";
                        string sql = @"VALUES(@codPublicacao,
                                                    @codTipoCirculacao,
                                                    @codTipoPeriodicidade,
                                                    @codEstado,
                                                    @metropolitana,
                                                    @mes,
                                                    @ano,
                                                    @mesFinal,
                                                    @anoFinal,
                                                    @idPeriodo,
                                                    @periodo,
                                                    @anoPeriodo,
                                                    @qtdeCirculacao);";
                        // Worked example: tipoCirculacaoA '1' with capital 100 and interior 40,
                        // and tipoCirculacaoB '2' with capital 30 and interior 10. With uf 53 this
                        // gives ('1', S, 140) and ('2', S, 40). With uf 35 it gives ('1', S, 100),
                        // ('1', N, 40), ('2', S, 30) and ('2', N, 10).
                        if (item.uf == 53)
                        {
                            // codEstado is the geo code GetRevistas looked up for the source uf.
                            // periodo is the period label, sent as NULL when empty. The other
                            // period members are copied unchanged.
                            connection.Execute(insertCommand + @" " + sql, new
                            {
                                item.codPublicacao,
                                codTipoCirculacao = item.tipoCirculacaoA,
                                item.codTipoPeriodicidade,
                                codEstado = item.uf,
                                metropolitana = "S",
                                item.mes,
                                item.ano,
                                item.mesFinal,
                                item.anoFinal,
                                item.idPeriodo,
                                periodo = PreparaStringParaInsert(item.periodo),
                                item.anoPeriodo,
                                qtdeCirculacao = item.circulacaoCapitalA + item.circulacaoInteriorA
                            });
                            // Second row of the combined case: type B, again with capital and
                            // interior added together.
                            connection.Execute(insertCommand + @" " + sql, new
                            {
                                item.codPublicacao,
                                codTipoCirculacao = item.tipoCirculacaoB,
                                item.codTipoPeriodicidade,
                                codEstado = item.uf,
                                metropolitana = "S",
                                item.mes,
                                item.ano,
                                item.mesFinal,
                                item.anoFinal,
                                item.idPeriodo,
                                periodo = PreparaStringParaInsert(item.periodo),
                                item.anoPeriodo,
                                qtdeCirculacao = item.circulacaoCapitalB + item.circulacaoInteriorB
                            });
                        }
                        else
                        {
                            // First of the four rows in the split case: type A, capital count
                            // only, flagged "S".
                            connection.Execute(insertCommand + @" " + sql, new
                            {
                                item.codPublicacao,
                                codTipoCirculacao = item.tipoCirculacaoA,
                                item.codTipoPeriodicidade,
                                codEstado = item.uf,
                                metropolitana = "S",
                                item.mes,
                                item.ano,
                                item.mesFinal,
                                item.anoFinal,
                                item.idPeriodo,
                                periodo = PreparaStringParaInsert(item.periodo),
                                item.anoPeriodo,
                                qtdeCirculacao = item.circulacaoCapitalA
                            });
                            // Type A interior count, flagged "N"; it shares every other value with
                            // the row above.
                            connection.Execute(insertCommand + @" " + sql, new
                            {
                                item.codPublicacao,
                                codTipoCirculacao = item.tipoCirculacaoA,
                                item.codTipoPeriodicidade,
                                codEstado = item.uf,
                                metropolitana = "N",
                                item.mes,
                                item.ano,
                                item.mesFinal,
                                item.anoFinal,
                                item.idPeriodo,
                                periodo = PreparaStringParaInsert(item.periodo),
                                item.anoPeriodo,
                                qtdeCirculacao = item.circulacaoInteriorA
                            });
                            // Type B capital count, flagged "S".
                            connection.Execute(insertCommand + @" " + sql, new
                            {
                                item.codPublicacao,
                                codTipoCirculacao = item.tipoCirculacaoB,
                                item.codTipoPeriodicidade,
                                codEstado = item.uf,
                                metropolitana = "S",
                                item.mes,
                                item.ano,
                                item.mesFinal,
                                item.anoFinal,
                                item.idPeriodo,
                                periodo = PreparaStringParaInsert(item.periodo),
                                item.anoPeriodo,
                                qtdeCirculacao = item.circulacaoCapitalB
                            });
                            // Type B interior count, flagged "N", completing the four rows for
                            // this item.
                            connection.Execute(insertCommand + @" " + sql, new
                            {
                                item.codPublicacao,
                                codTipoCirculacao = item.tipoCirculacaoB,
                                item.codTipoPeriodicidade,
                                codEstado = item.uf,
                                metropolitana = "N",
                                item.mes,
                                item.ano,
                                item.mesFinal,
                                item.anoFinal,
                                item.idPeriodo,
                                periodo = PreparaStringParaInsert(item.periodo),
                                item.anoPeriodo,
                                qtdeCirculacao = item.circulacaoInteriorB
                            });
                        }
                    }
                    catch (Exception err)
                    {
                        // A failure in any of an item's two or four inserts lands here. The item's
                        // remaining inserts are skipped, but the other items continue.
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion Revistas


        #region Revistas Complementar
        /// <summary>
        /// Reads per-edition complementary magazine figures for published periods in the range:
        /// price, digital edition counts, two circulation totals and, for two of the branches,
        /// unlocated sales. Seven UNION branches, one per pair of source tables ending in 01 and
        /// 03, share the columns in sqlPartials and the filter in sqlWhere.
        /// </summary>
        public async Task<IEnumerable<RevistasComplementarImportacao>> GetRevistasComplementar(FiltroImportacao filtro)
        {
            var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
            var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);

            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // DISTINCT opens the shared text, so each branch drops its own duplicate rows
                // before UNION drops duplicates across branches. Edicao comes from the 03 table,
                // so a period with several editions yields one row per edition. The period columns
                // are computed exactly as in GetRevistas. Preco is PR_02 from the price row with
                // Ordem 1. The LEFT JOIN keeps rows that have no price, and IFNULL turns their
                // price into 0.
                string sqlPartials = @"DISTINCT IJE1.Codigo_Publica AS codPublicacao, 
                                                IJE3.Edicao, 
                                                E.periodicidade AS codTipoPeriodicidade, 
				                                CASE E.periodicidade 
				                                WHEN 1 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
				                                WHEN 2 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
				                                WHEN 3 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
				                                WHEN 4 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
				                                WHEN 5 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -1 MONTH)) 
				                                WHEN 6 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -2 MONTH)) 
				                                WHEN 7 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -3 MONTH)) 
				                                WHEN 8 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -5 MONTH)) 
				                                WHEN 9 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -11 MONTH)) 
				                                WHEN 10 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -23 MONTH)) 
				                                WHEN 11 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH))
				                                END AS mes, 
				                                CASE E.periodicidade
				                                WHEN 1 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH))
				                                WHEN 2 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
				                                WHEN 3 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
				                                WHEN 4 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
				                                WHEN 5 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -1 MONTH)) 
				                                WHEN 6 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -2 MONTH)) 
				                                WHEN 7 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -3 MONTH)) 
				                                WHEN 8 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -5 MONTH)) 
				                                WHEN 9 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -11 MONTH)) 
				                                WHEN 10 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -23 MONTH)) 
				                                WHEN 11 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH))
				                                END AS ano, 
				                                RIGHT(E.Ultimo_Mes,2) AS mesFinal,  
				                                LEFT(E.Ultimo_Mes,4) AS anoFinal, 
				                                RIGHT(IJE1.periodo,2) AS idPeriodo,  
				                                CASE E.periodicidade 
				                                WHEN 1 THEN 'Mês' 
				                                WHEN 2 THEN 'Mês' 
				                                WHEN 3 THEN 'Mês' 
				                                WHEN 4 THEN 'Mês' 
				                                WHEN 5 THEN 'Bimestre' 
				                                WHEN 6 THEN 'Trimestre' 
				                                WHEN 7 THEN 'Quadrimestre' 
				                                WHEN 8 THEN 'Semestre' 
				                                WHEN 9 THEN 'Anual' 
				                                WHEN 10 THEN 'Bianual' 
				                                WHEN 11 THEN 'Indeterminada'
				                                END AS periodo, 
				                                LEFT(IJE1.periodo,4) AS anoPeriodo, 
				                                IFNULL(PR_02,0) AS Preco,";
                // Unlike GetRevistas, the period and Divulgado filter applies to the 01 table,
                // IJE1. Each row must still match the 03 table and edicoes_ije through the INNER
                // JOINs in its branch.
                string sqlWhere = @"WHERE  IJE1.Divulgado = 1 AND IJE1.periodo >= @periodoInicial AND IJE1.periodo <=  @periodoFinal";
                // tijeaz and tijervpgdigital sum single-copy sales into TotalCirculacao1 and
                // subscriptions into TotalCirculacao2, with types '1' and '2'. The other five sum
                // columns such as Pedido_Pago or ParticipantePagoBr into TotalCirculacao1 and
                // single-copy plus subscriptions into TotalCirculacao2, with types '5' and '4',
                // the reverse of GetRevistas' '4' and '5' order. Only tijervpgdigital sets
                // isPuramenteDigital to 1 and its digital counts to 0. In the tijeaz branch,
                // edicaoDigitalSemSobreposicao and vendaAvulsaNaoLocalizavel have no IFNULL, so
                // they can be NULL.
                string sqlRevistas = @"SELECT  " + sqlPartials + @"
                                            IFNULL(EdicaoDigital_BR,0)  AS edicaoDigital, 
                                            IFNULL(EdicaoDigital_EX,0) AS edicaoDigitalExterior,
				                            (IFNULL(VendaAvulsa_Br,0) + IFNULL(VendaAtacado_Br,0) + IFNULL(VendaAvulsa_Ex,0) + IFNULL(AvulsaCasada_Br,0) + IFNULL(AvulsaVarejo_Br,0)) AS TotalCirculacao1, 
				                            (IFNULL(AssinaPagas_Br,0) + IFNULL(AssinaAtacado_Br,0) + IFNULL(AssinaPagas_Ex,0) + IFNULL(AssinaCasada_Br,0)) AS TotalCirculacao2, 
				                            EdicaoDigitalSS_BR AS edicaoDigitalSemSobreposicao, 
                                            EdicaoDigitalSS_EX AS edicaoDigitalSemSobreposicaoExterior,				
				                            IJE3.VendaNaoLocalizavel_Br + assinaturanaolocalizavel_br AS vendaAvulsaNaoLocalizavel,
                                            '1' AS codTipoCirculacaoA,
                                            '2' AS codTipoCirculacaoB,
                                            0 AS isPuramenteDigital
                                FROM tijeaz01 AS IJE1
                                INNER JOIN tijeaz03 AS IJE3 ON IJE1.Codigo_Publica = IJE3.Codigo_Publica AND IJE1.periodo = IJE3.Periodo AND IJE1.Periodicidade = IJE3.Periodicidade 
                                LEFT JOIN precos AS P ON IJE1.Codigo_Publica = P.Codigo_Publica AND IJE1.periodo = P.Periodo AND IJE1.Periodicidade = P.Periodicidade AND P.Ordem = 1 
                                INNER JOIN edicoes_ije E ON IJE1.codigo_publica = E.codigo_publica AND IJE1.periodo = E.periodo AND IJE1.Periodicidade = E.Periodicidade
                                " + sqlWhere + @" 
                                UNION
                                SELECT " + sqlPartials + @"
                                        (IFNULL(EdicaoDigital_BR,0) + IFNULL(EdicaoDigitalG_BR,0)) AS edicaoDigital, 
                                        (IFNULL(EdicaoDigital_EX,0) + IFNULL(EdicaoDigitalG_EX,0)) AS edicaoDigitalExterior,  
					                    (IFNULL(IJE3.Pedido_Pago,0) + IFNULL(IJE3.Pedido_Gratis,0) + IFNULL(IJE3.Lista_Clube,0) + IFNULL(IJE3.Lista_Autenticadas,0)) AS TotalCirculacao1,
                                        (IFNULL(IJE3.Venda_Avulsa,0) + IFNULL(IJE3.Assinaturas,0)) AS TotalCirculacao2, 
					                    0 AS edicaoDigitalSemSobreposicao, 
                                        0 AS edicaoDigitalSemSobreposicaoExterior,		
                                        0 AS vendaAvulsaNaoLocalizavel,
                                        '5' AS codTipoCirculacaoA,
                                        '4' AS codTipoCirculacaoB,
                                        0 AS isPuramenteDigital
					                    FROM tijero01 AS IJE1 
					                    INNER JOIN tijero03 AS IJE3 ON IJE1.Codigo_Publica = IJE3.Codigo_Publica AND IJE1.periodo = IJE3.Periodo AND IJE1.Periodicidade = IJE3.Periodicidade 
					                    LEFT JOIN precos AS P ON IJE1.Codigo_Publica = P.Codigo_Publica AND IJE1.periodo = P.Periodo AND IJE1.Periodicidade = P.Periodicidade AND P.Ordem = 1 
					                    INNER JOIN edicoes_ije E ON IJE1.codigo_publica = E.codigo_publica AND IJE1.periodo = E.periodo AND IJE1.Periodicidade = E.Periodicidade 			
                                " + sqlWhere + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        (IFNULL(EdicaoDigital_BR,0) + IFNULL(EdicaoDigitalG_BR,0)) AS edicaoDigital, 
                                        (IFNULL(EdicaoDigital_EX,0) + IFNULL(EdicaoDigitalG_EX,0)) AS edicaoDigitalExterior,
                                        (IFNULL(IJE3.Pedido_Pago,0) + IFNULL(IJE3.Pedido_Gratis,0) + IFNULL(IJE3.Lista_Clube,0) + IFNULL(IJE3.Lista_Autenticadas,0)) AS TotalCirculacao1,
                                        (IFNULL(IJE3.Venda_Avulsa,0) + IFNULL(IJE3.Assinaturas,0)) AS TotalCirculacao2,
                                        0 AS edicaoDigitalSemSobreposicao, 
                                        0 AS edicaoDigitalSemSobreposicaoExterior,
                                        0 AS vendaAvulsaNaoLocalizavel,
                                        '5' AS codTipoCirculacaoA,
                                        '4' AS codTipoCirculacaoB,
                                        0 AS isPuramenteDigital
                                FROM tijeve01 AS IJE1
                                INNER JOIN tijeve03 AS IJE3 ON IJE1.Codigo_Publica = IJE3.Codigo_Publica AND IJE1.periodo = IJE3.Periodo AND IJE1.Periodicidade = IJE3.Periodicidade
                                LEFT JOIN precos AS P ON IJE1.Codigo_Publica = P.Codigo_Publica AND IJE1.periodo = P.Periodo AND IJE1.Periodicidade = P.Periodicidade AND P.Ordem = 1
                                INNER JOIN edicoes_ije E ON IJE1.codigo_publica = E.codigo_publica AND IJE1.periodo = E.periodo AND IJE1.Periodicidade = E.Periodicidade			                                        
                                " + sqlWhere + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        IFNULL(EdicaoDigitalG_BR,0) AS edicaoDigital, 
                                        IFNULL(EdicaoDigitalG_EX,0) AS edicaoDigitalExterior,
                                        (IFNULL(IJE3.Pedido_Pago,0) + IFNULL(IJE3.Pedido_Gratis,0)) AS TotalCirculacao1,
                                        (IFNULL(IJE3.Venda_Avulsa,0) + IFNULL(IJE3.Assinaturas,0)) AS TotalCirculacao2,
                                        0 AS edicaoDigitalSemSobreposicao, 
                                        0 AS edicaoDigitalSemSobreposicaoExterior, 
                                        0 AS vendaAvulsaNaoLocalizavel,
                                        '5' AS codTipoCirculacaoA,
                                        '4' AS codTipoCirculacaoB,
                                        0 AS isPuramenteDigital	
                                FROM tijema01 AS IJE1
                                INNER JOIN tijema03 AS IJE3 ON IJE1.Codigo_Publica = IJE3.Codigo_Publica AND IJE1.periodo = IJE3.Periodo AND IJE1.Periodicidade = IJE3.Periodicidade
                                LEFT JOIN precos AS P ON IJE1.Codigo_Publica = P.Codigo_Publica AND IJE1.periodo = P.Periodo AND IJE1.Periodicidade = P.Periodicidade AND P.Ordem = 1
                                INNER JOIN edicoes_ije E ON IJE1.codigo_publica = E.codigo_publica AND IJE1.periodo = E.periodo AND IJE1.Periodicidade = E.Periodicidade			
                                " + sqlWhere + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        (IFNULL(EdicaoDigital_BR,0) + IFNULL(EdicaoDigitalG_BR,0)) AS edicaoDigital, 
                                        (IFNULL(EdicaoDigital_EX,0) + IFNULL(EdicaoDigitalG_EX,0)) AS edicaoDigitalExterior,
                                        (IFNULL(IJE3.ParticipantePagoBr,0) + IFNULL(IJE3.ParticipanteGratuitoBr,0) + IFNULL(IJE3.ListaAssociadoPagoBr,0) + IFNULL(IJE3.ListaAssociadoGratuitoBr,0) + IFNULL(IJE3.ListaConsumidorPagoBr,0) + IFNULL(IJE3.ListaConsumidorGratuitoBr,0) + IFNULL(IJE3.ListaParticipanteBr,0)) AS TotalCirculacao1,
                                        (IFNULL(IJE3.Venda_Avulsa,0) + IFNULL(IJE3.Assinaturas,0)) AS TotalCirculacao2,
                                        0 AS edicaoDigitalSemSobreposicao, 
                                        0 AS edicaoDigitalSemSobreposicaoExterior, 
                                        0 AS vendaAvulsaNaoLocalizavel,
                                        '5' AS codTipoCirculacaoA,
                                        '4' AS codTipoCirculacaoB,
                                        0 AS isPuramenteDigital
						                        FROM tijemcda01 AS IJE1
						                        INNER JOIN tijemcda03 AS IJE3 ON IJE1.Codigo_Publica = IJE3.Codigo_Publica AND IJE1.periodo = IJE3.Periodo AND IJE1.Periodicidade = IJE3.Periodicidade
						                        LEFT JOIN precos AS P ON IJE1.Codigo_Publica = P.Codigo_Publica AND IJE1.periodo = P.Periodo AND IJE1.Periodicidade = P.Periodicidade AND P.Ordem = 1
						                        INNER JOIN edicoes_ije E ON IJE1.codigo_publica = E.codigo_publica AND IJE1.periodo = E.periodo AND IJE1.Periodicidade = E.Periodicidade 
                                " + sqlWhere + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        (IFNULL(EdicaoDigital_BR,0) + IFNULL(EdicaoDigitalG_BR,0)) AS edicaoDigital, 
                                        (IFNULL(EdicaoDigital_EX,0) + IFNULL(EdicaoDigitalG_EX,0)) AS edicaoDigitalExterior,
							                            (IFNULL(IJE3.ParticipantePagoBr,0) + IFNULL(IJE3.ParticipanteGratuitoBr,0) + IFNULL(IJE3.ListaAssociadoPagoBr,0) + IFNULL(IJE3.ListaAssociadoGratuitoBr,0) + IFNULL(IJE3.ListaConsumidorPagoBr,0) + IFNULL(IJE3.ListaConsumidorGratuitoBr,0) + IFNULL(IJE3.ListaParticipanteBr,0)) AS TotalCirculacao1,
						                        (IFNULL(IJE3.Venda_Avulsa,0) + IFNULL(IJE3.Assinaturas,0)) AS TotalCirculacao2, 
                                        0 AS edicaoDigitalSemSobreposicao, 
                                        0 AS edicaoDigitalSemSobreposicaoExterior, 
                                        0 AS vendaAvulsaNaoLocalizavel,
                                        '5' AS codTipoCirculacaoA,
                                        '4' AS codTipoCirculacaoB,
                                        0 AS isPuramenteDigital
                                FROM tijeccda01 AS IJE1
							                    INNER JOIN tijeccda03 AS IJE3 ON IJE1.Codigo_Publica = IJE3.Codigo_Publica AND IJE1.periodo = IJE3.Periodo AND IJE1.Periodicidade = IJE3.Periodicidade
							                    LEFT JOIN precos AS P ON IJE1.Codigo_Publica = P.Codigo_Publica AND IJE1.periodo = P.Periodo AND IJE1.Periodicidade = P.Periodicidade AND P.Ordem = 1
							                    INNER JOIN edicoes_ije E ON IJE1.codigo_publica = E.codigo_publica AND IJE1.periodo = E.periodo AND IJE1.Periodicidade = E.Periodicidade			
                                " + sqlWhere + @"
                                UNION
                                SELECT " + sqlPartials + @"
                                        0 AS edicaoDigital, 
                                        0 AS edicaoDigitalExterior,
                                       (IFNULL(VendaAvulsa_Br,0) + IFNULL(VendaAtacado_Br,0) + IFNULL(VendaAvulsa_Ex,0) + IFNULL(AvulsaCasada_Br,0) + IFNULL(AvulsaVarejo_Br,0)) AS TotalCirculacao1,
			                            	   (IFNULL(AssinaPagas_Br,0) + IFNULL(AssinaAtacado_Br,0) + IFNULL(AssinaPagas_Ex,0) + IFNULL(AssinaCasada_Br,0)) AS TotalCirculacao2,	
                                        0 AS edicaoDigitalSemSobreposicao, 
                                        0 AS edicaoDigitalSemSobreposicaoExterior,
                                		   IJE3.AvulsaNaoLocalizavel_Br AS vendaAvulsaNaoLocalizavel,
                                       '1' AS codTipoCirculacaoA,
                                       '2' AS codTipoCirculacaoB,
                                        1 AS isPuramenteDigital
					                        FROM tijervpgdigital01 AS IJE1
					                        INNER JOIN tijervpgdigital03 AS IJE3 ON IJE1.Codigo_Publica = IJE3.Codigo_Publica AND IJE1.periodo = IJE3.Periodo AND IJE1.Periodicidade = IJE3.Periodicidade
					                        LEFT JOIN precos AS P ON IJE1.Codigo_Publica = P.Codigo_Publica AND IJE1.periodo = P.Periodo AND IJE1.Periodicidade = P.Periodicidade AND P.Ordem = 1
					                        INNER JOIN edicoes_ije E ON IJE1.codigo_publica = E.codigo_publica AND IJE1.periodo = E.periodo AND IJE1.Periodicidade = E.Periodicidade 
                                " + sqlWhere + @"
                                ORDER BY ano, mes, codPublicacao, edicao;";

                // Rows come back sorted by ano, mes, codPublicacao and edicao across all seven
                // branches.
                return await connection.QueryAsync<RevistasComplementarImportacao>(sqlRevistas, new { periodoInicial, periodoFinal });
            }
        }

        /// <summary>
        /// Writes one circulacao_revista_complementar row per item and returns "OK" or
        /// msgErroPadrao. Dapper binds only the members named in the anonymous object.
        /// codTipoCirculacao and the five nroEdicao/edicao pairs are therefore written from the
        /// item's values as they stand when this method is called.
        /// </summary>
        public Task<string> InsertRevistasComplementar(IEnumerable<RevistasComplementarImportacao> revistas)
        {
            string retorno = "OK";

            Parallel.ForEach(revistas, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        // Twenty-six columns, each matched by a placeholder of the same name. A
                        // column added here needs both a placeholder and a member in the parameter
                        // object.
                        string sql = @"INSERT INTO circulacao_revista_complementar (codPublicacao,codTipoCirculacao,codTipoPeriodicidade,mes,ano,mesFinal,anoFinal,idPeriodo,periodo,anoPeriodo,preco,edicaoDigital,edicaoDigitalExterior,edicaoDigitalSemSobreposicao,edicaoDigitalSemSobreposicaoExterior,vendaAvulsaNaoLocalizavel,nroEdicao1,edicao1,nroEdicao2,edicao2,nroEdicao3,edicao3,nroEdicao4,edicao4,nroEdicao5,edicao5)
                                             VALUES(@codPublicacao,
                                                    @codTipoCirculacao,
                                                    @codTipoPeriodicidade,
                                                    @mes,
                                                    @ano,
                                                    @mesFinal,
                                                    @anoFinal,
                                                    @idPeriodo,
                                                    @periodo,
                                                    @anoPeriodo,
                                                    @preco,
                                                    @edicaoDigital,
                                                    @edicaoDigitalExterior,
                                                    @edicaoDigitalSemSobreposicao,
                                                    @edicaoDigitalSemSobreposicaoExterior,
                                                    @vendaAvulsaNaoLocalizavel,
                                                    @nroEdicao1,
                                                    @edicao1,
                                                    @nroEdicao2,
                                                    @edicao2,
                                                    @nroEdicao3,
                                                    @edicao3,
                                                    @nroEdicao4,
                                                    @edicao4,
                                                    @nroEdicao5,
                                                    @edicao5
                                                    );";

                        // Commas in preco become dots before the empty-to-null step, so "12,50" is
                        // sent as "12.50". A null preco throws at Replace; the catch reports it as
                        // msgErroPadrao and that item's row is not written.
                        connection.Execute(sql, new
                        {
                            item.codPublicacao,
                            codTipoCirculacao = item.codtipoCirculacao,
                            item.codTipoPeriodicidade,
                            item.mes,
                            item.ano,
                            item.mesFinal,
                            item.anoFinal,
                            item.idPeriodo,
                            periodo = PreparaStringParaInsert(item.periodo),
                            item.anoPeriodo,
                            preco = PreparaStringParaInsert(item.preco.Replace(',', '.')),
                            item.edicaoDigital,
                            item.edicaoDigitalExterior,
                            item.edicaoDigitalSemSobreposicao,
                            item.edicaoDigitalSemSobreposicaoExterior,
                            item.vendaAvulsaNaoLocalizavel,
                            item.nroEdicao1,
                            item.edicao1,
                            item.nroEdicao2,
                            item.edicao2,
                            item.nroEdicao3,
                            item.edicao3,
                            item.nroEdicao4,
                            item.edicao4,
                            item.nroEdicao5,
                            item.edicao5
                        });
                    }
                    catch (Exception err)
                    {
                        // One bad item, such as one with a null preco, sets this result while the
                        // other items are still inserted.
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion Revistas Complementar


        #region Revistas Discriminação
        /// <summary>
        /// Reads the discrimination lists of published magazine periods in the range. Rows from
        /// ramos carry company and copy counts with flag '1'. Rows from cargos carry copies only,
        /// with empresas '0' and flag '2'. Period columns are computed as in GetRevistas.
        /// </summary>
        public async Task<IEnumerable<RevistasDiscriminacaoImportacao>> GetRevistasDiscriminacao(FiltroImportacao filtro)
        {
            var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
            var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);

            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // ORDER BY uses column positions: 14 is flagRamoEspecialidade, 4 ano, 3 mes, 1
                // codPublicacao and 10 ordem. The result is therefore sorted by flag, then year,
                // month, publication and order. Adding or moving a column in either SELECT shifts
                // these positions and changes the sort, so both SELECT lists must keep the same
                // shape. The '0' for empresas in the cargos branch keeps the two column counts
                // equal for the UNION.
                string sqlRevistas = @"SELECT DISTINCT bdImpresso.codigo_publica AS codPublicacao, 
                                                    E.periodicidade AS codTipoPeriodicidade, 
                                                    CASE E.periodicidade 
                                                    WHEN 1 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    WHEN 2 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    WHEN 3 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    WHEN 4 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    WHEN 5 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -1 MONTH)) 
                                                    WHEN 6 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -2 MONTH)) 
                                                    WHEN 7 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -3 MONTH)) 
                                                    WHEN 8 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -5 MONTH)) 
                                                    WHEN 9 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -11 MONTH)) 
                                                    WHEN 10 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -23 MONTH)) 
                                                    WHEN 11 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    END AS mes, 
                                                    CASE E.periodicidade 
                                                    WHEN 1 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    WHEN 2 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    WHEN 3 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    WHEN 4 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    WHEN 5 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -1 MONTH)) 
                                                    WHEN 6 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -2 MONTH)) 
                                                    WHEN 7 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -3 MONTH)) 
                                                    WHEN 8 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -5 MONTH)) 
                                                    WHEN 9 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -11 MONTH)) 
                                                    WHEN 10 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -23 MONTH)) 
                                                    WHEN 11 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                    END AS ano, 
                                                    RIGHT(E.Ultimo_Mes,2) AS mesFinal,  
                                                    LEFT(E.Ultimo_Mes,4) AS anoFinal,  
                                                    RIGHT(bdImpresso.periodo,2) AS idPeriodo,  
                                                    CASE E.periodicidade 
                                                    WHEN 1 THEN 'Mês' 
                                                    WHEN 2 THEN 'Mês' 
                                                    WHEN 3 THEN 'Mês' 
                                                    WHEN 4 THEN 'Mês' 
                                                    WHEN 5 THEN 'Bimestre' 
                                                    WHEN 6 THEN 'Trimestre' 
                                                    WHEN 7 THEN 'Quadrimestre' 
                                                    WHEN 8 THEN 'Semestre' 
                                                    WHEN 9 THEN 'Anual' 
                                                    WHEN 10 THEN 'Bianual' 
                                                    WHEN 11 THEN 'Indeterminada' 
                                                    END AS periodo, 
                                                    LEFT(bdImpresso.periodo,4) AS anoPeriodo, 
                                                    ordem, 
                                                    ramos AS discriminacao, 
                                                    IFNULL(empresas,0) AS empresas, 
                                                    IFNULL(exemplares,0) AS exemplares, 						
                                                    '1' AS flagRamoEspecialidade
                                FROM ramos bdImpresso 
                                INNER JOIN edicoes_ije E ON bdImpresso.codigo_publica = E.codigo_publica AND bdImpresso.periodo = E.periodo AND bdImpresso.Periodicidade = E.Periodicidade 
                                WHERE bdImpresso.periodo >= @periodoInicial AND bdImpresso.periodo <= @periodoFinal AND bdImpresso.Divulgado = 1 
                                UNION
                                SELECT DISTINCT	bdImpresso.codigo_publica AS codPublicacao, 
                                                E.periodicidade AS codTipoPeriodicidade, 
                                                CASE E.periodicidade 
                                                WHEN 1 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                WHEN 2 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                WHEN 3 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                WHEN 4 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                WHEN 5 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -1 MONTH)) 
                                                WHEN 6 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -2 MONTH)) 
                                                WHEN 7 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -3 MONTH)) 
                                                WHEN 8 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -5 MONTH)) 
                                                WHEN 9 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -11 MONTH)) 
                                                WHEN 10 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -23 MONTH)) 
                                                WHEN 11 THEN MONTH(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                END AS mes, 
                                                CASE E.periodicidade 
                                                WHEN 1 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                WHEN 2 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                WHEN 3 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                WHEN 4 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                WHEN 5 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -1 MONTH)) 
                                                WHEN 6 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -2 MONTH)) 
                                                WHEN 7 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -3 MONTH)) 
                                                WHEN 8 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -5 MONTH)) 
                                                WHEN 9 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -11 MONTH)) 
                                                WHEN 10 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL -23 MONTH)) 
                                                WHEN 11 THEN YEAR(DATE_ADD(CONCAT(LEFT(E.Ultimo_Mes,4),'-',RIGHT(E.Ultimo_Mes,2),'-01'),INTERVAL 0 MONTH)) 
                                                END AS ano, 
                                                RIGHT(E.Ultimo_Mes,2) AS mesFinal,  
                                                LEFT(E.Ultimo_Mes,4) AS anoFinal,  
                                                RIGHT(bdImpresso.periodo,2) AS idPeriodo,  
                                                CASE E.periodicidade 
                                                WHEN 1 THEN 'Mês' 
                                                WHEN 2 THEN 'Mês' 
                                                WHEN 3 THEN 'Mês' 
                                                WHEN 4 THEN 'Mês' 
                                                WHEN 5 THEN 'Bimestre' 
                                                WHEN 6 THEN 'Trimestre' 
                                                WHEN 7 THEN 'Quadrimestre' 
                                                WHEN 8 THEN 'Semestre' 
                                                WHEN 9 THEN 'Anual' 
                                                WHEN 10 THEN 'Bianual' 
                                                WHEN 11 THEN 'Indeterminada' 
                                                END AS periodo, 
                                                LEFT(bdImpresso.periodo,4) AS anoPeriodo,
                                                ordem, 
                                                cargos AS discriminacao,
                                                '0' AS empresas, 
                                                IFNULL(exemplares,0) AS exemplares, 						
                                                '2' AS flagRamoEspecialidade
                                FROM cargos bdImpresso 
                                INNER JOIN edicoes_ije E ON bdImpresso.codigo_publica = E.codigo_publica AND bdImpresso.periodo = E.periodo AND bdImpresso.Periodicidade = E.Periodicidade 
                                WHERE bdImpresso.periodo >= @periodoInicial AND bdImpresso.periodo <= @periodoFinal AND bdImpresso.Divulgado = 1 	
                                ORDER BY 14,4,3,1,10;";

                // The same period pair is bound to both branches.
                return await connection.QueryAsync<RevistasDiscriminacaoImportacao>(sqlRevistas, new { periodoInicial, periodoFinal });
            }
        }

        /// <summary>
        /// Writes each item as one circulacao_revista_discriminacao row and returns "OK" or
        /// msgErroPadrao. The row keeps the flag that separates ramos rows ('1') from cargos rows
        /// ('2'). Only periodo and discriminacao get the empty-to-null step; the counts and codes
        /// are written as read.
        /// </summary>
        public Task<string> InsertRevistasDiscriminacao(IEnumerable<RevistasDiscriminacaoImportacao> revistas)
        {
            string retorno = "OK";

            Parallel.ForEach(revistas, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        string sql = @"INSERT INTO circulacao_revista_discriminacao (codPublicacao,codTipoPeriodicidade,mes,ano,mesFinal,anoFinal,idPeriodo,periodo,anoPeriodo,flagRamoEspecialidade,ordem,discriminacao,empresas,exemplares) 
                                            VALUES(@codPublicacao,
                                                    @codTipoPeriodicidade,
                                                    @mes,
                                                    @ano,
                                                    @mesFinal,
                                                    @anoFinal,
                                                    @idPeriodo,
                                                    @periodo,
                                                    @anoPeriodo,
                                                    @flagRamoEspecialidade,
                                                    @ordem,
                                                    @discriminacao,
                                                    @empresas,
                                                    @exemplares);";

                        connection.Execute(sql, new
                        {
                            item.codPublicacao,
                            item.codTipoPeriodicidade,
                            item.mes,
                            item.ano,
                            item.mesFinal,
                            item.anoFinal,
                            item.idPeriodo,
                            periodo = PreparaStringParaInsert(item.periodo),
                            item.anoPeriodo,
                            item.flagRamoEspecialidade,
                            item.ordem,
                            discriminacao = PreparaStringParaInsert(item.discriminacao),
                            item.empresas,
                            item.exemplares
                        });
                    }
                    catch (Exception err)
                    {
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion Revistas Discriminacao


        #region Jornais Regionais Avulsa/Assinatura 
        /// <summary>
        /// Reads single-copy and subscription circulation from tijeam02 for the range, split into
        /// Sunday and Monday–Saturday counts, with the state converted to its geo code. mes and ano
        /// are cut from periodo: for "202103", right gives "03" and left gives "2021". Rows are
        /// filtered by period only, with no Divulgado condition.
        /// </summary>
        public async Task<IEnumerable<JornaisRegionaisAvulsaAssinaturaImportacao>> GetJornaisRegionaisAvulsaAssinatura(FiltroImportacao filtro)
        {
            var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
            var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);

            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // The codEstado subquery has no LIMIT 1, so a uf that appears more than once in
                // geo_uf_cods makes MySQL stop the query with an error. A uf with no match yields
                // NULL. Rows are ordered by publication only, so the periods of one publication
                // come in no defined order.
                string sqlRegionais = @"SELECT codigo_publica AS codPublicacao, 
                                           (SELECT cod_uf FROM cysatix.geo_uf_cods bdIps WHERE bdIps.uf = bdImpresso.uf) AS codEstado, 
                                            right(periodo,2) AS mes, 
                                            left(periodo,4) AS ano, 
                                            Dom_Avulsa AS domingoAvulsa,
                                            SegSab_Avulsa AS segSabAvulsa,
                                            Dom_Assinatura AS domingoAssinatura,
                                            SegSab_Assinatura AS segSabAssinatura
                                    FROM tijeam02 bdImpresso 
                                    WHERE periodo >= @periodoInicial AND periodo <= @periodoFinal
                                    ORDER BY codigo_publica;";

                return await connection.QueryAsync<JornaisRegionaisAvulsaAssinaturaImportacao>(sqlRegionais, new { periodoInicial, periodoFinal });
            }
        }

        /// <summary>
        /// Copies each item unchanged into circulacao_jornal_regional_avulsa_assinatura, one row
        /// per item, and returns "OK" or msgErroPadrao.
        /// </summary>
        public Task<string> InsertJornaisRegionaisAvulsaAssinatura(IEnumerable<JornaisRegionaisAvulsaAssinaturaImportacao> jornais)
        {
            string retorno = "OK";

            Parallel.ForEach(jornais, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        string sql = @"INSERT INTO circulacao_jornal_regional_avulsa_assinatura (codPublicacao,codEstado,mes,ano,domingoAvulsa,segSabAvulsa,domingoAssinatura,segSabAssinatura) 
                                            VALUES(@codPublicacao,
                                                    @codEstado,
                                                    @mes,
                                                    @ano,
                                                    @domingoAvulsa,
                                                    @segSabAvulsa,
                                                    @domingoAssinatura,
                                                    @segSabAssinatura);";

                        connection.Execute(sql, new
                        {
                            item.codPublicacao,
                            item.codEstado,
                            item.mes,
                            item.ano,
                            item.domingoAvulsa,
                            item.segSabAvulsa,
                            item.domingoAssinatura,
                            item.segSabAssinatura
                        });
                    }
                    catch (Exception err)
                    {
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion Jornais Regionais Avulsa/Assinatura 


        #region Jornais Regionais
        /// <summary>
        /// Reads the same tijeam02 rows and period range as GetJornaisRegionaisAvulsaAssinatura,
        /// but takes the capital and interior columns for Sunday, Monday–Saturday and
        /// Monday–Sunday. Each row holds both areas; InsertJornaisRegionais splits them.
        /// </summary>
        public async Task<IEnumerable<JornaisRegionaisImportacao>> GetJornaisRegionais(FiltroImportacao filtro)
        {
            var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
            var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);

            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // Uses the same state lookup as the avulsa/assinatura query: no LIMIT 1, and NULL
                // when nothing matches. Capital columns keep the plain names domingo, segSab and
                // segDom, while interior columns carry the Interior suffix; InsertJornaisRegionais
                // maps them by these names.
                string sqlRegionais = @"SELECT codigo_publica AS codPublicacao, 
                                           (SELECT cod_uf FROM cysatix.geo_uf_cods bdIps WHERE bdIps.uf = bdImpresso.uf) AS codEstado, 
                                            right(periodo,2) AS mes, 
                                            left(periodo,4) AS ano, 
                                            Domingo_Capital AS domingo,
                                            Domingo_Interior AS domingoInterior,
                                            SegSab_Capital AS segSab,
                                            SegSab_Interior AS segSabInterior,
                                            SegDom_Capital AS segDom,
                                            SegDom_Interior AS segDomInterior
                                    FROM tijeam02 bdImpresso 
                                    WHERE periodo >= @periodoInicial AND periodo <= @periodoFinal
                                    ORDER BY codigo_publica;";

                return await connection.QueryAsync<JornaisRegionaisImportacao>(sqlRegionais, new { periodoInicial, periodoFinal });
            }
        }

        /// <summary>
        /// Writes two circulacao_jornal_regional rows per item: one with metropolitana 'S' and the
        /// capital counts, one with 'N' and the interior counts. For example, domingo 500 with
        /// domingoInterior 200 gives a row with 'S' and 500 and a row with 'N' and 200. Returns
        /// "OK" or msgErroPadrao.
        /// </summary>
        public Task<string> InsertJornaisRegionais(IEnumerable<JornaisRegionaisImportacao> jornais)
        {
            string retorno = "OK";

            Parallel.ForEach(jornais, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        // The area flag is a literal inside each SQL text rather than a parameter,
                        // which is why there are two almost identical INSERT strings. A column
                        // added to one must be added to the other.
                        string sql = @"INSERT INTO circulacao_jornal_regional (codPublicacao,codEstado,mes,ano,metropolitana,domingo,segSab,segDom) 
                                            VALUES(@codPublicacao,
                                                    @codEstado,
                                                    @mes,
                                                    @ano,
                                                    'S',
                                                    @domingo,
                                                    @segSab,
                                                    @segDom);";

                        string insertCommandInterior = @"INSERT INTO circulacao_jornal_regional (codPublicacao,codEstado,mes,ano,metropolitana,domingo,segSab,segDom) 
                                            VALUES(@codPublicacao,
                                                    @codEstado,
                                                    @mes,
                                                    @ano,
                                                    'N',
                                                    @domingo,
                                                    @segSab,
                                                    @segDom);";

                        // Capital row first; its values are bound under their own names.
                        connection.Execute(sql, new
                        {
                            item.codPublicacao,
                            item.codEstado,
                            item.mes,
                            item.ano,
                            item.domingo,
                            item.segSab,
                            item.segDom
                        });
                        // Interior values are passed under the capital parameter names so the
                        // second INSERT can reuse @domingo, @segSab and @segDom. If this call
                        // fails, the 'S' row written just before it remains.
                        connection.Execute(insertCommandInterior, new
                        {
                            item.codPublicacao,
                            item.codEstado,
                            item.mes,
                            item.ano,
                            domingo = item.domingoInterior,
                            segSab = item.segSabInterior,
                            segDom = item.segDomInterior
                        });
                    }
                    catch (Exception err)
                    {
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion Jornais Regionais


        #region Jornais Dias da Semana
        /// <summary>
        /// Reads, per publication and period in the range, whether the sum of each weekday column
        /// is nonzero across the published tijeam01 rows of the listed Tipo_Resumo values.
        /// </summary>
        public async Task<IEnumerable<JornaisDiasDaSemanaImportacao>> GetJornaisDiasDaSemana(FiltroImportacao filtro)
        {
            var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
            var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);

            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // Grouping by codigo_publica and periodo folds all of a publication's rows in one
                // period into a single row. Each IF then turns that day's sum into a 0/1 flag. For
                // example, three rows with Domingo 0, 0 and 2 sum to 2, so domingo becomes 1,
                // while all zeros give 0. Rows are ordered by period, then publication.
                string sqlDiasDaSemana = @"SELECT 
                                            TJ.codigo_publica AS codPublicacao, 
                                            right(periodo,2) AS mes, 
                                            left(periodo,4) AS ano, 
                                            IF(SUM(Domingo)=0,0,1) AS domingo, 
                                            IF(SUM(segunda)=0,0,1) AS segunda, 
                                            IF(SUM(terca)=0,0,1) AS terca, 
                                            IF(SUM(quarta)=0,0,1) AS quarta, 
                                            IF(SUM(quinta)=0,0,1) AS quinta, 
                                            IF(SUM(sexta)=0,0,1) AS sexta, 
                                            IF(SUM(sabado)=0,0,1) AS sabado
                                    FROM tijeam01 TJ
                                    WHERE Tipo_Resumo in (0,1,2,3,4,5,20) AND
                                            periodo >= @periodoInicial AND periodo <= @periodoFinal AND Divulgado = 1 
                                    GROUP BY
                                            codigo_publica, periodo                                
                                    ORDER BY 
                                            periodo, codigo_publica;";

                return await connection.QueryAsync<JornaisDiasDaSemanaImportacao>(sqlDiasDaSemana, new { periodoInicial, periodoFinal });
            }
        }

        /// <summary>
        /// Writes each weekday-flag item as one circulacao_jornal_dias_da_semana row and returns
        /// "OK" or msgErroPadrao.
        /// </summary>
        public Task<string> InsertJornaisDiasDaSemana(IEnumerable<JornaisDiasDaSemanaImportacao> jornais)
        {
            string retorno = "OK";

            Parallel.ForEach(jornais, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        string sql = @"INSERT INTO circulacao_jornal_dias_da_semana (codPublicacao,mes,ano,domingo,segunda,terca,quarta,quinta,sexta,sabado) 
                                            VALUES(@codPublicacao,
                                                    @mes,
                                                    @ano,
                                                    @domingo,
                                                    @segunda,
                                                    @terca,
                                                    @quarta,
                                                    @quinta,
                                                    @sexta,
                                                    @sabado);";

                        connection.Execute(sql, new
                        {
                            item.codPublicacao,
                            item.mes,
                            item.ano,
                            item.domingo,
                            item.segunda,
                            item.terca,
                            item.quarta,
                            item.quinta,
                            item.sexta,
                            item.sabado
                        });
                    }
                    catch (Exception err)
                    {
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion Jornais Dias da Semana


        #region Jornal Complementar
        /// <summary>
        /// Reads newspaper cover prices per publication and period in the range straight from
        /// precos: PR_02 becomes the weekday price and PR_03 the Sunday price. No Divulgado filter
        /// applies.
        /// </summary>
        public async Task<IEnumerable<JornaisComplementarImportacao>> GetJornaisComplementar(FiltroImportacao filtro)
        {
            var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
            var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);

            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // Prices are taken from precos with no Ordem filter, unlike the magazine query, so
                // a publication with several price rows in one period yields several rows.
                string sqlComplementar = @"SELECT codigo_publica AS codPublicacao,
                                            right(periodo,2) AS mes, 
                                            left(periodo,4) AS ano,
                                            PR_02 AS precoCapaDiasUteis, 
                                            PR_03 AS precoCapaDomingo 
                                    FROM precos
                                    WHERE periodo >= @periodoInicial AND periodo <= @periodoFinal	
                                    ORDER BY codigo_publica;";

                return await connection.QueryAsync<JornaisComplementarImportacao>(sqlComplementar, new { periodoInicial, periodoFinal });
            }
        }

        /// <summary>
        /// Copies each price item into circulacao_jornal_complementar as it is. Unlike
        /// InsertRevistasComplementar, prices get no comma-to-dot or empty-to-null step, so they
        /// are sent in whatever form the item holds.
        /// </summary>
        public Task<string> InsertJornaisComplementar(IEnumerable<JornaisComplementarImportacao> jornais)
        {
            string retorno = "OK";

            Parallel.ForEach(jornais, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        string sql = @"INSERT INTO circulacao_jornal_complementar (codPublicacao,mes,ano,precoCapaDiasUteis,precoCapaDomingo) 
                                            VALUES(@codPublicacao,
                                                    @mes,
                                                    @ano,
                                                    @precoCapaDiasUteis,
                                                    @precoCapaDomingo);";

                        connection.Execute(sql, new
                        {
                            item.codPublicacao,
                            item.mes,
                            item.ano,
                            item.precoCapaDiasUteis,
                            item.precoCapaDomingo
                        });
                    }
                    catch (Exception err)
                    {
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }
        #endregion Jornal Complementar


        #region Jornais
        /// <summary>
        /// Reads the per-weekday circulation rows of tijeam01 for published periods in the range.
        /// Each row is joined to publicacoes for its type and name and carries derived
        /// circulation-type and digital-edition codes.
        /// </summary>
        public async Task<IEnumerable<JornaisImportacao>> GetJornais(FiltroImportacao filtro)
        {
            var periodoInicial = GetPeriodo(filtro.MesInicial, filtro.AnoInicial);
            var periodoFinal = GetPeriodo(filtro.MesFinal, filtro.AnoFinal);

            using (IDbConnection connection = BaseRepository.ConnectionMySQLQuavomex())
            {
                // For codigo_TipoPub 11, the name is cut at the first ' - E', so "Diario - Edicao
                // Norte" becomes "Diario"; a name without that text stays whole. codTipoCirculacao
                // is VAvulsa_Assina plus one, so 0 becomes 1, and the same value is returned as
                // codTipoCirculacaoAlterado. edicaoDigital is edicaoDigital_BR_EX plus 6, so 1
                // becomes 7. The INNER JOIN drops rows whose publication is missing from
                // publicacoes.
                string sqlJornais = @"SELECT TJ.codigo_publica AS codPublicacao, 
                                            codigo_TipoPub AS codTipoPublicacao, 
                                            CASE
											    WHEN codigo_TipoPub = 11 THEN SUBSTRING_INDEX(nome_publica, ' - E', 1)
											    ELSE nome_publica
 											END AS nomePublicacao, 
                                            VAvulsa_Assina+1 AS codTipoCirculacao,
                                            VAvulsa_Assina+1 AS codTipoCirculacaoAlterado,
                                            Tipo_Resumo AS tipoResumo, 
                                            periodo, 
                                            right(periodo,2) AS mes, 
                                            left(periodo,4) AS ano,
                                            TJ.domingo,
                                            TJ.segunda,
                                            TJ.terca,
                                            TJ.quarta,
                                            TJ.quinta,
                                            TJ.sexta,
                                            TJ.sabado,
                                            edicaoDigital_BR_EX+6 AS edicaoDigital
                                    FROM tijeam01 TJ
                                    INNER JOIN publicacoes P ON P.codigo_publica = TJ.codigo_publica
                                    WHERE Tipo_Resumo in (0,1,2,3,4,5,20) AND Divulgado = 1     	   
                                            AND periodo >= @periodoInicial AND periodo <= @periodoFinal  
                                    ORDER BY periodo, nomePublicacao DESC, codPublicacao DESC, tipo_resumo, codTipoCirculacao;";

                return await connection.QueryAsync<JornaisImportacao>(sqlJornais, new { periodoInicial, periodoFinal });
            }
        }

        /// <summary>
        /// Writes one circulacao_jornal row per item and returns "OK" or msgErroPadrao. The written
        /// type comes from codTipoCirculacaoAlterado, so a value set on that member after
        /// GetJornais reaches the table, while codTipoCirculacao itself is not written.
        /// codTipoMovimento is written from the item as it stands, since GetJornais selects no
        /// column by that name.
        /// </summary>
        public Task<string> InsertJornais(IEnumerable<JornaisImportacao> jornais)
        {
            string retorno = "OK";

            Parallel.ForEach(jornais, item =>
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        string sql = @"INSERT INTO circulacao_jornal (codPublicacao,codTipoCirculacao,codTipoMovimento,mes,ano,domingo,segunda,terca,quarta,quinta,sexta,sabado) 
                                            VALUES(@codPublicacao,
                                                    @codTipoCirculacao,
                                                    @codTipoMovimento,
                                                    @mes,
                                                    @ano,
                                                    @domingo,
                                                    @segunda,
                                                    @terca,
                                                    @quarta,
                                                    @quinta,
                                                    @sexta,
                                                    @sabado);";

                        // The weekday members are bound by their own names and must match the
                        // placeholders in the SQL above.
                        connection.Execute(sql, new
                        {
                            item.codPublicacao,
                            codTipoCirculacao = item.codTipoCirculacaoAlterado,
                            item.codTipoMovimento,
                            item.mes,
                            item.ano,
                            item.domingo,
                            item.segunda,
                            item.terca,
                            item.quarta,
                            item.quinta,
                            item.sexta,
                            item.sabado
                        });
                    }
                    catch (Exception err)
                    {
                        retorno = msgErroPadrao;
                    }
                }
            });

            return Task.FromResult(retorno);
        }

        /// <summary>
        /// Rebuilds the publicacao, mediaplanner and mediaplanner2 indexes of the five newspaper
        /// tables in one batch and returns "OK" or a fixed error text. The mediaplanner indexes
        /// lead with ano and mes and the mediaplanner2 indexes with codPublicacao, so both period
        /// lookups and publication lookups have a matching leading column.
        /// </summary>
        public async Task<string> JornaisIndex()
        {
            string retorno = "OK";

            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                try
                {
                    // Each table goes through DISABLE KEYS, then DROP INDEX and ADD INDEX for each
                    // of the three indexes, then ENABLE KEYS. Every DROP INDEX expects its index
                    // to exist. MySQL stops the batch at the first failing statement, and ALTER
                    // TABLE commits implicitly, so earlier changes keep their new state. A failing
                    // ADD INDEX leaves its index dropped.
                    string sql = @"
                                    ALTER TABLE circulacao_jornal DISABLE KEYS;

                                    ALTER TABLE circulacao_jornal DROP INDEX publicacao;
                                    ALTER TABLE circulacao_jornal ADD INDEX publicacao (codPublicacao);

                                    ALTER TABLE circulacao_jornal DROP INDEX mediaplanner;
                                    ALTER TABLE circulacao_jornal ADD INDEX mediaplanner (ano,mes,codPublicacao,codTipoCirculacao,codTipoMovimento);

                                    ALTER TABLE circulacao_jornal DROP INDEX mediaplanner2;
                                    ALTER TABLE circulacao_jornal ADD INDEX mediaplanner2 (codPublicacao,ano,mes,codTipoCirculacao,codTipoMovimento);

                                    ALTER TABLE circulacao_jornal ENABLE KEYS;


                                    ALTER TABLE circulacao_jornal_complementar DISABLE KEYS;

                                    ALTER TABLE circulacao_jornal_complementar DROP INDEX publicacao;
                                    ALTER TABLE circulacao_jornal_complementar ADD INDEX publicacao (codPublicacao);

                                    ALTER TABLE circulacao_jornal_complementar DROP INDEX mediaplanner;
                                    ALTER TABLE circulacao_jornal_complementar ADD INDEX mediaplanner (ano,mes,codPublicacao);

                                    ALTER TABLE circulacao_jornal_complementar DROP INDEX mediaplanner2;
                                    ALTER TABLE circulacao_jornal_complementar ADD INDEX mediaplanner2 (codPublicacao,ano,mes);

                                    ALTER TABLE circulacao_jornal_complementar ENABLE KEYS;


                                    ALTER TABLE circulacao_jornal_dias_da_semana DISABLE KEYS;

                                    ALTER TABLE circulacao_jornal_dias_da_semana DROP INDEX publicacao;
                                    ALTER TABLE circulacao_jornal_dias_da_semana ADD INDEX publicacao (codPublicacao);

                                    ALTER TABLE circulacao_jornal_dias_da_semana DROP INDEX mediaplanner;
                                    ALTER TABLE circulacao_jornal_dias_da_semana ADD INDEX mediaplanner (ano,mes,codPublicacao);

                                    ALTER TABLE circulacao_jornal_dias_da_semana DROP INDEX mediaplanner2;
                                    ALTER TABLE circulacao_jornal_dias_da_semana ADD INDEX mediaplanner2 (codPublicacao,ano,mes);

                                    ALTER TABLE circulacao_jornal_dias_da_semana ENABLE KEYS;


                                    ALTER TABLE circulacao_jornal_regional DISABLE KEYS;

                                    ALTER TABLE circulacao_jornal_regional DROP INDEX publicacao;
                                    ALTER TABLE circulacao_jornal_regional ADD INDEX publicacao (codPublicacao);

                                    ALTER TABLE circulacao_jornal_regional DROP INDEX mediaplanner;
                                    ALTER TABLE circulacao_jornal_regional ADD INDEX mediaplanner (ano,mes,codPublicacao,codEstado);

                                    ALTER TABLE circulacao_jornal_regional DROP INDEX mediaplanner2;
                                    ALTER TABLE circulacao_jornal_regional ADD INDEX mediaplanner2 (codPublicacao,ano,mes,codEstado);

                                    ALTER TABLE circulacao_jornal_regional ENABLE KEYS;


                                    ALTER TABLE circulacao_jornal_regional_avulsa_assinatura DISABLE KEYS;

                                    ALTER TABLE circulacao_jornal_regional_avulsa_assinatura DROP INDEX publicacao;
                                    ALTER TABLE circulacao_jornal_regional_avulsa_assinatura ADD INDEX publicacao (codPublicacao);

                                    ALTER TABLE circulacao_jornal_regional_avulsa_assinatura DROP INDEX mediaplanner;
                                    ALTER TABLE circulacao_jornal_regional_avulsa_assinatura ADD INDEX mediaplanner (ano,mes,codPublicacao,codEstado);

                                    ALTER TABLE circulacao_jornal_regional_avulsa_assinatura DROP INDEX mediaplanner2;
                                    ALTER TABLE circulacao_jornal_regional_avulsa_assinatura ADD INDEX mediaplanner2 (codPublicacao,ano,mes,codEstado);

                                    ALTER TABLE circulacao_jornal_regional_avulsa_assinatura ENABLE KEYS;";

                    // ExecuteAsync sends the whole text as one command, so the connection from
                    // ConnectionMySQL must accept several statements per command.
                    await connection.ExecuteAsync(sql);
                }
                catch (Exception err)
                {
                    // The exception details are not kept; the caller receives only this fixed
                    // text.
                    retorno = "Erro ao recriar index falar com o TI";
                }
            }

            return retorno;
        }

        /// <summary>
        /// Performs the same rebuild as JornaisIndex for the three magazine tables. Their indexes
        /// add anoFinal, mesFinal and codTipoPeriodicidade. Each widest mediaplanner index ends
        /// with columns specific to its table: metropolitana and codEstado for circulacao_revista,
        /// codTipoCirculacao for the complementar table, and flagRamoEspecialidade and ordem for
        /// the discriminacao table.
        /// </summary>
        public async Task<string> RevistasIndex()
        {
            string retorno = "OK";

            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                try
                {
                    // Same per-table order and failure behaviour as the newspaper batch: a missing
                    // index makes its DROP fail and ends the batch at that point, with earlier
                    // tables already altered.
                    string sql = @"
                                    ALTER TABLE circulacao_revista DISABLE KEYS;

                                    ALTER TABLE circulacao_revista DROP INDEX publicacao;
                                    ALTER TABLE circulacao_revista ADD INDEX publicacao (codPublicacao);

                                    ALTER TABLE circulacao_revista DROP INDEX mediaplanner;
                                    ALTER TABLE circulacao_revista ADD INDEX mediaplanner (ano,anoFinal,mes,mesFinal,codPublicacao,codTipoPeriodicidade,codTipoCirculacao,metropolitana,codEstado);

                                    ALTER TABLE circulacao_revista DROP INDEX mediaplanner2;
                                    ALTER TABLE circulacao_revista ADD INDEX mediaplanner2 (codPublicacao,ano,mes,anoFinal,mesFinal,codTipoPeriodicidade);

                                    ALTER TABLE circulacao_revista ENABLE KEYS;


                                    ALTER TABLE circulacao_revista_complementar DISABLE KEYS;

                                    ALTER TABLE circulacao_revista_complementar DROP INDEX publicacao;
                                    ALTER TABLE circulacao_revista_complementar ADD INDEX publicacao (codPublicacao);

                                    ALTER TABLE circulacao_revista_complementar DROP INDEX mediaplanner;
                                    ALTER TABLE circulacao_revista_complementar ADD INDEX mediaplanner (ano,anoFinal,mes,mesFinal,codPublicacao,codTipoPeriodicidade,codTipoCirculacao);

                                    ALTER TABLE circulacao_revista_complementar DROP INDEX mediaplanner2;
                                    ALTER TABLE circulacao_revista_complementar ADD INDEX mediaplanner2 (codPublicacao,ano,mes,anoFinal,mesFinal,codTipoPeriodicidade);

                                    ALTER TABLE circulacao_revista_complementar ENABLE KEYS;


                                    ALTER TABLE circulacao_revista_discriminacao DISABLE KEYS;

                                    ALTER TABLE circulacao_revista_discriminacao DROP INDEX publicacao;
                                    ALTER TABLE circulacao_revista_discriminacao ADD INDEX publicacao (codPublicacao);

                                    ALTER TABLE circulacao_revista_discriminacao DROP INDEX mediaplanner;
                                    ALTER TABLE circulacao_revista_discriminacao ADD INDEX mediaplanner (ano,anoFinal,mes,mesFinal,codPublicacao,codTipoPeriodicidade,flagRamoEspecialidade,ordem);

                                    ALTER TABLE circulacao_revista_discriminacao DROP INDEX mediaplanner2;
                                    ALTER TABLE circulacao_revista_discriminacao ADD INDEX mediaplanner2 (codPublicacao,ano,mes,anoFinal,mesFinal,codTipoPeriodicidade);

                                    ALTER TABLE circulacao_revista_discriminacao ENABLE KEYS;";

                    await connection.ExecuteAsync(sql);
                }
                catch (Exception err)
                {
                    retorno = "Erro ao recriar index falar com o TI";
                }
            }

            // "OK" means every statement in the batch ran; any failure yields the fixed text
            // instead.
            return retorno;
        }
        #endregion Jornais
    }
}
