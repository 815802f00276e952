/*
 * A named period spanning MesInicio to MesFim, both kept as integer month numbers.
 */
namespace Entities.Spa
{
    public class Periodo
    {
        public int IdPeriodo { get; set; }
        public string Descricao { get; set; }
        public int MesInicio { get; set; }
        public int MesFim { get; set; }
    }
}
