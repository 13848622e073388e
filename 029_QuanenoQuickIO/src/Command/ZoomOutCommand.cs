/*
 * Zooms the edit panel out by one step by sending a wheel event with a negative delta to the
 * panel's wheel command. That command is built and stored in InternalCanExecute and then used by
 * Execute, so the check has to run first. The command is refused without loaded data, or when
 * GuiFactory.IsMinRulerDelta reports the limit for the file's sample count and the current ruler
 * range.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Core;
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// ZoomOutCommand
    /// </summary>
    internal class ZoomOutCommand : AbstractMenuItemCommand {
        /// <summary>
        /// Command
        /// </summary>
        protected ICommand Command { get; private set; }

        /// <summary>
        /// ZoomOutCommand
        /// </summary>
        internal ZoomOutCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.ZoomOut, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                GuiFactory.ClearFocus(Window);

                ViewModel.AllowDrop = false;

                ViewModel.Player?.Stop();

                // A delta of -120 is one backward wheel notch, so the wheel command zooms out by a
                // single step.
                Command.Execute(new MouseWheelEventArgs(InputManager.Current.PrimaryMouseDevice, 0, -120));
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) {
            var editPanel = Window.GetFirstChildOfTypes<EditPanel>();

            if (ViewModel.TelrevanFile == null ||
                editPanel == null ||
                ViewModel.TelrevanFile.SampleDatas.Length == 0
            ) {
                return false;
            }

            var scrollBar = editPanel.GetFirstChildOfTypes<ScrollBar>();
            var ctrlPanel = editPanel.GetFirstChildOfTypes<CtrlPanel>();
            // The command is rebuilt from the panels found on each check.
            Command = new EditPanel.MouseWheelChangeCommand(scrollBar, editPanel, ctrlPanel, editPanel.SynthesizeHRulerProperties);

            return Command != null &&
                   scrollBar != null &&
                   ctrlPanel != null &&
                   !GuiFactory.IsMinRulerDelta(ViewModel.TelrevanFile.SampleDatas.Length, editPanel.SynthesizeHRulerProperties.Range);
        }
    }
}
