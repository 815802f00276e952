/*
 * Holds the start and end month and year of an import range, all as strings.
 */
namespace Entities.Intranet.Importacao
{
    public class FiltroImportacao
    {
        public string MesInicial { get; set; }
        public string AnoInicial { get; set; }
        public string MesFinal { get; set; }
        public string AnoFinal { get; set; }
    }
}
