/*
 * Shows the revision history, read from the embedded HistoryData resource, in a modal window owned
 * by the current window, with drop disabled meanwhile.
 */
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Properties;
using System.IO;
using System.Text;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// HistoryCommand
    /// </summary>
    internal class HistoryCommand : AbstractMenuItemCommand {
        /// <summary>
        /// HistoryCommand
        /// </summary>
        internal HistoryCommand( Gui.ViewModel viewModel ) : base( viewModel, Core.MenuItemType.History, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                var window = new RevisionHistoryWpf() {
                    Owner = Window,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                };

                var data = (byte[])Properties.Resources.ResourceManager.GetObject("HistoryData");
                // Without the resource, the method returns before showing anything, and the
                // finally block still restores drop.
                if (data == null) {
                    return;
                }

                // The bytes are decoded as UTF-8 and encoded back, and the result reaches
                // LoadHistory as a fresh in-memory stream.
                var chars = Encoding.UTF8.GetChars(data);
                window.LoadHistory(new MemoryStream(Encoding.UTF8.GetBytes(chars)));

                // This blocks until the user closes the history window.
                window.ShowDialog();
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
