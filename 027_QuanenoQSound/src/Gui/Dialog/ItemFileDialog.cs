/*
 * Two enums: identifiers used as they stand, and a choice of target folder.
 */
namespace Quaneno.QSound.Gui.Dialog
{
    public enum EVType
    {
        NY3CB, NY3DB, NY4, NY5, IxbeZo, NY6, NY7AA, NY7BAorNY7CA, NX1, NX11FS21, NX11FS22, NX11FS23, NX13FS, NX13FM
    }

    internal enum TargetFolder { Original, Other }
}
