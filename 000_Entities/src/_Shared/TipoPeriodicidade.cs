/*
 * Id and description, plus ultimoMesAno and periodoFinal kept as strings, not dates.
 */
namespace Entities._Shared
{
    public class TipoPeriodicidade
    {
        public int idTipoPeriodicidade { get; set; }
        public string descricaoTipoPeriodicidade { get; set; }
        public string ultimoMesAno { get; set; }
        public string periodoFinal { get; set; }
    }
}
