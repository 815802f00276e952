/*
 * Holds one imported breakdown line for a magazine. It uses the same period keys as
 * RevistasImportacao, plus ordem, discriminacao text, and integer empresas and exemplares counts.
 */
namespace Entities.Intranet.Importacao
{
    public class RevistasDiscriminacaoImportacao
    {
        public int codPublicacao { get; set; }
        public int codTipoPeriodicidade { get; set; }
        public int mes { get; set; }
        public int ano { get; set; }
        public int mesFinal { get; set; }
        public int anoFinal { get; set; }
        public int idPeriodo { get; set; }
        public string periodo { get; set; }
        public int anoPeriodo { get; set; }
        public int ordem { get; set; }
        public string discriminacao { get; set; }
        public int empresas { get; set; }
        public int exemplares { get; set; }
        /// <summary>
        /// flagRamoEspecialidade is a string, so it is not limited to true or false.
        /// </summary>
        public string flagRamoEspecialidade { get; set; }
    }
}
