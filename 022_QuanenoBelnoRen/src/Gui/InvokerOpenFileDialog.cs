using System.Windows.Forms;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// The Windows Forms open-file dialog, set up through its own properties; the chosen file is
    /// read from InvokeDialog after Invoke returns OK.
    /// </summary>
    internal class InvokerOpenFileDialog
    {
        public OpenFileDialog InvokeDialog { get; } = new OpenFileDialog();

        public string Title
        {
            get => InvokeDialog.Title;
            set => InvokeDialog.Title = value;
        }

        public string Filter
        {
            get => InvokeDialog.Filter;
            set => InvokeDialog.Filter = value;
        }

        public DialogResult Invoke()
        {
            return InvokeDialog.ShowDialog();
        }
    }
}
