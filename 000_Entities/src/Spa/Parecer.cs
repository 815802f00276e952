/*
 * Central Parecer record that keeps each related item twice: once as an integer id, once as an
 * optional loaded object. These pairs cover TipoAuditoria, StatusParecer, Periodo, Circulacao and
 * Filiado. It also holds timestamps with the ids of the users who created and last updated it,
 * contact strings and a note. Child lists cover auditors, publications and report items, plus the
 * EnviarEmail message.
 */
using System;
using System.Collections.Generic;

namespace Entities.Spa
{
    public class Parecer
    {
        public int IdParecer { get; set; }
        public int IdTipoAuditoria { get; set; }
        public int IdStatusParecer { get; set; }
        public int IdPeriodo { get; set; }
        public DateTime Inicio { get; set; }
        public DateTime Fim { get; set; }
        public DateTime Criacao { get; set; }
        public int CriadoPor { get; set; }
        public DateTime Atualizacao { get; set; }
        public int AtualizadoPor { get; set; }
        public int IdGerente { get; set; }
        public int IdCirculacao { get; set; }
        public int Ano { get; set; }
        public int IdFiliado { get; set; }
        public string PrincipalExecutivo { get; set; }
        public string Funcao { get; set; }
        public string ResponsavelCirculacao { get; set; }
        public string Email { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// IdResultado and IdResponsavel are int?, so unlike the other ids they can be null.
        /// </summary>
        public int? IdResultado { get; set; }
        public int? IdResponsavel { get; set; }
        /// <summary>
        /// Each object here duplicates an id above; nothing in this class keeps the pair in step,
        /// so code that changes one must change the other.
        /// </summary>
        public TipoAuditoria TipoAuditoria { get; set; }
        public StatusParecer StatusParecer { get; set; }
        public Periodo Periodo { get; set; }
        public Circulacao Circulacao { get; set; }
        public Filiado Filiado { get; set; }
        /// <summary>
        /// These child lists start null, unlike ParecerPublicacao.PublicacaoModalidades, so check
        /// them before adding.
        /// </summary>
        public List<Usuario> Auditores { get; set; }
        public int HorasGastas { get; set; }
        public List<ParecerPublicacao> ParecerPublicacoes { get; set; }
        public List<ParecerRelatorio> ParecerRelatorios { get; set; }
        public ParecerEmail EnviarEmail { get; set; }
    }
}
