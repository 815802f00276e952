/*
 * Holds one integer per weekday, Sunday through Saturday, for a publication in a given month and
 * year.
 */
namespace Entities.Intranet.Importacao
{
    public class JornaisDiasDaSemanaImportacao
    {
        public int codPublicacao { get; set; }
        public int mes { get; set; }
        public int ano { get; set; }
        /// <summary>
        /// These are non-nullable ints, so a missing day reads as 0.
        /// </summary>
        public int domingo { get; set; }
        public int segunda { get; set; }
        public int terca { get; set; }
        public int quarta { get; set; }
        public int quinta { get; set; }
        public int sexta { get; set; }
        public int sabado { get; set; }
    }
}
