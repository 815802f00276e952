using System.Collections.Generic;

namespace Entities.Intranet.Importacao
{
    /// <summary>
    /// Has the same four range parts as FiltroImportacao, but each is a list of strings, plus a
    /// list of import types.
    /// </summary>
    public class FiltrosImportacao
    {
        /// <summary>
        /// None of these lists is initialized, so each is null until it is assigned.
        /// </summary>
        public List<string> MesInicial { get; set; }
        public List<string> MesFinal { get; set; }
        public List<string> AnoInicial { get; set; }
        public List<string> AnoFinal { get; set; }
        public List<string> TipoImportacao { get; set; }
    }
}
