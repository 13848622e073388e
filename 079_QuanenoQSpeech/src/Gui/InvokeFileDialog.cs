/*
 * Wraps a Windows Forms FileDialog so callers set its title, filter, default extension, start
 * folder and file name through pass-through properties, then show it with Invoke. The properties
 * read and write the wrapped dialog directly, so they can be set in any order before Invoke, and
 * FileName holds the user's choice afterwards. Each subclass supplies the concrete dialog.
 */
using System.Windows.Forms;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// A Windows Forms file dialog set up through its own properties; the chosen files are read
    /// from InvokeDialog after Invoke returns OK.
    /// </summary>
    public abstract class InvokeFileDialog<T> where T : FileDialog
    {
        protected InvokeFileDialog(T dialog)
        {
            InvokeDialog = dialog;
        }

        public T InvokeDialog { get; }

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

        public string DefaultExt
        {
            get => InvokeDialog.DefaultExt;
            set => InvokeDialog.DefaultExt = value;
        }

        public string InitialDirectory
        {
            get => InvokeDialog.InitialDirectory;
            set => InvokeDialog.InitialDirectory = value;
        }

        public string FileName
        {
            get => InvokeDialog.FileName;
            set => InvokeDialog.FileName = value;
        }

        /// <summary>
        /// ShowDialog is modal and blocks until the user closes the dialog. FileName is meaningful
        /// only when the result is DialogResult.OK.
        /// </summary>
        public DialogResult Invoke()
        {
            return InvokeDialog.ShowDialog();
        }
    }

    public class InvokerOpenFileDialog : InvokeFileDialog<OpenFileDialog>
    {
        public InvokerOpenFileDialog() : base(new OpenFileDialog())
        {
        }

        /// <summary>
        /// With Multiselect true, every chosen path is in InvokeDialog.FileNames and FileName holds
        /// only the first.
        /// </summary>
        public bool Multiselect
        {
            get => InvokeDialog.Multiselect;
            set => InvokeDialog.Multiselect = value;
        }
    }

    public class InvokeSaveFileDialog : InvokeFileDialog<SaveFileDialog>
    {
        public InvokeSaveFileDialog() : base(new SaveFileDialog())
        {
        }
    }
}
