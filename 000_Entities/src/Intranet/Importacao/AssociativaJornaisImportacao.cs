/*
 * Pairs a publication code with an integer day count.
 */
namespace Entities.Intranet.Importacao
{
    public class AssociativaJornaisImportacao
    {
        public int Codigo_Publica { get; set; }
        public int QtdeDias { get; set; }
    }
}
