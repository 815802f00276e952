/*
 * Holds one imported publication with its name, Status text, and codes for filiado, type,
 * periodicity, circulation and category.
 */
namespace Entities.Intranet.Importacao
{
    public class PublicacaoImportacao
    {
        public int Codigo_Publica { get; set; }
        public string Nome_Publica { get; set; }
        public string Status { get; set; }
        public int Codigo_Filiado { get; set; }
        public int Codigo_TipoPub { get; set; }
        public int Codigo_Period { get; set; }
        public int Codigo_TipoCirc { get; set; }
        public int Codigo_CatPublica { get; set; }
        /// <summary>
        /// The weekday fields are non-nullable ints here, so a missing day reads as 0, while Uf and
        /// Cidade are nullable and can be absent.
        /// </summary>
        public int Domingo { get; set; }
        public int Segunda { get; set; }
        public int Terca { get; set; }
        public int Quarta { get; set; }
        public int Quinta { get; set; }
        public int Sexta { get; set; }
        public int Sabado { get; set; }
        public int? Uf { get; set; }
        public int? Cidade { get; set; }
    }
}
