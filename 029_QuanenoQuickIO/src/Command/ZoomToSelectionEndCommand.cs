/*
 * Scrolls the edit panel by moving the ruler's Minimum so that a view Range samples wide ends at
 * the selection end. The target is EndAddress minus Range, clamped to the interval from 0 to
 * ScrollMax. EditPanel is cached by InternalCanExecute, which also needs loaded data and a
 * selection longer than one sample, and Execute reads that cache.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Core;
using System;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// ZoomToSelectionEndCommand
    /// </summary>
    internal class ZoomToSelectionEndCommand : AbstractMenuItemCommand {
        /// <summary>
        /// EditPanel
        /// </summary>
        protected EditPanel EditPanel { get; private set; }

        /// <summary>
        /// ZoomToSelectionEndCommand
        /// </summary>
        internal ZoomToSelectionEndCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.ZoomToSelectionEnd, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                GuiFactory.ClearFocus(Window);

                ViewModel.AllowDrop = false;

                ViewModel.Player?.Stop();

                // Example: EndAddress 5000 and Range 1000 give 4000. With ScrollMax 3500, the
                // result becomes 3500. EndAddress 600 gives -400, which is raised to 0.
                var delta = ViewModel.Selected.EndAddress - EditPanel.SynthesizeHRulerProperties.Range;
                if (delta > EditPanel.SynthesizeHRulerProperties.ScrollMax) {
                    delta = (int)EditPanel.SynthesizeHRulerProperties.ScrollMax;
                }

                // The zero floor is applied after the ScrollMax cap, so a negative ScrollMax still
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
