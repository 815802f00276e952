/*
 * Flat billing record for a campaign that mixes identity, parties, dates and money with a Faturado
 * flag and a QtdCampanhas count. Faturar uses this same type both for its header and for each row
 * under it.
 */
using System;

namespace Entities.Ooh
{
    public class Faturamento
    {
        public int Id { get; set; }
        public int IdCampanha { get; set; }
        public int IdStatusCampanha { get; set; }
        public string StatusCampanha { get; set; }
        public string Veiculo { get; set; }
        public string NumeroPI { get; set; }
        public string Titulo { get; set; }
        /// <summary>
        /// DataInicio and DataFim are non-nullable, and nothing here checks that DataInicio is not
        /// after DataFim.
        /// </summary>
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        public string Anunciante { get; set; }
        public string Marca { get; set; }
        public string Agencia { get; set; }
        public string Solicitante { get; set; }
        /// <summary>
        /// ValorCampanha is decimal, so sums keep exact cents, unlike the float values in the
        /// Revenue types.
        /// </summary>
        public decimal ValorCampanha { get; set; }
        public string AtualizadoPor { get; set; }
        public DateTime UltimaAtualizacao { get; set; }
        public bool Faturado { get; set; }
        public int TipoPerfil { get; set; }
        public string Perfil { get; set; }
        public int CodigoFiliado { get; set; }
        public string Contratante { get; set; }
        /// <summary>
        /// CNPJ is held as a string, so leading zeros and any punctuation are kept.
        /// </summary>
        public string CNPJ { get; set; }
        public int QtdCampanhas { get; set; }
    }
}
