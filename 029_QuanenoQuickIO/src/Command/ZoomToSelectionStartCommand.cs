/*
 * Scrolls the edit panel so that the ruler's Minimum sits at the selection start, clamped to the
 * interval from 0 to ScrollMax. EditPanel is cached by InternalCanExecute, which also requires
 * loaded data and a selection longer than one sample. Execute reads that cache, so the check must
 * run first.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// ZoomToSelectionStartCommand
    /// </summary>
    internal class ZoomToSelectionStartCommand : AbstractMenuItemCommand {
        /// <summary>
        /// EditPanel
        /// </summary>
        protected EditPanel EditPanel { get; private set; }

        /// <summary>
        /// ZoomToSelectionStartCommand
        /// </summary>
        internal ZoomToSelectionStartCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.ZoomToSelectionStart, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                GuiFactory.ClearFocus(Window);

                ViewModel.AllowDrop = false;

                ViewModel.Player?.Stop();

                // Example: StartAddress 2000 with ScrollMax 1500 gives 1500, the furthest scroll
                // position. StartAddress 800 stays at 800.
                var delta = ViewModel.Selected.StartAddress;
                if (delta > EditPanel.SynthesizeHRulerProperties.ScrollMax) {
                    delta = (int)EditPanel.SynthesizeHRulerProperties.ScrollMax;
                }

                // The zero floor is applied after the ScrollMax cap, so a negative cap still
                // yields 0.
                if (delta < 0) {
                    delta = 0;
                }

                EditPanel.SynthesizeHRulerProperties.Minimum = delta;
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) {
            EditPanel = Window.GetFirstChildOfTypes<EditPanel>();

            return ViewModel.TelrevanFile != null &&
                   EditPanel != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
                   ViewModel.Selected.Length > 1;
        }
    }
}
