using System.Windows.Forms;

namespace Quaneno.NorriTec.Utility
{
    /// <summary>
    /// Message box shown over the given owner window.
    /// </summary>
    public static class MessageBoxEx
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
