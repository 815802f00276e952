/*
 * Forwards campaign listing, the CampanhaOp reads for one campaign and the CampanhaOp updates to a
 * single CodigosOpPainelRepository built in the constructor. Only the campaign listing has logic
 * of its own: it chooses between returning nothing and passing fixed filter values to the
 * repository.
 */
using System;
using System.Collections.Generic;
using Entities.Ooh;
using Entities._Enum;
using Entities._Shared;
using Repository.Account;
using Repository.CodigosOp;
using Repository.Responsaveis;

namespace Services.CodigosOp
{
    public class CodigosOpPainelServices
    {
        private CodigosOpPainelRepository _codigosOpPainelRepository;
        private AccountRepository _accountRepository;
        private ResponsaveisAnuncianteRepository _responsaveisAnuncianteRepository;

        public CodigosOpPainelServices()
        {
            _codigosOpPainelRepository = new CodigosOpPainelRepository();
            _accountRepository = new AccountRepository();
            _responsaveisAnuncianteRepository = new ResponsaveisAnuncianteRepository();
        }

        public async System.Threading.Tasks.Task<IEnumerable<Entities.Ooh.FollowUp>> Campanhas(User user)
        {
            var bypassAnunciante = false;

            var anunciantes = new List<int>();

            // Administrators get null rather than an empty sequence, so callers must check for
            // null before enumerating.
            if (user.IdProfile == (int)ProfileEnum.Administrador)
            {
                return null;
            }

            // Every other profile reaches the repository with an empty advertiser list and the
            // bypass off. No per-user advertiser lookup is done first.
            return await _codigosOpPainelRepository.Campanhas(user, anunciantes, bypassAnunciante);
        }

        public async System.Threading.Tasks.Task<IEnumerable<CampanhaOp>> CampanhaOp(int idCampanha)
        {
            return await this._codigosOpPainelRepository.CampanhaOp(idCampanha);
        }

        public async System.Threading.Tasks.Task<bool> CodigosOpUpdate(int idCampanha, IEnumerable<CampanhaOp> campanhaOps)
        {
            return await this._codigosOpPainelRepository.CodigosOpUpdate(idCampanha, campanhaOps);
        }

    }
}
