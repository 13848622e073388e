/*
 * Opens the settings dialog modally over the main window. Execute stops playback and initializes
 * SettingsViewModel, passing true, before showing the window; drag-and-drop stays disabled until
 * it closes.
 */
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command {
    internal class SettingsCommand :
        AbstractMenuItemCommand {
        internal SettingsCommand( ViewModel viewModel ) :
            base( viewModel, MenuItemType.Settings, false ) {
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                ViewModel.SettingsViewModel.Iinitialization( true );
                SettingsWindow window = new SettingsWindow {
                    Owner = Window,
                    Title = GuiFactory.GetXmlDataProviderString( "SettingsTitle" ),
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                };
                // ShowDialog blocks until the window closes and its result is discarded; changes
                // made in the dialog go through the shared ViewModel set as its DataContext.
                _ = window.ShowDialog();
            } finally {
                // Drops are re-enabled even if initialization or the window throws.
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// コマンドを実行できるかどうかを判定するかどうか
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行出来る場合はTrue</returns>
        protected override bool InternalCanExecute( object parameter ) {
            // Enabled as soon as any file is loaded, regardless of selection or sample count.
            return ViewModel.TelrevanFile != null;
        }
    }
}
