/*
 * Gives the keyboard shortcut for a MenuCommandType as a Windows Forms Keys value, or Keys.None
 * when the type has none. Keys is a flags enumeration, so a key code and its modifiers are
 * combined with bitwise OR into one value. Create is static, and because the class is internal,
 * only code in the same assembly can call it.
 */
using System.Windows.Forms;

namespace Quaneno.NorriTec.Commands.Menu
{
    internal class MenuShortcutKeysFactory
    {
        /// <summary>
        /// Function keys cover the editor modes and build: F3 SelectMode, F4 EditMode, F5
        /// InsertMode, F6 ReplaceMode and F7 Build. F9 goes to QWriter and F1 to About. The others
        /// use Ctrl with a letter.
        /// </summary>
        public static Keys Create(MenuCommandType type)
        {
            switch (type)
            {
                case MenuCommandType.About:
                    return Keys.F1;
                case MenuCommandType.Build:
                    return Keys.F7;
                case MenuCommandType.Copy:
                    return Keys.C | Keys.Control;
                case MenuCommandType.Cut:
                    return Keys.X | Keys.Control;
                case MenuCommandType.Delete:
                    return Keys.Delete;
                case MenuCommandType.EditMode:
                    return Keys.F4;
                case MenuCommandType.Find:
                    return Keys.F | Keys.Control;
                case MenuCommandType.InsertMode:
                    return Keys.F5;
                case MenuCommandType.NewProject:
                    return Keys.N | Keys.Control;
                case MenuCommandType.OpenProject:
                    return Keys.O | Keys.Control;
                case MenuCommandType.Paste:
                    return Keys.V | Keys.Control;
                case MenuCommandType.QWriter:
                    return Keys.F9;
                case MenuCommandType.Redo:
                    // Redo is Ctrl+Shift+Z, and this value differs from Undo's Ctrl+Z only by the
                    // Shift flag.
                    return Keys.Z | Keys.Shift | Keys.Control;
                case MenuCommandType.Replace:
                    return Keys.H | Keys.Control;
                case MenuCommandType.ReplaceMode:
                    return Keys.F6;
                case MenuCommandType.Save:
                    return Keys.S | Keys.Control;
                case MenuCommandType.SelectAll:
                    return Keys.A | Keys.Control;
                case MenuCommandType.SelectMode:
                    return Keys.F3;
                case MenuCommandType.Undo:
                    return Keys.Z | Keys.Control;
                default:
                    // Keys.None has the value zero and means no shortcut is assigned to the type.
                    return Keys.None;
            }
        }
    }
}
