/*
 * Opens the About window modally, owned by and centred on the main form, and turns off file drop
 * on the main form until the window closes.
 */
using System.Windows;
using Quaneno.BelnoRen.Gui;

namespace Quaneno.BelnoRen.Commands
{
	/// <summary>
	/// Shows the About dialog centred on the main form.
	/// </summary>
	internal class AboutCommand : ICommands
	{
		public override void Execute(object parameter)
		{
            FormSingleton.MainForm.AllowDrop = false;
            try
            {
                var aboutDialog = new Quaneno.Gui.AboutDialogWpf
                {
                    Owner = FormSingleton.MainForm,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                aboutDialog.ShowDialog();
            }
            finally
            {
                // Restored in finally, so an exception from the dialog still re-enables drop.
                FormSingleton.MainForm.AllowDrop = true;
            }
        }
	}
}
