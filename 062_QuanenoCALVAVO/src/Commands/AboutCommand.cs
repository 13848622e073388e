/*
 * Shows the about dialog modally, owned by and centred on the main window, and keeps file drop on
 * the main window off while the dialog is open.
 */
namespace Quaneno.CALVAVO.Commands
{
    using Quaneno.CALVAVO.Gui;
    using Quaneno.Gui.Wpf;

    internal class AboutCommand : ICommands
    {
        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            // Drop is restored in the finally block, so it comes back even if the dialog throws.
            FormSingleton.MainForm.AllowDrop = false;
            try
            {
                global::Quaneno.Gui.AboutDialogWpf aboutDialog = new global::Quaneno.Gui.AboutDialogWpf();
                aboutDialog.Owner = FormSingleton.MainForm;
                aboutDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                aboutDialog.ShowDialog();
            }
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }
    }
}
