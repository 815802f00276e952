/*
 * Row with idRegiao and descricaoRegiao.
 */
namespace Entities._Shared
{
    public class Regiao
    {
        public int idRegiao { get; set; }
        public string descricaoRegiao { get; set; }
    }
}
