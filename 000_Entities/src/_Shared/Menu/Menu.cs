/*
 * Menu has no members or logic.
 */
namespace Entities._Shared.Menu
{
    public class Menu
    {
    }
}
