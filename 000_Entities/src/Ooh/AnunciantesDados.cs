/*
 * Holds one detail row for an anunciante and campaign on a vehicle and point, for one date. It
 * includes point codes, sector, admin area levels 1 and 2, the Realizado count and Preco.
 */
using System;

namespace Entities.Ooh
{
    public class AnunciantesDados
    {
        public int IdAnunciante { get; set; }
        public string Anunciante { get; set; }
        public string Campanha { get; set; }
        public int IdVeiculo { get; set; }
        public string Veiculo { get; set; }
        public string CodigoPontoOohFiliado { get; set; }
        public string CodigoPlayerPontoOoh { get; set; }
        public DateTime Data { get; set; }
        /// <summary>
        /// DiaDaSemana is stored as text next to Data; it is not derived from Data here.
        /// </summary>
        public string DiaDaSemana { get; set; }
        public string Ponto { get; set; }
        public string Setor { get; set; }
        /// <summary>
        /// The admin area ids are strings, and level 2 carries only a long name.
        /// </summary>
        public string IdAdminAreaLevel1 { get; set; }
        public string AdminAreaLevel1ShortName { get; set; }
        public string AdminAreaLevel1LongName { get; set; }
        public string IdAdminAreaLevel2 { get; set; }
        public string AdminAreaLevel2LongName { get; set; }
        public int Realizado { get; set; }
        public double Preco { get; set; }
    }
}
