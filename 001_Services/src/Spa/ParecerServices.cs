/*
 * Services over one repository that assemble Parecer records with their circulation, filiado,
 * auditor agenda, publication and report data, and that write changes and status updates. The list
 * methods load the pareceres first, then batch-load circulations and filiados by their distinct
 * ids and attach each one by matching id. GetParecer merges publication modalities already stored
 * for the parecer with modalities built from the repository's publication figures, so stored
 * entries come out selected and derived ones unselected. The save, approve, reject and cancel
 * methods first write their data and then call one of the repository's status setters
 * (SetInPreparation, SetWaitingApproval, SetApproved, SetRejected, SetCanceled). Every instance
 * builds its own ParecerRepository in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Entities.Spa;
using Repository.Spa;
using Services.Helpers;

namespace Services.Spa
{
    public class ParecerServices
    {
        private readonly ParecerRepository _parecerRepository;
        public ParecerServices()
        {
            _parecerRepository = new ParecerRepository();
        }

        /// <summary>
        /// Makes two batched lookups instead of one query per parecer: 10 pareceres sharing 3
        /// circulations and 4 filiados load 3 plus 4 records. The result is sorted by filiado name,
        /// then by year and period description in descending order, so each item must end up with a
        /// Filiado and a Periodo for the sort to read.
        /// </summary>
        public async Task<IEnumerable<Parecer>> GetParecerList()
        {
            var parecerList = await _parecerRepository.GetParecerList();
            var idCirculacaoList = parecerList.Select(x => x.IdCirculacao).Distinct();
            var idFiliadoList = parecerList.Select(x => x.IdFiliado).Distinct();

            var circulacaoList = await _parecerRepository.GetCirculacoesByIdList(idCirculacaoList);
            var filiadoList = await _parecerRepository.GetFiliadosByIdList(idFiliadoList);

            foreach (var parecer in parecerList)
            {
                // A linear scan per parecer. An id with no match in the loaded list leaves the
                // property null.
                var circulacao = circulacaoList.FirstOrDefault(x => x.IdCirculacao == parecer.IdCirculacao);
                var filiado = filiadoList.FirstOrDefault(x => x.IdFiliado == parecer.IdFiliado);

                parecer.Circulacao = circulacao;
                parecer.Filiado = filiado;
            }
            return parecerList.OrderBy(o => o.Filiado.Nome).ThenByDescending(o2 => o2.Ano).ThenByDescending(o3 => o3.Periodo.Descricao);
        }

        /// <summary>
        /// Same enrichment and ordering as GetParecerList, but a null or empty repository result
        /// returns null rather than an empty sequence, so callers must check for null.
        /// </summary>
        public async Task<IEnumerable<Parecer>> GetParecerListByFilter(ParecerFilter filter)
        {
            var parecerList = await _parecerRepository.GetParecerListByFilter(filter);
            if (parecerList != null && parecerList.Count() > 0)
            {
                var idCirculacaoList = parecerList.Select(x => x.IdCirculacao).Distinct();
                var idFiliadoList = parecerList.Select(x => x.IdFiliado).Distinct();

                var circulacaoList = await _parecerRepository.GetCirculacoesByIdList(idCirculacaoList);
                var filiadoList = await _parecerRepository.GetFiliadosByIdList(idFiliadoList);

                foreach (var parecer in parecerList)
                {
                    var circulacao = circulacaoList.FirstOrDefault(x => x.IdCirculacao == parecer.IdCirculacao);
                    var filiado = filiadoList.FirstOrDefault(x => x.IdFiliado == parecer.IdFiliado);

                    parecer.Circulacao = circulacao;
                    parecer.Filiado = filiado;
                }
                return parecerList.OrderBy(o => o.Filiado.Nome).ThenByDescending(o2 => o2.Ano).ThenByDescending(o3 => o3.Periodo.Descricao);
            }
            return null;
        }

        /// <summary>
        /// Builds the full detail view. Stored modalities are grouped by IdPublicacao into
        /// parecerPublicacaoList. Modalities derived from the publication figures are then added
        /// only where that publication does not already have that modality. Auditors get their
        /// agenda and a total of spent hours, and publications and their modalities are sorted
        /// before the parecer is returned.
        /// </summary>
        public async Task<Parecer> GetParecer(int id)
        {
            var parecer = await _parecerRepository.GetParecerById(id);
            var agendaAuditores = await _parecerRepository.GetAgendaByIdParecer(parecer.IdParecer);
            var publicacaoModalidade = await _parecerRepository.GetPublicacaoModalidadeByIdParecer(parecer.IdParecer);
            var parecerEmail = await _parecerRepository.GetParecerEmail(parecer.IdParecer);

            IEnumerable<ParecerPublicacaoMySQL> parecerPublicacaoMySQL = new List<ParecerPublicacaoMySQL>();
            parecerPublicacaoMySQL = await _parecerRepository.GetParecerPublicacaoRevista(parecer);

            var modalidadeList = await _parecerRepository.GetModalidadeList();

            var newPublicacaoModalidade = new List<PublicacaoModalidade>();
            // Every figure row yields one printed modality under its own IdModalidade. Rows whose
            // Digital count is above zero also yield the two digital modalities, so one row gives
            // either one or three derived entries.
            foreach (var item in parecerPublicacaoMySQL)
            {
                if (item.Digital > 0)
                    InsertModalidadeDigital(modalidadeList, newPublicacaoModalidade, item);
                InsertModalidadeImpressa(modalidadeList, newPublicacaoModalidade, item);
            }

            var parecerPublicacaoList = new List<ParecerPublicacao>();
            // The first stored row for a publication puts its own ParecerPublicacao into the list
            // and gives it its first modality. Later rows with the same IdPublicacao append to
            // that same object, so each publication appears once.
            foreach (var item in publicacaoModalidade)
            {
                var add = parecerPublicacaoList.FirstOrDefault(x =>
                    x.IdPublicacao == item.ParecerPublicacao.IdPublicacao);

                if (add == null)
                {
                    // The nested ParecerPublicacao is a new object that copies only the ids,
                    // title, code and Conforme of the parent, not its modality list. Selected is
                    // true because this modality was already stored.
                    item.ParecerPublicacao.PublicacaoModalidades.Add(new PublicacaoModalidade
                    {
                        IdModalidade = item.Modalidade.IdModalidade,
                        IdPublicacaoModalidade = item.IdPublicacaoModalidade,
                        IdParecerPublicacao = item.ParecerPublicacao.IdParecerPublicacao,
                        Modalidade = item.Modalidade,
                        NumeroIJA = item.NumeroIJA,
                        NumeroIJAOrigem = item.NumeroIJAOrigem,
                        NumeroQUAVOMEX = item.NumeroQUAVOMEX,
                        ParecerPublicacao = new ParecerPublicacao
                        {
                            IdParecerPublicacao = item.ParecerPublicacao.IdParecerPublicacao,
                            IdParecer = item.ParecerPublicacao.IdParecer,
                            IdPublicacao = item.ParecerPublicacao.IdPublicacao,
                            Publicacao = item.ParecerPublicacao.Publicacao,
                            CodigoRA = item.ParecerPublicacao.CodigoRA,
                            Conforme = item.ParecerPublicacao.Conforme
                        },
                        Selected = true
                    });
                    parecerPublicacaoList
                        .Add(item.ParecerPublicacao);
                }
                else
                {
                    add.PublicacaoModalidades.Add(new PublicacaoModalidade
                    {
                        IdModalidade = item.Modalidade.IdModalidade,
                        IdPublicacaoModalidade = item.IdPublicacaoModalidade,
                        IdParecerPublicacao = item.ParecerPublicacao.IdParecerPublicacao,
                        Modalidade = item.Modalidade,
                        NumeroIJA = item.NumeroIJA,
                        NumeroIJAOrigem = item.NumeroIJAOrigem,
                        NumeroQUAVOMEX = item.NumeroQUAVOMEX,
                        ParecerPublicacao = new ParecerPublicacao
                        {
                            IdParecerPublicacao = item.ParecerPublicacao.IdParecerPublicacao,
                            IdParecer = item.ParecerPublicacao.IdParecer,
                            IdPublicacao = item.ParecerPublicacao.IdPublicacao,
                            Publicacao = item.ParecerPublicacao.Publicacao,
                            CodigoRA = item.ParecerPublicacao.CodigoRA,
                            Conforme = item.ParecerPublicacao.Conforme
                        },
                        Selected = true
                    });
                }
            }
            // Skips a derived entry when the same publication already has the same modality.
            // Example: if publication 5 has a stored Digital entry, the derived Digital entry for
            // 5 is dropped, while a derived printed entry for 5 is still added with Selected
            // false.
            foreach (var item in newPublicacaoModalidade)
            {
                if (parecerPublicacaoList.Any(x =>
                x.IdPublicacao == item.ParecerPublicacao.IdPublicacao &&
                x.PublicacaoModalidades.Any(m => m.IdModalidade == item.IdModalidade &&
                m.ParecerPublicacao.IdPublicacao == item.ParecerPublicacao.IdPublicacao)))
                    continue;

                var add = parecerPublicacaoList.FirstOrDefault(x =>
                    x.IdPublicacao == item.ParecerPublicacao.IdPublicacao);

                // With no stored row for the publication, the bare ParecerPublicacao built by the
                // helper becomes the list entry. It carries only IdPublicacao and the title, so
                // its IdParecer and IdParecerPublicacao stay at their defaults.
                if (add == null)
                {
                    item.ParecerPublicacao.PublicacaoModalidades.Add(new PublicacaoModalidade
                    {
                        IdModalidade = item.Modalidade.IdModalidade,
                        IdPublicacaoModalidade = item.IdPublicacaoModalidade,
                        IdParecerPublicacao = item.ParecerPublicacao.IdParecerPublicacao,
                        Modalidade = item.Modalidade,
                        NumeroIJA = item.NumeroIJA,
                        NumeroIJAOrigem = item.NumeroIJAOrigem,
                        NumeroQUAVOMEX = item.NumeroQUAVOMEX,
                        ParecerPublicacao = new ParecerPublicacao
                        {
                            IdParecerPublicacao = item.ParecerPublicacao.IdParecerPublicacao,
                            IdParecer = item.ParecerPublicacao.IdParecer,
                            IdPublicacao = item.ParecerPublicacao.IdPublicacao,
                            Publicacao = item.ParecerPublicacao.Publicacao,
                            CodigoRA = item.ParecerPublicacao.CodigoRA,
                            Conforme = item.ParecerPublicacao.Conforme
                        },
                        Selected = false
                    });
                    parecerPublicacaoList
                        .Add(item.ParecerPublicacao);
                }
                else
                {
                    add.PublicacaoModalidades.Add(new PublicacaoModalidade
                    {
                        IdModalidade = item.Modalidade.IdModalidade,
                        IdPublicacaoModalidade = item.IdPublicacaoModalidade,
                        IdParecerPublicacao = item.ParecerPublicacao.IdParecerPublicacao,
                        Modalidade = item.Modalidade,
                        NumeroIJA = item.NumeroIJA,
                        NumeroIJAOrigem = item.NumeroIJAOrigem,
                        NumeroQUAVOMEX = item.NumeroQUAVOMEX,
                        ParecerPublicacao = new ParecerPublicacao
                        {
                            IdParecerPublicacao = item.ParecerPublicacao.IdParecerPublicacao,
                            IdParecer = item.ParecerPublicacao.IdParecer,
                            IdPublicacao = item.ParecerPublicacao.IdPublicacao,
                            Publicacao = item.ParecerPublicacao.Publicacao,
                            CodigoRA = item.ParecerPublicacao.CodigoRA,
                            Conforme = item.ParecerPublicacao.Conforme
                        },
                        Selected = false
                    });
                }
            }

            var parecerRelatorios = await _parecerRepository.GetParecerRelatorio(parecer.IdParecer);
            IEnumerable<Usuario> usuarioList = new List<Usuario>();
            // Users are looked up only when the parecer has agenda rows. Otherwise usuarioList
            // stays empty, Auditores becomes an empty list and HorasGastas stays 0.
            if (agendaAuditores.Any())
            {
                var idUsuarios = agendaAuditores.Select(x => x.IdUsuario).Distinct();
                usuarioList = await _parecerRepository.GetUsuariosByIdList(idUsuarios);
            }


            var circulacao = await _parecerRepository.GetCirculacaoById(parecer.IdCirculacao);
            var filiado = await _parecerRepository.GetFiliadoById(parecer.IdFiliado);
            var horasGastas = 0;
            // Each agenda row counts as 4 hours. An auditor with 3 rows adds 12, so two auditors
            // with 3 and 2 rows give 20. Rows whose user is not returned by GetUsuariosByIdList
            // add no hours.
            foreach (var usuario in usuarioList)
            {
                var agenda = agendaAuditores.Where(x => x.IdUsuario == usuario.IdUsuario).ToList();
                horasGastas += agenda.Count() * 4;
                usuario.Agenda = agenda;
            }

            parecer.Auditores = usuarioList.ToList();
            parecer.HorasGastas = horasGastas;
            parecer.Circulacao = circulacao;
            parecer.Filiado = filiado;


            // Orders each publication's modalities by Modalidade.Descricao, so every modality
            // needs a Modalidade. A derived entry whose id is missing from the modality list has a
            // null one.
            foreach (var item in parecerPublicacaoList)
                item.PublicacaoModalidades = item.PublicacaoModalidades.OrderBy(o => o.Modalidade.Descricao).ToList();

            parecer.ParecerPublicacoes = parecerPublicacaoList.OrderBy(o => o.Publicacao).ToList();
            parecer.ParecerRelatorios = parecerRelatorios.ToList();

            // Keeps whatever EnviarEmail the loaded parecer already had when the repository finds
            // no e-mail record.
            if (parecerEmail != null)
                parecer.EnviarEmail = parecerEmail;

            return parecer;
        }

        public async Task<DateTime> GetInicioParecer(int idParecer)
        {
            return await _parecerRepository.GetInicioParecer(idParecer);
        }

        public async Task<IEnumerable<ParecerPublicacaoMySQL>> GetPublicacoes(int idFiliado, int idCirculacao, int mesInicio, int mesFim, int ano)
        {
            return await _parecerRepository.GetParecerPublicacoes(idFiliado, idCirculacao, mesInicio, mesFim, ano);
        }

        /// <summary>
        /// Takes the parecer id from the first item and assumes every item belongs to that parecer.
        /// An empty list makes First() throw InvalidOperationException before anything is written.
        /// The reports are saved before the status change.
        /// </summary>
        public async Task SaveParecerRelatorio(List<ParecerRelatorio> parecerRelatorio)
        {
            var idParecer = parecerRelatorio.First().IdParecer;

            await _parecerRepository.SaveParecerRelatorio(parecerRelatorio);
            await _parecerRepository.SetWaitingApproval(idParecer);
        }

        /// <summary>
        /// Sets the canceled status first and then frees the auditors' agenda through the same call
        /// that DesocuparAgendaAuditories exposes on its own.
        /// </summary>
        public async Task CancelarParecer(CancelarParecerRequestModel cancelarParecer)
        {
            await _parecerRepository.SetCanceled(cancelarParecer.IdParecer);
            await _parecerRepository.DesocuparAgendaAuditories(cancelarParecer);
        }

        /// <summary>
        /// Frees the agenda without changing the parecer's status.
        /// </summary>
        public async Task DesocuparAgendaAuditories(CancelarParecerRequestModel cancelarParecer)
        {
            await _parecerRepository.DesocuparAgendaAuditories(cancelarParecer);
        }

        /// <summary>
        /// Writes each publication's CodigoRA one call at a time, in list order, and only then
        /// marks the parecer approved, using the id of the first item. An empty list throws on
        /// First() before any update.
        /// </summary>
        public async Task AprovarParecer(List<ParecerPublicacao> parecerPublicacoes)
        {
            var idParecer = parecerPublicacoes.First().IdParecer;
            foreach (var item in parecerPublicacoes)
                await _parecerRepository.UpdateParecerPublicacaoCodigoRA(item);
            await _parecerRepository.SetApproved(idParecer);
        }

        public async Task RejeitarParecer(int idParecer)
        {
            await _parecerRepository.SetRejected(idParecer);
        }

        public async Task SavePublicacaoModalidades(List<PublicacaoModalidade> publicacaoModalidades)
        {
            // Groups by trimmed title and code so the same publication entered with stray spaces
            // or a null code merges into one row. Conforme compares summed QUAVOMEX against summed IJA
            // across all modalities of the group. With QUAVOMEX zero, the publication conforms only
            // when IJA is also zero or below. Otherwise the relative difference, rounded to two
            // decimals, must be at least -4. Example: QUAVOMEX 1000 and IJA 1040 give -4.00, which
            // conforms, while IJA 1041 gives -4.10, which does not.
            var parecerPublicacaoList = publicacaoModalidades
            .GroupBy(g => new
            {
                Publicacao = g.ParecerPublicacao.Publicacao == null ? string.Empty : g.ParecerPublicacao.Publicacao.Trim(),
                CodigoRA = g.ParecerPublicacao.CodigoRA == null ? string.Empty : g.ParecerPublicacao.CodigoRA.Trim(),
                IdPublicacao = g.ParecerPublicacao.IdPublicacao,
                IdParecer = g.ParecerPublicacao.IdParecer
            })
            .Select(x =>
            new ParecerPublicacao
            {
                Publicacao = x.Key.Publicacao,
                CodigoRA = x.Key.CodigoRA,
                IdPublicacao = x.Key.IdPublicacao,
                IdParecer = x.Key.IdParecer,
                Conforme = x.Sum(a => a.NumeroQUAVOMEX) == 0
                    ? x.Sum(a => a.NumeroIJA) <= 0
                    : Math.Round((double)(x.Sum(a => a.NumeroQUAVOMEX) - x.Sum(a => a.NumeroIJA)) / x.Sum(a => a.NumeroQUAVOMEX) * 100, 2) >= -4
            });

            // The grouped sequence is a deferred LINQ query, so the grouping and the Conforme sums
            // run each time the repository enumerates it. The publications are inserted before the
            // modalities are updated. An empty input list still reaches both writes and then
            // throws InvalidOperationException at First(), before the status change.
            await _parecerRepository.InsertParecerPublicacao(parecerPublicacaoList);
            await _parecerRepository.UpdatePublicacaoModalidade(publicacaoModalidades);
            await _parecerRepository.SetInPreparation(publicacaoModalidades.First().ParecerPublicacao.IdParecer);
        }

        /// <summary>
        /// Appends the printed modality for one figure row. It uses the row's own IdModalidade, and
        /// the Impresso count becomes both NumeroIJA and NumeroIJAOrigem. Modalidade is null when
        /// the id is not in modalidadeList. Only IdPublicacao and the title are set on the nested
        /// publication.
        /// </summary>
        private static void InsertModalidadeImpressa(IEnumerable<Modalidade> modalidadeList, List<PublicacaoModalidade> newPublicacaoModalidade, ParecerPublicacaoMySQL item)
        {
            newPublicacaoModalidade.Add(new PublicacaoModalidade
            {
                IdModalidade = item.IdModalidade,
                Modalidade = modalidadeList.FirstOrDefault(x => x.IdModalidade == item.IdModalidade),
                NumeroIJA = item.Impresso,
                NumeroIJAOrigem = item.Impresso,
                ParecerPublicacao = new ParecerPublicacao
                {
                    IdPublicacao = item.IdPublicacao,
                    Publicacao = item.Publicacao
                }
            });
        }

        /// <summary>
        /// Appends two entries for one figure row: the Digital modality with the Digital count, and
        /// the DigitalSemSobreposicao modality with its own count. Each count is copied into both
        /// NumeroIJA and NumeroIJAOrigem. GetParecer calls this only when Digital is above zero.
        /// </summary>
        private static void InsertModalidadeDigital(IEnumerable<Modalidade> modalidadeList, List<PublicacaoModalidade> newPublicacaoModalidade, ParecerPublicacaoMySQL item)
        {
            newPublicacaoModalidade.Add(new PublicacaoModalidade
            {
                IdModalidade = (int)ModalidadeEnum.Digital,
                Modalidade = modalidadeList.FirstOrDefault(x => x.IdModalidade == (int)ModalidadeEnum.Digital),
                NumeroIJA = item.Digital,
                NumeroIJAOrigem = item.Digital,
                ParecerPublicacao = new ParecerPublicacao
                {
                    IdPublicacao = item.IdPublicacao,
                    Publicacao = item.Publicacao
                }
            });
            newPublicacaoModalidade.Add(new PublicacaoModalidade
            {
                IdModalidade = (int)ModalidadeEnum.DigitalSemSobreposicao,
                Modalidade = modalidadeList.FirstOrDefault(x => x.IdModalidade == (int)ModalidadeEnum.DigitalSemSobreposicao),
                NumeroIJA = item.DigitalSemSobreposicao,
                NumeroIJAOrigem = item.DigitalSemSobreposicao,
                ParecerPublicacao = new ParecerPublicacao
                {
                    IdPublicacao = item.IdPublicacao,
                    Publicacao = item.Publicacao
                }
            });
        }

        /// <summary>
        /// Merges saved report items with the template texts for the parecer. Saved items come
        /// first in the result, and template items with no saved match are appended after them.
        /// </summary>
        public async Task<IEnumerable<ParecerRelatorio>> GetTextosModeloByParecerId(int idParecer)
        {
            var parecer = await _parecerRepository.GetParecerById(idParecer);
            var pr = await _parecerRepository.GetParecerRelatorio(idParecer);
            var parecerRelatorioList = pr.ToList();

            foreach (var item in await _parecerRepository.GetTextosModeloByParecer(parecer))
            {
                // Matches on both IdParecer and IdRelatorioItem. A saved item keeps its own Texto
                // and only gains the template text as Modelo. A template item with no saved match
                // is added with Modelo equal to its own Texto.
                var add = parecerRelatorioList.FirstOrDefault(x =>
                    x.IdParecer == item.IdParecer && x.IdRelatorioItem == item.IdRelatorioItem
                );

                if (add == null)
                {
                    item.Modelo = item.Texto;
                    parecerRelatorioList.Add(item);
                }
                else add.Modelo = item.Texto;
            }

            return parecerRelatorioList;
        }

        /// <summary>
        /// Works as an upsert. When the id already exists, it updates the row and returns that same
        /// id. Otherwise it returns the id that InsertParecer yields, so callers should use the
        /// return value rather than parecer.IdParecer after an insert.
        /// </summary>
        public async Task<int> SaveParecer(Parecer parecer)
        {
            if (await _parecerRepository.HasParecer(parecer.IdParecer))
            {
                await _parecerRepository.UpdateParecer(parecer);
                return parecer.IdParecer;
            }
            else
            {
                return await _parecerRepository.InsertParecer(parecer);
            }
        }

        public async Task SaveEmailParecer(Parecer parecer)
        {
            await _parecerRepository.SaveEmail(parecer);
        }

        public async Task<IEnumerable<TipoAuditoria>> GetTipoAuditoriaList()
        {
            return await _parecerRepository.GetTipoAuditoriaList();
        }

        public async Task<IEnumerable<StatusParecer>> GetStatusList()
        {
            return await _parecerRepository.GetStatusList();
        }

        public async Task<IEnumerable<Periodo>> GetPeriodoList()
        {
            return await _parecerRepository.GetPeriodoList();
        }

        public async Task<IEnumerable<Circulacao>> GetCirculacaoList()
        {
            // The repository receives this fixed list of circulation ids, and only those
            // circulations are returned.
            var CirculacaoSPA = new List<int>() { 4, 7, 8, 12 };
            return await _parecerRepository.GetCirculacaoOnlySPA(CirculacaoSPA);
        }

        public async Task<IEnumerable<Entities.Spa.Filiado>> GetFiliadoList()
        {
            return await _parecerRepository.GetFiliadoList();
        }

        /// <summary>
        /// Returns null when the repository finds no previous parecer for the given editora id.
        /// Unlike GetParecer, this method sorts the auditors by name and skips the publication and
        /// report data.
        /// </summary>
        public async Task<Parecer> GetUltimaAuditoria(int idEditora)
        {
            var parecer = await _parecerRepository.GetUltimoParecer(idEditora);
            if (parecer != null)
            {
                var agendaAuditores = await _parecerRepository.GetAgendaByIdParecer(parecer.IdParecer);

                // When there are no agenda rows, Auditores and HorasGastas keep the values that
                // the loaded parecer already had. The circulation and filiado are still attached
                // after this block.
                if (agendaAuditores != null && agendaAuditores.Count() > 0)
                {
                    var idUsuarios = agendaAuditores.Select(x => x.IdUsuario).Distinct();
                    var usuarioList = await _parecerRepository.GetUsuariosByIdList(idUsuarios);
                    var horasGastas = 0;

                    // Uses the same 4 hours per agenda row as GetParecer, so 5 rows across all
                    // auditors give 20.
                    foreach (var usuario in usuarioList)
                    {
                        var agenda = agendaAuditores.Where(x => x.IdUsuario == usuario.IdUsuario).ToList();
                        horasGastas += agenda.Count() * 4;
                        usuario.Agenda = agenda;
                    }

                    parecer.Auditores = usuarioList.OrderBy(usuario => usuario.Nome).ToList();
                    parecer.HorasGastas = horasGastas;

                }
                var circulacao = await _parecerRepository.GetCirculacaoById(parecer.IdCirculacao);
                var filiado = await _parecerRepository.GetFiliadoById(parecer.IdFiliado);

                parecer.Circulacao = circulacao;
                parecer.Filiado = filiado;

            }
            return parecer;
        }

    }
}
