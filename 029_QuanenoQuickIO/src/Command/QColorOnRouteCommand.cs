/*
 * Opens the Q-color-on-route dialog. With exactly three selected syncs, it stops playback, resets
 * ColorOnRouteViewModel and shows a modal QColorOnRouteWindow with a localized title, bound to the
 * shared ViewModel.
 */
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command {
    internal class QColorOnRouteCommand :
        AbstractMenuItemCommand {
        internal QColorOnRouteCommand( ViewModel viewModel ) :
            base( viewModel, MenuItemType.QColorOnRoute, false ) {
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                // The count check runs after playback is stopped, so a rejected attempt, reported
                // as E0011 with "3", still halts the player.
                if ( ViewModel.SelectSyncIndexs.Value.Count != 3 ) {
                    MessageFactory.MessageBoxShow( ErrorCode.E0011, FormSingleton.MainForm, MessageBoxButton.OK, "3" );
                    return;
                }

                ViewModel.ColorOnRouteViewModel.Iinitialization();
                QColorOnRouteWindow window = new QColorOnRouteWindow {
                    Owner = Window,
                    Title = GuiFactory.GetXmlDataProviderString( "QColorwithOnRouteTitle" ),
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                };
                _ = window.ShowDialog();
            } finally {
                // Drops are re-enabled on every exit, including the early return and any exception
                // from the dialog.
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// コマンドを実行できるかどうかを判定するかどうか
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行出来る場合はTrue</returns>
        protected override bool InternalCanExecute( object parameter ) {
            // Enabled with a loaded file and a non-empty selection; unlike several sibling
            // commands it does not also require the file to contain samples.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.Selected.Length != 0;
        }
    }
}
