using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Entities.Spa;
using Repository;
using Repository.Spa;

namespace Services.Spa
{
    public class ManutencaoServices
    {
        /// <summary>
        /// Origin written on users and opinions brought over from the legacy MySQL tables (the
        /// new application writes 3).
        /// </summary>
        private const int IdOrigemLegado = 1;

        private readonly ManutencaoRepository _manutencaoRepository;
        private readonly ParecerRepository _parecerRepository;
        private readonly UsuarioRepository _usuarioRepository;

        public ManutencaoServices()
        {
            _manutencaoRepository = new ManutencaoRepository();
            _parecerRepository = new ParecerRepository();
            _usuarioRepository = new UsuarioRepository();
        }

        public async Task<IEnumerable<RelatorioItem>> GetRelatorioItemList()
        {
            return await _manutencaoRepository.GetRelatorioItem();
        }

        public async Task<IEnumerable<RelatorioTexto>> GetRelatorioItemTextos(int idCirculacao, int idRelatorioItem)
        {
            return await _manutencaoRepository.GetRelatorioItemTextos(idCirculacao, idRelatorioItem);
        }

        public async Task SaveRelatorioItemTextos(List<RelatorioTexto> relatorioItemTextos)
        {
            await _manutencaoRepository.SaveRelatorioItemTextos(relatorioItemTextos);
        }

        /// <summary>
        /// Brings the legacy opinions over to the SPA database in one transaction: the users'
        /// settings, then the opinions, their publications and modalities, agendas and report
        /// texts, in that order since the later rows point at the earlier ones. Any failure rolls
        /// the whole import back.
        /// </summary>
        public async Task ImportarPareceres()
        {
            var usuariosConfig = await _manutencaoRepository.GetOldUsuariosConfig();
            var pareceres = await _manutencaoRepository.GetOldPareceres();
            var parecerPublicacoes = await _manutencaoRepository.GetOldParecerPublicacoes();
            var publicacaoModalidades = await _manutencaoRepository.GetOldPublicacaoModalidades();
            var agendaAuditores = await _manutencaoRepository.GetOldAgendaAuditores();
            var parecerRelatorios = await _manutencaoRepository.GetOldParecerRelatorios();

            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    foreach (var usuarioConfig in usuariosConfig)
                        await _usuarioRepository.SaveUsuario(transaction, new Usuario { IdUsuario = usuarioConfig.IdUsuario, UsuarioConfig = usuarioConfig }, IdOrigemLegado);

                    foreach (var parecer in pareceres)
                    {
                        // The legacy tables keep no creation or update time: the import's own moment is written.
                        parecer.Criacao = parecer.Atualizacao = DateTime.Now;
                        await _parecerRepository.InsertOldParecer(transaction, parecer, IdOrigemLegado);
                    }

                    foreach (var parecerPublicacao in parecerPublicacoes)
                        await _parecerRepository.InsertOldParecerPublicacao(transaction, parecerPublicacao);

                    foreach (var publicacaoModalidade in publicacaoModalidades)
                        await _parecerRepository.InsertOldPublicacaoModalidade(transaction, publicacaoModalidade);

                    foreach (var agendaAuditor in agendaAuditores)
                        await _parecerRepository.InsertOldAgendaAuditor(transaction, agendaAuditor);

                    foreach (var parecerRelatorio in parecerRelatorios)
                        await _parecerRepository.InsertOldParecerRelatorio(transaction, parecerRelatorio);

                    transaction.Commit();
                }
            }
        }
    }
}
