/*
 * Defines command contracts for Windows Forms menus: ICommand carries display state, a shortcut
 * and Run. The two smaller interfaces expose only checked state or text, together with enabled and
 * visible flags.
 */
using System.Windows.Forms;
using Quaneno.QSound.Service;

namespace Quaneno.QSound.Command
{
    internal interface ICommand
    {
        #region Properties
        bool CheckOnClick { get; }
        bool Checked { get; set; }
        bool Enable { get; }
        bool Visible { get; }
        string Text { get; set; }
        Keys ShortKeys { get; }
        string ShortcutKeyDisplayString { get; }
        System.Drawing.Image Image { get; }
        #endregion


        #region Methods
        void Run();

        #endregion
    }

    internal interface ICheckedCommand
    {
        bool Checked { get; set; }
        bool Enable { get; }
        bool Visible { get; }
    }

    internal interface ITextboxCommand
    {
        string Text { get; set; }
        bool Enable { get; }
        bool Visible { get; }
    }
}
