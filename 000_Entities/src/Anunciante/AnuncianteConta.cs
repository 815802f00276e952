/*
 * Links an Anunciante to an agency through three integer ids.
 */
namespace Entities.Anunciante
{
    public class AnuncianteConta
    {
        public int IdAnuncianteConta { get; set; }
        public int IdAnunciante { get; set; }
        public int IdAgencia { get; set; }
    }
}
