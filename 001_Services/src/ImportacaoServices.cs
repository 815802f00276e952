/*
 * Copies data from source queries into destination tables, with one service method per dataset,
 * and supplies the option lists for the import filter screen. Each import method reads rows from
 * the repository and, only if any came back, clears the destination table and then inserts the
 * rows. After each step it checks that the repository returned the string "OK". The first step
 * that returns anything else ends the method with that text, and any exception becomes its
 * message, so callers get "OK", the no-data message or an error text instead of an exception.
 * Whole reloads use TruncateTable, while the filtered datasets pass the same filtro to both the
 * read and the delete.
 */
using Entities.Intranet.Importacao;
using Repository;
using Services.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Services
{
    public class ImportacaoServices
    {
        /// <summary>
        /// Created once per service instance and shared by every import method; the service holds
        /// no other state that changes.
        /// </summary>
        private readonly ImportacaoRepository _importacaoRepository;
        /// <summary>
        /// Returned when the source read yields null or no rows; in that case no table is touched,
        /// so an empty read never clears data already loaded.
        /// </summary>
        private readonly string msgPadraoSemResultado = "Não foi encontrado dados para o filtro selecionado!";

        public ImportacaoServices()
        {
            _importacaoRepository = new ImportacaoRepository();
        }

        /// <summary>
        /// Builds the option lists for the filter form; nothing is awaited, so the returned task is
        /// already complete.
        /// </summary>
        public async Task<FiltrosImportacao> GetFiltros()
        {
            FiltrosImportacao filtros = new FiltrosImportacao();
            // Month numbers as strings, without leading zeros.
            List<string> mes = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12" };
            List<string> ano = new List<string>();
            // Adds one entry per year from 2010 up to and including the current year of the server
            // clock, so the list grows by one each new year.
            for (int i = 2010; i <= DateTime.Now.Year; i++)
            {
                ano.Add(i.ToString());
            }

            // The same list instance backs both the initial and the final month choices, and
            // likewise for the years below, so a change to one list shows up in both.
            filtros.MesInicial = mes;
            filtros.MesFinal = mes;

            filtros.AnoInicial = ano;
            filtros.AnoFinal = ano;

            // Fixed labels for the import type choice.
            filtros.TipoImportacao = new List<string>() { "Tudo", "Filiados e Publicações", "Jornais e Revistas", "Jornais", "Revistas" };
            return filtros;
        }

        /// <summary>
        /// Reloads the affiliate data: reads every affiliate row, then empties both affiliate
        /// tables before inserting.
        /// </summary>
        public async Task<string> Filiados(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var filiados = await _importacaoRepository.GetFiliados();
                // Count() enumerates the sequence; null and empty both fall through to the no-data
                // message.
                if (filiados != null && filiados.Count() > 0)
                {
                    // Both tables are truncated before the insert, so rows from an earlier load
                    // are not duplicated; if the second truncate fails, the first table is already
                    // empty when the error text is returned.
                    retorno = await _importacaoRepository.TruncateTable("filiado_impresso");
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.TruncateTable("filiado_consumo");
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    // The method reports "OK" only after both truncates and the insert have each
                    // returned "OK".
                    retorno = await _importacaoRepository.InsertFiliados(filiados);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                // Any exception from reading, truncating or inserting comes back as its message
                // text instead of propagating.
                return e.Message;
            }

        }

        /// <summary>
        /// Reloads publications and then rebuilds the association table derived from them; the
        /// association step runs only after the publication insert has returned "OK".
        /// </summary>
        public async Task<string> Pubicacoes(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var publicacoes = await _importacaoRepository.GetPublicacoes();
                if (publicacoes != null && publicacoes.Count() > 0)
                {
                    retorno = await _importacaoRepository.TruncateTable("publicacao");
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertPublicacoes(publicacoes);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    // The association rows are computed in memory from the same publication list
                    // just inserted, not read back from the database.
                    var associativaJornais = Helpers.Importacao.PreparaAssociativaJornais(publicacoes);

                    // This table is truncated only after the publications were inserted, so a
                    // failed publication load leaves the existing associations in place.
                    retorno = await _importacaoRepository.TruncateTable("associativa_jornal_circulacao");
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertAssociativaJornais(associativaJornais);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }
                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Replaces magazine circulation for the selected filter: reads rows with filtro and
        /// deletes from the target table only when the read returned rows.
        /// </summary>
        public async Task<string> Revistas(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var revistas = await _importacaoRepository.GetRevistas(filtro);
                if (revistas != null && revistas.Count() > 0)
                {
                    // Unlike the truncates, this delete receives the filtro, so the same filter
                    // drives both the rows read and the delete.
                    retorno = await _importacaoRepository.DeleteTable("circulacao_revista", filtro);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertRevistas(revistas);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }
        /// <summary>
        /// Same flow as Revistas, with a preparation pass over the rows before anything is deleted.
        /// </summary>
        public async Task<string> RevistasComplementar(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var revistas = await _importacaoRepository.GetRevistasComplementar(filtro);
                if (revistas != null && revistas.Count() > 0)
                {
                    // Preparation runs before the delete, so an exception thrown here reaches the
                    // catch while the target table is still untouched.
                    revistas = Helpers.Importacao.PreparaRevistasComplementar(revistas);

                    retorno = await _importacaoRepository.DeleteTable("circulacao_revista_complementar", filtro);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertRevistasComplementar(revistas);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Same read, delete-with-filtro, insert sequence as Revistas, for
        /// circulacao_revista_discriminacao, with no preparation step.
        /// </summary>
        public async Task<string> RevistasDiscriminacao(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var revistas = await _importacaoRepository.GetRevistasDiscriminacao(filtro);
                if (revistas != null && revistas.Count() > 0)
                {
                    retorno = await _importacaoRepository.DeleteTable("circulacao_revista_discriminacao", filtro);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertRevistasDiscriminacao(revistas);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }
        /// <summary>
        /// Same read, delete-with-filtro, insert sequence, for
        /// circulacao_jornal_regional_avulsa_assinatura.
        /// </summary>
        public async Task<string> JornaisRegionaisAvulsaAssinatura(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var jornais = await _importacaoRepository.GetJornaisRegionaisAvulsaAssinatura(filtro);
                if (jornais != null && jornais.Count() > 0)
                {
                    retorno = await _importacaoRepository.DeleteTable("circulacao_jornal_regional_avulsa_assinatura", filtro);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertJornaisRegionaisAvulsaAssinatura(jornais);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }
        /// <summary>
        /// Same read, delete-with-filtro, insert sequence, for circulacao_jornal_regional.
        /// </summary>
        public async Task<string> JornaisRegionais(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var jornais = await _importacaoRepository.GetJornaisRegionais(filtro);
                if (jornais != null && jornais.Count() > 0)
                {

                    retorno = await _importacaoRepository.DeleteTable("circulacao_jornal_regional", filtro);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertJornaisRegionais(jornais);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Same read, delete-with-filtro, insert sequence, for circulacao_jornal_dias_da_semana.
        /// </summary>
        public async Task<string> JornaisDiasDaSemana(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var jornais = await _importacaoRepository.GetJornaisDiasDaSemana(filtro);
                if (jornais != null && jornais.Count() > 0)
                {
                    retorno = await _importacaoRepository.DeleteTable("circulacao_jornal_dias_da_semana", filtro);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertJornaisDiasDaSemana(jornais);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Same read, delete-with-filtro, insert sequence, for circulacao_jornal_complementar.
        /// </summary>
        public async Task<string> JornaisComplementar(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var jornais = await _importacaoRepository.GetJornaisComplementar(filtro);
                if (jornais != null && jornais.Count() > 0)
                {
                    retorno = await _importacaoRepository.DeleteTable("circulacao_jornal_complementar", filtro);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertJornaisComplementar(jornais);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Same sequence for circulacao_jornal, with PreparaJornais applied to the rows before the
        /// delete so a failure there leaves the table intact.
        /// </summary>
        public async Task<string> Jornais(FiltroImportacao filtro)
        {
            try
            {
                var retorno = string.Empty;

                var jornais = await _importacaoRepository.GetJornais(filtro);
                if (jornais != null && jornais.Count() > 0)
                {
                    jornais = Helpers.Importacao.PreparaJornais(jornais);

                    retorno = await _importacaoRepository.DeleteTable("circulacao_jornal", filtro);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    retorno = await _importacaoRepository.InsertJornais(jornais);
                    if (retorno != "OK")
                    {
                        return retorno;
                    }

                    return "OK";
                }

                return msgPadraoSemResultado;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        /// <summary>
        /// Runs the repository's newspaper index operation; there is no status string to check, so
        /// "OK" means only that no exception was thrown.
        /// </summary>
        public async Task<string> JornaisIndex()
        {
            try
            {
                await _importacaoRepository.JornaisIndex();

                return "OK";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Magazine counterpart of JornaisIndex; "OK" likewise means only that the repository call
        /// did not throw.
        /// </summary>
        public async Task<string> RevistasIndex()
        {
            try
            {
                await _importacaoRepository.RevistasIndex();

                return "OK";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
}
