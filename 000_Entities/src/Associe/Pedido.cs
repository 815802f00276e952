/*
 * Holds one Pedido as a flat record: the Protocolo, the status id and its description, two
 * timestamps, the Filiacao id and text, company identifiers and an address.
 */
using System;

namespace Entities.Associe
{
    public class Pedido
    {
        public long Protocolo { get; set; }
        public int IdAssocieStatus { get; set; }
        public string AssocieStatus { get; set; }
        /// <summary>
        /// These DateTime values are not nullable, so an unset one reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime DataHoraSolicitacao { get; set; }
        public DateTime DataHoraStatus { get; set; }
        public int IdFiliacao { get; set; }
        public string Filiacao { get; set; }
        public string RazaoSocial { get; set; }
        /// <summary>
        /// Document numbers and address parts such as Cep and Nro are strings, so they keep any
        /// leading zeros or punctuation they arrive with.
        /// </summary>
        public string Cnpj { get; set; }
        public string InscricaoEstadual { get; set; }
        public string InscricaoMunicipal { get; set; }
        public string WebsiteEmpresa { get; set; }
        public string Cep { get; set; }
        public string Endereco { get; set; }
        public string Nro { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Estado { get; set; }
        public string Associado { get; set; }
        public string Estados { get; set; }
    }
}
