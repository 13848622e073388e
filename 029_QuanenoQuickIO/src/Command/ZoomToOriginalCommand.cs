/*
 * Returns the edit panel to its widest view. The ruler is reset to cover every sample, and then
 * one zoom-out wheel step is applied through the panel's wheel command. InternalCanExecute caches
 * the EditPanel and builds Command, and Execute uses both, so CanExecute must run first. The
 * command is refused when no data is loaded or when GuiFactory.IsMinRulerDelta already reports the
 * limit for the data length and ruler range.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Core;
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// ZoomToOriginalCommand
    /// </summary>
    internal class ZoomToOriginalCommand : AbstractMenuItemCommand {
        /// <summary>
        /// EditPanel
        /// </summary>
        protected EditPanel EditPanel { get; private set; }

        /// <summary>
        /// Command
        /// </summary>
        protected ICommand Command { get; private set; }

        /// <summary>
        /// ZoomToOriginalCommand
        /// </summary>
        internal ZoomToOriginalCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.ZoomToOriginal, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                GuiFactory.ClearFocus(Window);

                ViewModel.AllowDrop = false;

                ViewModel.Player?.Stop();

                // The ruler is first reset to the whole data range, ending at length - 1; for 1000
                // samples that is 0 to 999.
                EditPanel.SynthesizeHRulerProperties.SampleCahnge(0, EditPanel.SampleDatas.Length - 1, 1);
                // The zoom-out step of -120 runs after the reset, so the wheel command works from
                // the full range.
                Command.Execute(new MouseWheelEventArgs(InputManager.Current.PrimaryMouseDevice, 0, -120));
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) {
            // The panel is looked up anew on each check and kept in EditPanel for Execute.
            EditPanel = Window.GetFirstChildOfTypes<EditPanel>();

            if (ViewModel.TelrevanFile == null ||
                EditPanel == null ||
                ViewModel.TelrevanFile.SampleDatas.Length == 0
            ) {
                return false;
            }

            var scrollBar = EditPanel.GetFirstChildOfTypes<ScrollBar>();
            var ctrlPanel = EditPanel.GetFirstChildOfTypes<CtrlPanel>();
            Command = new EditPanel.MouseWheelChangeCommand(scrollBar, EditPanel, ctrlPanel, EditPanel.SynthesizeHRulerProperties);

            return Command != null &&
                   scrollBar != null &&
                   ctrlPanel != null &&
                   !GuiFactory.IsMinRulerDelta(EditPanel.SampleDatas.Length, EditPanel.SynthesizeHRulerProperties.Range);
        }
    }
}
