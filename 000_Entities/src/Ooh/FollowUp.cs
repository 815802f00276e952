/*
 * Flat row that joins campaign details (PI number, title, advertiser, brand, agency, status, OP
 * code count) with a single follow-up entry. That entry covers its id, user and e-mail, timestamp,
 * note, recipients and approval state. It keeps two vehicle id and name pairs, IdVeiculo/Veiculo
 * and IdVeiculoPI/VeiculoPI, and these may differ.
 */
using System;

namespace Entities.Ooh
{
    public class FollowUp
    {
        public int IdCampanha { get; set; }
        public int IdVeiculo { get; set; }
        public string Veiculo { get; set; }
        public int IdVeiculoPI { get; set; }
        public string VeiculoPI { get; set; }
        public string NumeroPI { get; set; }
        public string Titulo { get; set; }
        public int IdAnunciante { get; set; }
        public string Anunciante { get; set; }
        public string Marca { get; set; }
        public string Agencia { get; set; }
        public int TipoPerfil { get; set; }
        public int CodigoFiliado { get; set; }
        public DateTime UltimaAtualizacao { get; set; }
        public int IdStatusCampanha { get; set; }
        public string StatusCampanha { get; set; }
        public int QtdCodigosOp { get; set; }
        public int IdCampanhaFollowUp { get; set; }
        public int IdUsuario { get; set; }
        public string Usuario { get; set; }
        public string EmailUsuario { get; set; }
        /// <summary>
        /// Auditor, PossuiAprovacao and Aprovado are bool?, so null stays distinct from false;
        /// check HasValue before reading Value.
        /// </summary>
        public bool? Auditor { get; set; }
        public DateTime DataHora { get; set; }
        public string Observacao { get; set; }
        public string EnviadoPara { get; set; }
        public bool? PossuiAprovacao { get; set; }
        public bool? Aprovado { get; set; }
        /// <summary>
        /// Link is a plain bool and defaults to false.
        /// </summary>
        public bool Link { get; set; }
    }
}
