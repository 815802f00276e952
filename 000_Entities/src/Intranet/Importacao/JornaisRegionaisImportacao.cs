/*
 * Holds imported regional figures for a publication, month and year, with an optional state.
 */
namespace Entities.Intranet.Importacao
{
    public class JornaisRegionaisImportacao
    {
        public int codPublicacao { get; set; }
        public int? codEstado { get; set; }
        public int mes { get; set; }
        public int ano { get; set; }
        /// <summary>
        /// Each nullable figure (domingo, segSab, segDom) has an Interior counterpart, and null
        /// stays distinct from zero.
        /// </summary>
        public int? domingo { get; set; }
        public int? domingoInterior { get; set; }
        public int? segSab { get; set; }
        public int? segSabInterior { get; set; }
        public int? segDom { get; set; }
        public int? segDomInterior { get; set; }
    }
}
