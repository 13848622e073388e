/*
 * Zooms the edit panel in by one step by feeding a synthetic mouse-wheel event to the panel's own
 * wheel command. InternalCanExecute looks up the edit panel, its scroll bar and its control panel,
 * builds that command and stores it in Command. Execute uses the stored command, so a CanExecute
 * check must come first. The command is refused when no data is loaded or when
 * GuiFactory.IsMaxRulerDelta reports the limit for the panel's data length and ruler range.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Core;
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// ZoomInCommand
    /// </summary>
    internal class ZoomInCommand : AbstractMenuItemCommand {
        /// <summary>
        /// Command
        /// </summary>
        protected ICommand Command { get; private set; }

        /// <summary>
        /// ZoomInCommand
        /// </summary>
        internal ZoomInCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.ZoomIn, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                // Focus is cleared before zooming.
                GuiFactory.ClearFocus(Window);

                ViewModel.AllowDrop = false;

                ViewModel.Player?.Stop();

                // A delta of +120, one standard wheel notch, makes the wheel command zoom in by
                // one step, just as a single forward wheel turn would.
                Command.Execute(new MouseWheelEventArgs(InputManager.Current.PrimaryMouseDevice, 0, 120));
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
            // The command is rebuilt on each check, so it refers to the panels found at that
            // moment.
            Command = new EditPanel.MouseWheelChangeCommand(scrollBar, editPanel, ctrlPanel, editPanel.SynthesizeHRulerProperties);

            return Command != null &&
                   scrollBar != null &&
                   ctrlPanel != null &&
                   !GuiFactory.IsMaxRulerDelta(editPanel.SampleDatas.Length, editPanel.SynthesizeHRulerProperties.Range);
        }

        /// <summary>
        /// IsAddHRulerPropertiesDelta
        /// </summary>
        private bool IsAddHRulerPropertiesDelta( double delta ) {
            var newValue = ViewModel.TelrevanFile.SampleDatas.Length - 1;
            for (var i = 0; i < delta + 1; i++) {
                if ((newValue / 2) >= 10) {
                    newValue /= 2;
                } else {
                    return false;
                }
            }

            return true;
        }
    }
}
