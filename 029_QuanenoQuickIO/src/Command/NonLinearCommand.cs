/*
 * Opens the non-linear dialog for the current selection as a modal window, after stopping playback
 * and preparing its view model with the selection. Drop stays disabled until the dialog closes.
 * The command needs at least 20 samples in the file, at least 20 selected samples and at least one
 * selected sync index, so a selection of 19 samples disables it.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// NonLinearCommand
    /// </summary>
    internal class NonLinearCommand : AbstractMenuItemCommand {
        /// <summary>
        /// NonLinearCommand
        /// </summary>
        internal NonLinearCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.NonLinear, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                ViewModel.Player?.Stop();

                // The selection is handed over before the window exists, so the dialog starts from
                // the selection that was current when the command ran.
                ViewModel.NonLinearViewModel.Iinitialization(ViewModel.Selected);

                // ShowDialog blocks, so the finally block runs only after the dialog has closed.
                new NonLinearWindow() {
                    Owner = this.Window,
                    Title = GuiFactory.GetXmlDataProviderString("NonLinearTitle"),
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    ResizeMode = System.Windows.ResizeMode.NoResize
                }
                .ShowDialog();
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) => ViewModel.TelrevanFile != null &&
                                                                          ViewModel.TelrevanFile.SampleDatas.Length >= 20 &&
                                                                          ViewModel.Selected.Length >= 20 &&
                                                                          ViewModel.SelectSyncIndexs.Value.Count > 0;
    }
}
