/*
 * Opens the flashing dialog as a modal window over the current window, after preparing its view
 * model, and keeps file drop turned off while it is open. The command is offered only when sample
 * data is loaded and the selection is not empty.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System.Windows;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// FlashingCommand
    /// </summary>
    internal class FlashingCommand : AbstractMenuItemCommand {
        /// <summary>
        /// FlashingCommand
        /// </summary>
        internal FlashingCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.Flashing, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                // This runs before the window is created, so the dialog, bound to ViewModel,
                // starts from the prepared state.
                ViewModel.FlashingViewModel.Iinitialization();

                ViewModel.AllowDrop = false;

                // ShowDialog blocks until the dialog closes, so drop stays disabled for the whole
                // time the dialog is open.
                new FlashingWindow() {
                    Owner = Window,
                    Title = GuiFactory.GetXmlDataProviderString("FlashingTitle"),
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ResizeMode = ResizeMode.NoResize
                }
                .ShowDialog();
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter )
            => ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length != 0 && ViewModel.Selected.Length > 0;
    }
}
