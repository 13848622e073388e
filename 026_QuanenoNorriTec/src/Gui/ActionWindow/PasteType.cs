/*
 * Paste modes, where Replace is 0 and Insert is 1.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public enum PasteType
    {
        Replace = 0,
        Insert = 1,
    }
}
