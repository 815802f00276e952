namespace Repository.Spa
{
    using Dapper;
    using Entities.Spa;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading.Tasks;

    /// <summary>
    /// Repository responsible for manipulating Agenda.
    /// </summary>
    public class AgendaRepository
    {        
        /// <summary>
        /// Recupera lista de <see cref="UsuarioConfig"/> por <see cref="Usuario.IdUsuario"/>.
        /// </summary>
        /// <param name="idUsuarioList"> Lista de <see cref="Usuario.IdUsuario"/>. </param>
        /// <returns>Uma lista de <see cref="UsuarioConfig"/>.</returns>
        public async Task<IEnumerable<UsuarioConfig>> GetUsuarioConfigList(IEnumerable<int> idUsuarioList)
        {
            // Settings and schedules come from the "SPA" connection, while affiliates and users
            // come from the MySQL connection, so results from the two cannot be joined in SQL.
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"SELECT
                         u.IdUsuarioConfig
                        ,u.IdUsuario
                        ,u.Cor
                        ,u.Agendar
                        ,u.Elaborar
                        ,u.Aprovar
                        ,u.Manutencao
                    FROM UsuarioConfig u
                    WHERE u.IdUsuario IN @idUsuarioList";

                // Dapper expands "IN @idUsuarioList" into one parameter per element, so a large
                // list yields a long parameter list.
                return await connection.QueryAsync<UsuarioConfig>(sql, new { idUsuarioList });
            }
        }

        /// <summary>
        /// Recupera lista de <see cref="AgendaAuditor"/> por <see cref="Usuario.IdUsuario"/>.
        /// </summary>
        /// <param name="idUsuario"> Id do <see cref="Usuario"/>. </param>
        /// <param name="canAgendar"> Pode agendar. </param>
        /// <returns>Uma lista de <see cref="AgendaAuditor"/>.</returns>
        public async Task<IEnumerable<AgendaAuditor>> GetAgendaAuditorList(int idUsuario, bool canAgendar)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"
                    SELECT 
                        aa.IdAgendaAuditor
                        ,aa.IdParecer
                        ,aa.IdUsuario
                        ,aa.Inicio
                        ,aa.Fim
                        ,p.IdParecer
                        ,p.Inicio
                        ,p.Fim
                        ,p.Criacao
                        ,p.CriadoPor
                        ,p.Atualizacao
                        ,p.AtualizadoPor
                        ,p.IdGerente
                        ,p.IdCirculacao
                        ,p.Ano
                        ,p.IdFiliado
                        ,p.PrincipalExecutivo
                        ,p.Funcao
                        ,p.ResponsavelCirculacao
                        ,p.Email
                        ,p.Observacao
                    FROM AgendaAuditor aa
                    INNER JOIN Parecer p ON aa.IdParecer = p.IdParecer";
                // Without the filter every auditor's schedule is returned, which is what a caller
                // allowed to schedule sees; otherwise only rows for idUsuario remain. The
                // parameter is passed either way and is simply unused when no WHERE is added.
                if (!canAgendar)
                {
                    // IdUsuario is unqualified here and in ORDER BY; it resolves only while
                    // Parecer has no IdUsuario column.
                    sql += @"
                                  WHERE IdUsuario = @idUsuario";
                }
                sql += @"
                              ORDER BY IdUsuario";

                // Dapper splits each row at the second "IdParecer" column, so the aa.* columns
                // before it fill AgendaAuditor and p.IdParecer onward fill Parecer. The SELECT
                // order must keep p.IdParecer as the first Parecer column, and aa.IdParecer must
                // stay before it.
                return await connection.QueryAsync<AgendaAuditor, Parecer, AgendaAuditor>(
                    sql,
                    (agenda, parecer) => {
                        // Each row yields its own Parecer instance; rows sharing an IdParecer get
                        // separate objects rather than one shared reference.
                        agenda.Parecer = parecer;
                        return agenda;
                    },
                    param: new { idUsuario },
                    splitOn: "IdParecer");
            }
        }

        /// <summary>
        /// Recupera lista de <see cref="Filiado"/> por <see cref="Filiado.IdFiliado"/>.
        /// </summary>
        /// <param name="idFiliadoList"> Lista de <see cref="Filiado.IdFiliado"/>. </param>
        /// <returns>Uma lista de <see cref="Filiado"/>.</returns>
        public async Task<IEnumerable<Filiado>> GetFiliadoList(IEnumerable<int> idFiliadoList)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Column aliases map the legacy names onto the Filiado properties by name;
                // renaming a property requires changing the alias.
                string sql = @"
                    SELECT 
                        codFiliado as IdFiliado, nomeFiliado as Nome 
                    FROM filiado_impresso
                    WHERE codFiliado IN @idFiliadoList";

                return await connection.QueryAsync<Filiado>(sql, new { idFiliadoList });
            }
        }

        /// <summary>
        /// Recupera lista de <see cref="Usuario"/> por <see cref="Usuario.IdUsuario"/>.
        /// </summary>
        /// <param name="idUsuarioList"> Lista de <see cref="Usuario.IdUsuario"/>. </param>
        /// <returns>Uma lista de <see cref="Usuario"/>.</returns>
        public async Task<IEnumerable<Usuario>> GetUsuarioList(IEnumerable<int> idUsuarioList)
        {            
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The login column is mapped into Email.
                string sql = @"
                    SELECT 
                         Id as IdUsuario
                        ,nome as Nome
                        ,login as Email
                    FROM users
                    WHERE Id IN @idUsuarioList";

                return await connection.QueryAsync<Usuario>(sql, new { idUsuarioList });
            }
        }
    }
}
