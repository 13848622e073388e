/*
 * Opens the power meter dialog for the selected sync points. Execute stops playback, requires at
 * least two selected syncs, initializes PowerMeterViewModel and shows a modal PowerMeterWindow.
 * InternalCanExecute also ties enablement to a control panel found in the window and to the mouse
 * position over it.
 */
using System.Windows;
using System.Windows.Input;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command {
    internal class PowerMeterCommand :
        AbstractMenuItemCommand {
        internal PowerMeterCommand( ViewModel viewModel ) :
            base( viewModel, MenuItemType.PowerMeter, false ) {
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                // With fewer than two selected syncs it shows E0010 with "2" as its argument and
                // opens nothing; playback has already been stopped.
                if ( ViewModel.SelectSyncIndexs.Value.Count < 2 ) {
                    MessageFactory.MessageBoxShow( ErrorCode.E0010, FormSingleton.MainForm, MessageBoxButton.OK, "2" );
                    return;
                }
                ViewModel.PowerMeterViewModel.Iinitialization();
                PowerMeterWindow window = new PowerMeterWindow {
                    Owner = Window,
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize
                };
                _ = window.ShowDialog();
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        protected CtrlPanel CtrlPanel { get; private set; }

        protected EditPanel EditPanel { get; private set; }

        /// <summary>
        /// コマンドを実行できるかどうかを判定するかどうか
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行出来る場合はTrue</returns>
        protected override bool InternalCanExecute( object parameter ) {
            // The panel lookups are kept once found. While Window or the panels are not yet
            // available they stay null, the command stays disabled, and the lookup is retried on
            // the next query.
            if ( EditPanel == null ) {
                EditPanel = Window?.GetFirstChildOfTypes<EditPanel>();
            }

            if ( CtrlPanel == null ) {
                CtrlPanel = EditPanel?.GetFirstChildOfTypes<CtrlPanel>();
            }
            // The mouse position is taken relative to CtrlPanel, so the command is disabled
            // whenever Inside judges the pointer to be over that panel.
            return CtrlPanel != null &&
                   ViewModel.TelrevanFile != null &&
                   ViewModel.Selected.Length != 0 &&
                   ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
                   !Inside( Mouse.GetPosition( CtrlPanel ), CtrlPanel );
        }
    }
}
