/*
 * Toggles whether cues are shown, with file drop turned off while the toggle runs.
 */
using Quaneno.Quick_IO.Core;
using System;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// DisplayCueCommand
    /// </summary>
    internal class DisplayCueCommand : AbstractMenuItemCommand {
        /// <summary>
        /// DisplayCueCommand
        /// </summary>
        internal DisplayCueCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.DisplayCue, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                // If CanExecute reports false, the thrown exception leaves the method with the
                // flag unchanged, and the finally block still restores drop.
                if (!CanExecute(parameter)) {
                    throw new Exception();
                }

                // Each run flips the flag, so two runs return it to its first value.
                ViewModel.DisplayCue = !ViewModel.DisplayCue;

                ViewModel.AllowDrop = true;
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) => true;
    }
}
