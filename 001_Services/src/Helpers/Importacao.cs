/*
 * Static helpers that reshape imported newspaper and magazine rows before they are stored.
 * PreparaAssociativaJornais keeps publications with selected type codes and counts their active
 * weekdays. PreparaJornais normalises names, walks rows grouped by name and period, derives a
 * movement code for each row and, for periods after 201506, filters rows or moves and duplicates
 * type 11 rows onto a companion code. PreparaRevistasComplementar collapses each publication,
 * month and year into two rows with up to five edition slots. The methods share no state, and the
 * last two modify and return the input objects they receive.
 */
using Entities.Intranet.Importacao;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Services.Helpers
{
    public class Importacao
    {


        /// <summary>
        /// Returns one association per qualifying publication with its weekday count; publications
        /// that run on no day are dropped.
        /// </summary>
        public static IEnumerable<AssociativaJornaisImportacao> PreparaAssociativaJornais(IEnumerable<PublicacaoImportacao> publicacoes)
        {
            var associativa = new List<AssociativaJornaisImportacao>();
            foreach (var publicacao in publicacoes)
            {

                var qtdeDias = 0;
                // Only type codes 1, 3, 5, 7 and 11 reach the day count; any other code skips to
                // the next publication.
                switch (publicacao.Codigo_TipoPub)
                {
                    case 1: case 3: case 5: case 7: case 11: 
                        break;
                    default: 
                        continue;

                }
                // A day counts as active when its field is -1. For example, Domingo and Sabado at
                // -1 with the rest 0 gives QtdeDias 2.
                qtdeDias = publicacao.Domingo == -1 ? qtdeDias + 1 : qtdeDias;
                qtdeDias = publicacao.Segunda == -1 ? qtdeDias + 1 : qtdeDias;
                qtdeDias = publicacao.Terca == -1 ? qtdeDias + 1 : qtdeDias;
                qtdeDias = publicacao.Quarta == -1 ? qtdeDias + 1 : qtdeDias;
                qtdeDias = publicacao.Quinta == -1 ? qtdeDias + 1 : qtdeDias;
                qtdeDias = publicacao.Sexta == -1 ? qtdeDias + 1 : qtdeDias;
                qtdeDias = publicacao.Sabado == -1 ? qtdeDias + 1 : qtdeDias;

                if (qtdeDias > 0)
                {
                    associativa.Add( new AssociativaJornaisImportacao() { Codigo_Publica = publicacao.Codigo_Publica, QtdeDias = qtdeDias});
                }
            }
            return associativa;
        }

        /// <summary>
        /// Splits accented characters with FormD and drops the combining marks, so "São" becomes
        /// "Sao". Null, empty and whitespace-only input is returned unchanged.
        /// </summary>
        static string RemoverAcentos(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto)) return texto;
            texto = texto.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();

            foreach (var c in texto)
            {
                var uc = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);
                if (uc != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        public static IEnumerable<JornaisImportacao> PreparaJornais(IEnumerable<JornaisImportacao> jornais)
        {
            var ajustados = new List<JornaisImportacao>();
            foreach (var r in jornais)
            {
                // Names become accent-free and lowercase on the input objects themselves, so
                // "Revista" and "revista" fall into one group below.
                r.nomePublicacao = RemoverAcentos(r.nomePublicacao).ToLower();
                ajustados.Add(r);
            }

            var revistas = new List<JornaisImportacao>();
            // Each distinct name and period pair is visited once, ordered by name and then period.
            // The inner loop walks every row of that pair, so rows keep their input order within a
            // group.
            foreach(var item in ajustados.GroupBy(g => new { g.nomePublicacao, g.periodo}).Select(s => s.First()).OrderBy(o=> o.nomePublicacao).ThenBy(t=> t.periodo))
            {
                // Code of the first non-11 row in the group. It is null when the group has only
                // type 11 rows, and those rows then keep their own code.
                var revistaComplementar = ajustados.Where(w => w.nomePublicacao == item.nomePublicacao && w.periodo == item.periodo).FirstOrDefault(f => f.codTipoPublicacao != 11)?.codPublicacao;
                foreach (var revista in ajustados.Where(w => w.nomePublicacao == item.nomePublicacao && w.periodo == item.periodo))
                {

                    // Movement code: tipoResumo 0 gives 8 when codTipoCirculacao is 1 and 7
                    // otherwise, then 5 if edicaoDigital is 7; tipoResumo 20 gives 6; any other
                    // tipoResumo is copied. For example, tipoResumo 0, circulation 2 and
                    // edicaoDigital 7 ends with movement 5.
                    if (revista.tipoResumo == 0)
                    {
                        if (revista.codTipoCirculacao == 1)
                            revista.codTipoMovimento = 8;
                        else
                            revista.codTipoMovimento = 7;
                        if (revista.edicaoDigital == 7)
                            revista.codTipoMovimento = 5;

                        // For tipoResumo 0 the altered circulation copies edicaoDigital, which the
                        // type 11 branch compares with 6.
                        revista.codTipoCirculacaoAlterado = revista.edicaoDigital;

                    }
                    else if (revista.tipoResumo == 20)
                    {
                        revista.codTipoMovimento = 6;
                        revista.codTipoCirculacaoAlterado = 1;
                    }
                    else revista.codTipoMovimento = revista.tipoResumo;
                    //periodos posteriores a junho/2015
                    if (revista.periodo > 201506)
                    {
                        //1.	Se for digital (digital, descontada sobreposição) exterior ou digital controlada, edição digital, vai para complementar na mesma linha do impresso;
                        if (revista.tipoResumo == 0 || revista.tipoResumo == 20 || ((revista.tipoResumo == 5 || revista.tipoResumo == 4) && revista.codTipoCirculacao == 1))
                        {
                            // Every type 11 row leaves through a continue below and is added once
                            // or twice. The checks run in order, so the first match decides.
                            if(revista.codTipoPublicacao == 11)
                            {
                                //Não incluir digital exterior da revista complementar
                                if (revista.tipoResumo == 4 || revista.tipoResumo == 5)
                                {
                                    // Type 11 rows with tipoResumo 4 or 5 keep their own code.
                                    revistas.Add(revista);
                                    continue;
                                }
                                //INSERIR Digital da Complementar ALTERAR CODPUB para o código do JORNAL
                                if (revista.codTipoCirculacaoAlterado == 6 && revista.codTipoMovimento == 8)
                                {
                                    // Falls back to the row's own code when the group has no
                                    // non-11 row.
                                    revista.codPublicacao = revistaComplementar ?? revista.codPublicacao;
                                    revistas.Add(revista);
                                    continue;
                                }

                                //Se for complementar controlada separar as duas circulações nas duas linhas 1ª linha papel 

                                if (revista.tipoResumo == 20 && revista.codTipoCirculacao == 1)
                                {
                                    // Adds the same row twice: the original on its own code, then,
                                    // when a companion exists, a copy on the companion's code.
                                    revista.codTipoCirculacaoAlterado = 1;
                                    revistas.Add(revista);
                                    //caso seja controlada separar as duas circulações em duas linhas distintas 2a linha digital
                                    if (revistaComplementar.HasValue)
                                    {
                                        // A separate object is built so it can carry the companion
                                        // code while the first row keeps its own.
                                        var controlada = new JornaisImportacao(revista);
                                        controlada.codPublicacao = revistaComplementar.Value;
                                        revistas.Add(controlada);
                                    }

                                    continue;
                                }

                                // Other type 11 rows are added only as a new object on the
                                // companion code, or on their own code when there is no companion;
                                // the row itself is not added.
                                var complementar = new JornaisImportacao(revista);
                                complementar.codPublicacao = revistaComplementar ?? revista.codPublicacao;
                                revistas.Add(complementar);
                                continue;
                            }

                            // Of the non-11 rows that reach here, only tipoResumo 4 is kept;
                            // tipoResumo 0, 20 and 5 are left out of the output.
                            if(revista.tipoResumo == 4)
                            revistas.Add(revista);

                            continue;
                        }

                    }

                    // Rows up to 201506, and later rows outside that digital set, are added with
                    // their derived movement code.
                    revistas.Add(revista);


                }

            }

            return revistas;

        }


        /// <summary>
        /// Builds two rows per publication, mesFinal and anoFinal. The group's first row gets
        /// codtipoCirculacaoA and the TotalCirculacao1 values; a new row gets codtipoCirculacaoB
        /// and the TotalCirculacao2 values, with the digital fields and vendaAvulsaNaoLocalizavel
        /// left at zero.
        /// </summary>
        public static IEnumerable<RevistasComplementarImportacao> PreparaRevistasComplementar(IEnumerable<RevistasComplementarImportacao> revistas)
        {
            var revistasList = new List<RevistasComplementarImportacao>();

            //Separa por publicação/mes/ano
            foreach (var item in revistas.GroupBy(g => new { g.codPublicacao, g.mesFinal, g.anoFinal }).Select(s => s.First()))
            {
                // This is the group's first input object, not a copy, so the changes below also
                // show in the caller's sequence.
                var dadosRevista = item;
                dadosRevista.codtipoCirculacao = dadosRevista.codtipoCirculacaoA;

                var revistaInsert = new RevistasComplementarImportacao()
                {
                    isPuramenteDigital = dadosRevista.isPuramenteDigital,
                    codPublicacao = dadosRevista.codPublicacao,
                    codtipoCirculacao = dadosRevista.codtipoCirculacaoB,
                    codTipoPeriodicidade = dadosRevista.codTipoPeriodicidade,
                    mes = dadosRevista.mes,
                    ano = dadosRevista.ano,
                    mesFinal = dadosRevista.mesFinal,
                    anoFinal = dadosRevista.anoFinal,
                    idPeriodo = dadosRevista.idPeriodo,
                    periodo = dadosRevista.periodo,
                    anoPeriodo = dadosRevista.anoPeriodo,
                    preco = dadosRevista.preco,
                    edicaoDigital = 0,
                    edicaoDigitalExterior = 0,
                    edicaoDigitalSemSobreposicao = 0,
                    edicaoDigitalSemSobreposicaoExterior = 0,
                    //Venda Avulsa Não Localizável
                    vendaAvulsaNaoLocalizavel = 0
                };

                // numero is the one-based slot for the next edition in edition order. Editions
                // past the fifth fill no slot but still count toward the unlocatable sales
                // average.
                var numero = 1;
                var vendaNaolocalizavel = 0;
                var qtdEdicoes = 0;
                //Busca todas as edições da mesma revista
                foreach (var edicao in revistas
                .Where(w => w.codPublicacao == dadosRevista.codPublicacao && w.mesFinal == dadosRevista.mesFinal && w.anoFinal == dadosRevista.anoFinal).OrderBy(o => o.edicao))
                {
                    switch (numero)
                    {
                        case 1:
                            dadosRevista.nroEdicao1 = edicao.edicao;
                            dadosRevista.edicao1 = edicao.TotalCirculacao1;
                            revistaInsert.nroEdicao1 = edicao.edicao;
                            revistaInsert.edicao1 = edicao.TotalCirculacao2;
                            break;
                        case 2:
                            dadosRevista.nroEdicao2 = edicao.edicao;
                            dadosRevista.edicao2 = edicao.TotalCirculacao1;
                            revistaInsert.nroEdicao2 = edicao.edicao;
                            revistaInsert.edicao2 = edicao.TotalCirculacao2;
                            break;
                        case 3:
                            dadosRevista.nroEdicao3 = edicao.edicao;
                            dadosRevista.edicao3 = edicao.TotalCirculacao1;
                            revistaInsert.nroEdicao3 = edicao.edicao;
                            revistaInsert.edicao3 = edicao.TotalCirculacao2;
                            break;
                        case 4:
                            dadosRevista.nroEdicao4 = edicao.edicao;
                            dadosRevista.edicao4 = edicao.TotalCirculacao1;
                            revistaInsert.nroEdicao4 = edicao.edicao;
                            revistaInsert.edicao4 = edicao.TotalCirculacao2;
                            break;
                        case 5:
                            dadosRevista.nroEdicao5 = edicao.edicao;
                            dadosRevista.edicao5 = edicao.TotalCirculacao1;
                            revistaInsert.nroEdicao5 = edicao.edicao;
                            revistaInsert.edicao5 = edicao.TotalCirculacao2;
                            break;
                        default:
                            break;

                    }

                    //Venda Avulsa Não Localizável
                    vendaNaolocalizavel += edicao.vendaAvulsaNaoLocalizavel;
                    // Only editions with positive unlocatable sales count toward the divisor.
                    qtdEdicoes = edicao.vendaAvulsaNaoLocalizavel > 0 ? qtdEdicoes + 1 : qtdEdicoes;
                    numero++;
                }

                //Venda Avulsa Não Localizável
                if (vendaNaolocalizavel > 0)
                {
                    // Averages over contributing editions, rounds with Math.Round (to even on .5)
                    // and converts to short. For example, editions with 30, 0 and 15 give 45 / 2 =
                    // 22.5, stored as 22. Only the first row gets this value.
                    dadosRevista.vendaAvulsaNaoLocalizavel =  Convert.ToInt16(Math.Round(((double)vendaNaolocalizavel / (double)qtdEdicoes)));
                }
                //Adiciona Dados da Revista com as Edições
                revistasList.Add(dadosRevista);

                //Adiciona Dados da Revista de Insert - Edições 2 
                revistasList.Add(revistaInsert);
            }

            // Holds two rows per group: the updated original, then its companion.
            return revistasList;
        }
    }
}
