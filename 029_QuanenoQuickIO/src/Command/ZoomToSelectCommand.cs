/*
 * Zooms the edit panel to the current selection through the panel's select-wheel command, with
 * focus cleared, playback stopped and drop disabled during the change. InternalCanExecute builds
 * that command with the view model and the panels, and stores it for Execute, so the check must
 * run first.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Core;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// ZoomToSelectCommand
    /// </summary>
    internal class ZoomToSelectCommand : AbstractMenuItemCommand {
        /// <summary>
        /// Command
        /// </summary>
        protected ICommand Command { get; private set; }

        /// <summary>
        /// ZoomToSelectCommand
        /// </summary>
        internal ZoomToSelectCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.ZoomToSelect, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                GuiFactory.ClearFocus(Window);

                ViewModel.AllowDrop = false;

                ViewModel.Player?.Stop();

                // The select command takes no wheel event, so it is executed with null.
                Command.Execute(null);
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) {
            var editPanel = Window.GetFirstChildOfTypes<EditPanel>();

            // A selection of 10 samples or fewer is refused, so 11 is the smallest selection that
            // enables the command.
            if (ViewModel.TelrevanFile == null ||
                editPanel == null ||
                ViewModel.TelrevanFile.SampleDatas.Length == 0 ||
                ViewModel.Selected.Length <= 10
            ) {
                return false;
            }

            var scrollBar = editPanel.GetFirstChildOfTypes<ScrollBar>();
            var ctrlPanel = editPanel.GetFirstChildOfTypes<CtrlPanel>();
            // The command is created anew on each check from the panels found at that moment.
            Command = new EditPanel.MouseWheelSelectCommand(
                ViewModel,
                scrollBar,
                editPanel,
                ctrlPanel,
                editPanel.SynthesizeHRulerProperties
            );

            return Command != null && scrollBar != null && ctrlPanel != null;
        }
    }
}
