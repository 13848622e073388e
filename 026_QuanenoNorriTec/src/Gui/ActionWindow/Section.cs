/*
 * Window sections; None is 0 and therefore the default value.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public enum Section
    {
        None = 0,
        Information = 1,
        EditArea = 2,
    }
}
