/*
 * Scroll directions; Stop is 0 and therefore the default value.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    internal enum ScrollAction
    {
        Stop = 0,
        Left = 1,
        Right = 2,
    }
}
