/*
 * Progress dialog kinds, Loading and Saving, implicitly valued 0 and 1.
 */
namespace Quaneno.NorriTec.Gui.Dialog
{
    public enum ProgressDialogType
    {
        Loading,
        Saving
    }
}
