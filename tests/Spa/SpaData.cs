/*
 * Provides the shared fixture for the SPA tests: Seed deletes and rebuilds look-ups, users,
 * settings, members and circulation 92001 in both databases, and Opinion adds one opinion row with
 * a fixed id. Seed must run first: it deletes every opinion of members 92001 to 92099, together
 * with their publications, report texts, mails and agenda slots, and Opinion uses the type,
 * period, circulation and manager that Seed inserts.
 */
namespace Tests.Spa
{
    /// <summary>Rows the SPA tests share: look-ups and the users, members and circulation of the 920xx id block.</summary>
    public static class SpaData
    {
        /// <summary>Every SPA row of the members 92001-92099 (opinions and what hangs on them).</summary>
        public const string Opinions = "(SELECT IdParecer FROM Parecer WHERE IdFiliado BETWEEN 92001 AND 92099)";

        /// <summary>
        /// Can run any number of times, because each row it inserts is deleted first.
        /// </summary>
        public static void Seed()
        {
            // Child rows go first, opinions last; status ids 1 to 8 and modalities 8 and 9 are
            // replaced so the descriptions the tests expect exist. User 92001 may only elaborate
            // and 92002 may do everything, while 92003 gets no settings.
            Db.Sql("SPA", $@"DELETE FROM PublicacaoModalidade WHERE IdParecerPublicacao IN (SELECT IdParecerPublicacao FROM ParecerPublicacao WHERE IdParecer IN {Opinions});
                DELETE FROM ParecerPublicacao WHERE IdParecer IN {Opinions};
                DELETE FROM ParecerRelatorio WHERE IdParecer IN {Opinions};
                DELETE FROM ParecerEmail WHERE IdParecer IN {Opinions};
                DELETE FROM AgendaAuditor WHERE IdParecer IN {Opinions};
                DELETE FROM Parecer WHERE IdFiliado BETWEEN 92001 AND 92099;
                DELETE FROM TipoAuditoria WHERE IdTipoAuditoria = 92001;
                DELETE FROM StatusParecer WHERE IdStatusParecer BETWEEN 1 AND 8;
                DELETE FROM Periodo WHERE IdPeriodo = 92001;
                DELETE FROM Modalidade WHERE IdModalidade IN (8, 9, 92001);
                DELETE FROM UsuarioConfig WHERE IdUsuario BETWEEN 92001 AND 92009;
                DELETE FROM Gerente WHERE IdUsuario BETWEEN 92001 AND 92009;
                INSERT INTO TipoAuditoria VALUES (92001, 'Ordinária 920');
                INSERT INTO StatusParecer VALUES (1, 'Agendado'), (3, 'Cancelado'), (4, 'Em elaboração'), (5, 'Aguardando aprovação'), (6, 'Aprovado'), (7, 'Rejeitado');
                INSERT INTO Periodo VALUES (92001, '1º semestre 920', 1, 6);
                INSERT INTO Modalidade VALUES (8, 'Digital'), (9, 'Digital sem sobreposição'), (92001, 'Avulsa 920');
                INSERT INTO Gerente VALUES (92002, '2099-01-01');
                INSERT INTO UsuarioConfig (IdUsuario, Cor, Agendar, Elaborar, Aprovar, Manutencao) VALUES (92001, '#920001', 0, 1, 0, 0), (92002, '#920002', 1, 1, 1, 1)");
            // All three users are linked to member 47; user 92003, having no SPA settings, is the
            // one the tests treat as a new user.
            Db.MySql(@"DELETE FROM users WHERE Id BETWEEN 92001 AND 92009; DELETE FROM users_filiados WHERE codUser BETWEEN 92001 AND 92009;
                DELETE FROM filiado_impresso WHERE codFiliado BETWEEN 92001 AND 92009; DELETE FROM circulacao WHERE codCirculacao = 92001;
                INSERT INTO users (Id, login, nome, rg) VALUES (92001, 'ana920@member-org.example', 'Ana 920', '920A'), (92002, 'bia920@member-org.example', 'Bia 920', '920B'), (92003, 'caio920@member-org.example', 'Caio 920', '920C');
                INSERT INTO users_filiados (codFiliado, codUser) VALUES (47, 92001), (47, 92002), (47, 92003);
                INSERT INTO filiado_impresso (codFiliado, nomeFiliado, status) VALUES (92001, 'Editora 920 A', 'A'), (92002, 'Editora 920 B', 'A');
                INSERT INTO circulacao (codCirculacao, descricaoCirculacao) VALUES (92001, 'Revistas 920')");
        }

        /// <summary>An opinion of member idFiliado in circulation 92001, period 92001, year 2030.</summary>
        public static void Opinion(int id, int idFiliado, int status, string inicio, int? idResultado = null)
        {
            // IDENTITY_INSERT lets the fixed id be written. Start and end both take inicio, 99
            // fills the creator and updater, the manager is 92002 and the responsible user 92001,
            // and a null idResultado leaves the result empty.
            Db.Sql("SPA", @"SET IDENTITY_INSERT Parecer ON;
                INSERT INTO Parecer (IdParecer, IdTipoAuditoria, Inicio, Fim, IdStatusParecer, Criacao, CriadoPor, Atualizacao, AtualizadoPor, IdGerente, IdCirculacao, IdPeriodo, Ano, IdFiliado, IdResultado, IdResponsavel)
                VALUES (@id, 92001, @inicio, @inicio, @status, GETDATE(), 99, GETDATE(), 99, 92002, 92001, 92001, 2030, @idFiliado, @idResultado, 92001)",
                new { id, idFiliado, status, inicio, idResultado });
        }
    }
}
