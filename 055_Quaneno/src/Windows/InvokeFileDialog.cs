using System.Threading;
using System.Windows.Forms;

namespace Quaneno.Windows
{
    /// <summary>
    /// A Windows Forms file dialog that can be shown from any thread: Invoke shows it on the
    /// calling thread when that is an STA thread, else on a new STA thread, and waits for it.
    /// The settings are those of the dialog itself (InvokeDialog).
    /// </summary>
    public abstract class InvokeFileDialog<T> where T : FileDialog, new()
    {
        protected InvokeFileDialog()
        {
            InvokeDialog = new T();
        }

        /// <summary>
        /// The dialog that is shown; after Invoke it holds the chosen file names.
        /// </summary>
        public T InvokeDialog { get; }

        public string Title
        {
            get { return InvokeDialog.Title; }
            set { InvokeDialog.Title = value; }
        }

        public string Filter
        {
            get { return InvokeDialog.Filter; }
            set { InvokeDialog.Filter = value; }
        }

        public string DefaultExt
        {
            get { return InvokeDialog.DefaultExt; }
            set { InvokeDialog.DefaultExt = value; }
        }

        public string InitialDirectory
        {
            get { return InvokeDialog.InitialDirectory; }
            set { InvokeDialog.InitialDirectory = value; }
        }

        public string FileName
        {
            get { return InvokeDialog.FileName; }
            set { InvokeDialog.FileName = value; }
        }

        public string[] FileNames => InvokeDialog.FileNames;

        /// <summary>
        /// Shows the dialog owned by the given window (none when null) and returns how it was
        /// closed.
        /// </summary>
        public DialogResult Invoke(IWin32Window owner)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                return InvokeDialog.ShowDialog(owner);
            }
            DialogResult result = DialogResult.Cancel;
            var thread = new Thread(() => result = InvokeDialog.ShowDialog(owner));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return result;
        }

        public DialogResult ShowDialog()
        {
            return Invoke(null);
        }
    }

    /// <summary>
    /// An open-file dialog that can be shown from any thread.
    /// </summary>
    public class InvokeOpenFileDialog : InvokeFileDialog<OpenFileDialog>
    {
        public bool Multiselect
        {
            get { return InvokeDialog.Multiselect; }
            set { InvokeDialog.Multiselect = value; }
        }
    }

    /// <summary>
    /// The open-file dialog under the name some tools use.
    /// </summary>
    public class InvokerOpenFileDialog : InvokeOpenFileDialog
    {
    }

    /// <summary>
    /// A save-file dialog that can be shown from any thread.
    /// </summary>
    public class InvokeSaveFileDialog : InvokeFileDialog<SaveFileDialog>
    {
    }
}
