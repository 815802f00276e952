/*
 * Serves the follow-up panel: it lists the campaigns a user may see, returns a campaign's
 * follow-ups, and records approvals or rejections. Every read and write goes through one
 * FollowUpPainelRepository. Approval also uses the account and advertiser-responsible
 * repositories, which can register a campaign's responsible person as an advertiser responsible.
 * Approve and reject follow the same order. They first ask whether the follow-up was already
 * answered, then require an auditor e-mail, then write the follow-up. Only after that write
 * succeeds do they update the campaign status. A refusal or a failed step yields null.
 */
using Entities.Ooh;
using Entities.Responsaveis;
using Entities._Enum;
using Entities._Shared;
using Repository.Account;
using Repository.FollowUp;
using Repository.Responsaveis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Services.FollowUp
{
    public class FollowUpPainelServices
    {
        private FollowUpPainelRepository _followUpPainelRepository;
        private AccountRepository _accountRepository;
        private ResponsaveisAnuncianteRepository _responsaveisAnuncianteRepository;

        public FollowUpPainelServices()
        {
            _followUpPainelRepository = new FollowUpPainelRepository();
            _accountRepository = new AccountRepository();
            _responsaveisAnuncianteRepository = new ResponsaveisAnuncianteRepository();
        }

        /// <summary>
        /// Users outside DaldeTor who are not auditors are limited to their advertisers; a vehicle
        /// with none may be granted a bypass.
        /// </summary>
        public async Task<IEnumerable<Entities.Ooh.FollowUp>> Campanhas(User user)
        {
            // Stays false unless a vehicle user ends up with no advertisers, and is passed to the
            // repository together with the advertiser ids.
            var bypassAnunciante = false;

            var veiculo = user.IdProfile == (int)ProfileEnum.Veiculo;

            var anunciantes = new List<int>();

            if (user.IdCompany != (int)CompanyEnum.DaldeTor && user.IdProfile != (int)ProfileEnum.Auditor)
            {
                // A null from the repository leaves the list empty rather than failing, and that
                // empty list then counts as having no advertisers in the bypass check below.
                var ids = await _followUpPainelRepository.GetIdAnunciantes(user);

                if (ids != null)
                {
                    anunciantes = ids.ToList();
                }

                if (veiculo && anunciantes.Count() == 0)
                {
                    bypassAnunciante = await this._followUpPainelRepository.CheckUsuarioOOHVeiculoResponsavel(user);
                }

            }

            List<Entities.Ooh.FollowUp> campanhas = new List<Entities.Ooh.FollowUp>();

            // Users of the company checked above, and auditors, reach this call with an empty list
            // and no bypass.
            var followUpGeralList = await _followUpPainelRepository.Campanhas(user, anunciantes, bypassAnunciante);

            // Vehicle users keep every campaign whose CodigoFiliado equals their IdCompany. A
            // campaign of another CodigoFiliado is dropped while it is in any of the four statuses
            // below. Example: with IdCompany 7, an item with CodigoFiliado 9 in EmTratativa is
            // skipped, while the same item with CodigoFiliado 7 is kept.
            if (veiculo)
            {
                foreach (var item in followUpGeralList.ToList())
                {
                    if (user.IdCompany != item.CodigoFiliado)
                    {

                        if (item.IdStatusCampanha == StatusCampanhaOOHEnum.VeiculoEnviouAprovacao.GetHashCode())
                            continue;

                        if (item.IdStatusCampanha == StatusCampanhaOOHEnum.CampanhaRecusadaVeiculoContratado.GetHashCode())
                            continue;

                        if (item.IdStatusCampanha == StatusCampanhaOOHEnum.CampanhaAprovadaVeiculoContratado.GetHashCode())
                            continue;

                        if (item.IdStatusCampanha == StatusCampanhaOOHEnum.EmTratativa.GetHashCode())
                            continue;

                        campanhas.Add(item);

                    }
                    else
                    {
                        campanhas.Add(item);
                    }

                }
            }
            else
            {
                // Other profiles get the repository result unfiltered.
                campanhas.AddRange(followUpGeralList);
            }

            return campanhas;
        }

        public async Task<List<Entities.Ooh.FollowUp>> FollowUp(int idCampanha, User user)
        {
            var followUpList = new List<Entities.Ooh.FollowUp>();

            // A null result returns an empty list, and every path returns a list, so callers never
            // receive null.
            var followUps = await this._followUpPainelRepository.FollowUp(idCampanha);

            if (followUps == null) {

                return followUpList;

            }

            // Restricted users only see the first follow-up; DaldeTor staff and auditors see all of
            // them, with PossuiAprovacao cleared.
            if (user.IdCompany != (int)CompanyEnum.DaldeTor && user.IdProfile != (int)ProfileEnum.Auditor)
            {
                // An empty list from the repository yields an empty result.
                var followUp = followUps.FirstOrDefault();

                if (followUp == null)
                {
                    return followUpList;
                }

                // Link is only ever set to true here and never cleared. The prefix test uses the
                // default case-sensitive StartsWith, so an Observacao beginning with "HTTP" is not
                // flagged.
                if (!string.IsNullOrEmpty(followUp.Observacao))
                {
                    if (followUp.Observacao.StartsWith("http"))
                    {
                        followUp.Link = true;
                    }

                }

                followUpList.Add(followUp);
            }
            else
            {
                // The repository's entities are changed in place before being added to the result.
                foreach (var followUp in followUps)
                {
                    followUp.PossuiAprovacao = false;

                    if (!string.IsNullOrEmpty(followUp.Observacao))
                    {
                        if (followUp.Observacao.StartsWith("http"))
                        {
                            followUp.Link = true;
                        }

                    }

                    followUpList.Add(followUp);

                }
            }

            return followUpList;

        }

        /// <summary>
        /// Returns the auditor e-mail the rejection was sent to, or null when the follow-up was
        /// already answered, when the campaign has no auditor e-mail, or when either repository
        /// write returns false.
        /// </summary>
        public async Task<string> FollowUpRejeitar(int idCampanha, Entities.Ooh.FollowUp followUp)
        {
            var respondido = await _followUpPainelRepository.FollowUpRespondido(followUp);

            if (respondido)
            {
                return null;
            }

            var emailAuditor = await _followUpPainelRepository.GetEmailAuditor(followUp.IdCampanha);

            if (string.IsNullOrEmpty(emailAuditor))
            {
                return null;
            }

            // Status and EnviadoPara are set on the entity before the write because the repository
            // persists this same object, and the later status update reads the new
            // IdStatusCampanha from it.
            if (followUp.IdStatusCampanha == (int)StatusCampanhaOOHEnum.ApenasVeiculoEnviouAprovacao)
            {
                followUp.IdStatusCampanha = (int)StatusCampanhaOOHEnum.VeiculoEnviouReprovacao;
            }
            else
            {
                followUp.IdStatusCampanha = (int)StatusCampanhaOOHEnum.CampanhaRecusadaVeiculoContratado;
            }

            followUp.EnviadoPara = emailAuditor;

            var update = await this._followUpPainelRepository.FollowUpRejeitar(idCampanha, followUp);

            if (update)
            {
                // Runs only after the follow-up write succeeded. A false from either write gives
                // the caller null, the same result as the earlier refusals.
                var updateStatus = await this._followUpPainelRepository.UpdateStatusCampanha(idCampanha, followUp.IdStatusCampanha);

                if (updateStatus)
                {
                    return emailAuditor;
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Returns the comma-joined recipients and the trimmed name of the new status, or null on
        /// the same refusals and failures as FollowUpRejeitar. When idFiliado equals
        /// followUp.CodigoFiliado, the approval is marked final. Otherwise the campaign moves to
        /// VeiculoEnviouAprovacao.
        /// </summary>
        public async Task<Tuple<string, string>> FollowUpAprovar(int idProfile, int idFiliado, Entities.Ooh.FollowUp followUp)
        {
            var respondido = await _followUpPainelRepository.FollowUpRespondido(followUp);

            if (respondido)
            {
                return null;
            }

            List<string> responsaveis = new List<string>();

            var emailAuditor = await _followUpPainelRepository.GetEmailAuditor(followUp.IdCampanha);

            if (string.IsNullOrEmpty(emailAuditor))
            {
                return null;
            }

            // Computed from the incoming follow-up before any of its fields are overwritten below.
            var veiculoContratante = followUp.CodigoFiliado == idFiliado;

            // Vehicle users look up advertiser responsibles under the follow-up's CodigoFiliado.
            // Other profiles use their own idFiliado instead, and skip the lookup entirely while
            // the incoming status is VeiculoEnviouAprovacao.
            if (idProfile == (int)ProfileEnum.Veiculo)
            {
                responsaveis = (await _followUpPainelRepository.GetEmailResponsavelAnunciante(followUp.IdAnunciante, followUp.CodigoFiliado, veiculoContratante)).ToList();
            }
            else
            {
                if (followUp.IdStatusCampanha != (int)StatusCampanhaOOHEnum.VeiculoEnviouAprovacao)
                {
                    var destinatarios = await _followUpPainelRepository.GetEmailResponsavelAnunciante(followUp.IdAnunciante, idFiliado, veiculoContratante);

                    responsaveis = destinatarios.ToList();
                }

            }

            // Fallback for the contracting vehicle only: when no advertiser responsible is on
            // file, the vehicle's own responsible e-mail for idFiliado is used.
            if (veiculoContratante && idProfile == (int)ProfileEnum.Veiculo)
            {
                if (responsaveis.Count() == 0)
                {
                    var email = await this._followUpPainelRepository.GetEmailResponsavelVeiculoOOH(idFiliado);

                    if (!string.IsNullOrEmpty(email))
                    {
                        responsaveis.Add(email.Trim());
                    }
                }
            }

            // Last fallback, again skipped for VeiculoEnviouAprovacao. The campaign's responsible
            // e-mail is added whether or not an account exists for it. When an account does exist,
            // that user is also saved as an advertiser responsible for this advertiser and
            // CodigoFiliado.
            if (responsaveis.Count() == 0)
            {
                if (followUp.IdStatusCampanha != (int)StatusCampanhaOOHEnum.VeiculoEnviouAprovacao)
                {
                    var email = await this._followUpPainelRepository.GetEmailResponsavelCampanhaOOH(followUp.IdCampanha);

                    if (!string.IsNullOrEmpty(email))
                    {

                        var usuario = await _accountRepository.FetchUser(email);

                        if (usuario != null)
                        {
                            var usuariosNovo = new List<User>();

                            usuariosNovo.Add(usuario);

                            var anunciantecadastro = new ResponsaveisAnunciante
                            {
                                IdAnunciante = followUp.IdAnunciante,
                                IdEmpresa = followUp.CodigoFiliado,
                                IdPerfil = (int)usuario.IdProfile,
                                Nome = usuario.Username,
                                Users = usuariosNovo
                            };

                            // The result of Create is not inspected, so it changes neither the
                            // recipient list nor the approval.
                            await _responsaveisAnuncianteRepository.Create(anunciantecadastro);
                        }

                        responsaveis.Add(email.Trim());
                    }
                }
            }

            // The auditor is always appended last, so EnviadoPara is never empty once this point
            // is reached.
            responsaveis.Add(emailAuditor.Trim());

            // IdStatusCampanha is overwritten only here, after the recipient checks above have
            // read the incoming status.
            if (followUp.CodigoFiliado == idFiliado)
            {
                followUp.IdStatusCampanha = (int)StatusCampanhaOOHEnum.CampanhaAprovadaVeiculoContratado;
            }
            else
            {
                followUp.IdStatusCampanha = (int)StatusCampanhaOOHEnum.VeiculoEnviouAprovacao;

            }

            // The two flags are complements. The contracting vehicle gets Aprovado true and
            // PossuiAprovacao false; any other company gets the reverse.
            followUp.PossuiAprovacao = followUp.CodigoFiliado != idFiliado;
            followUp.Aprovado = followUp.CodigoFiliado == idFiliado;

            // Distinct compares the strings ordinally and case-sensitively, as they stand. Only
            // the auditor and fallback e-mails are trimmed, so an advertiser address with a stray
            // space is not merged with its trimmed twin. Example: recipients A, B, A join to
            // "A,B".
            followUp.EnviadoPara = string.Join(",", responsaveis.Distinct().ToArray());

            var update = await this._followUpPainelRepository.FollowUpAprovar(followUp);

            if (update)
            {
                var updateStatus = await this._followUpPainelRepository.UpdateStatusCampanha(followUp.IdCampanha, followUp.IdStatusCampanha);

                if (updateStatus)
                {
                    // The status name is looked up by the new id and trimmed. The tuple's first
                    // item is the EnviadoPara value that was just stored.
                    var statusCampanha = await this._followUpPainelRepository.GetStatusCampanha(followUp.IdStatusCampanha);

                    var retorno = new Tuple<string, string>(followUp.EnviadoPara, statusCampanha.Trim());

                    return retorno;
                }

                return null;
            }

            return null;
        }


    }
}
