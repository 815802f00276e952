/*
 * Holds one imported filiado row.
 */
namespace Entities.Intranet.Importacao
{
    public class FiliadoImportacao
    {
        /// <summary>
        /// CodFiliado is the only numeric field; category and profile codes, CodUf, CodCidade, the
        /// three fixed Estado slots, the address parts and Status are all strings, kept as
        /// imported.
        /// </summary>
        public int CodFiliado { get; set; }
        public string NomeFiliado { get; set; }
        public string Cnpj { get; set; }
        public string Site { get; set; }
        public string Email { get; set; }
        public string CatContribuicao { get; set; }
        public string CatCENP { get; set; }
        public string CodPerfilConsumo { get; set; }
        public string Estado1 { get; set; }
        public string Estado2 { get; set; }
        public string Estado3 { get; set; }
        public string CodUf { get; set; }
        public string CodCidade { get; set; }
        public string Logradouro { get; set; }
        public string NomeLogradouro { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Status { get; set; }
    }
}
