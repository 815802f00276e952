/*
 * Holds estados as one string, not a list.
 */
namespace Entities._Shared
{
    public class Permissao
    {
        public string estados { get; set; }
    }
}
