using System.Windows.Forms;

namespace Quaneno.Gui.Forms
{
    /// <summary>
    /// Base of the modal Windows Forms dialogs: a fixed dialog frame without minimize and maximize
    /// boxes and without a task bar button. The derived dialog places itself.
    /// </summary>
    public class DialogBase : Form
    {
        public DialogBase()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
        }
    }
}
