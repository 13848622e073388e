/*
 * Opens the LED strip settings dialog modally over the command's window, after refreshing the
 * dialog's options from the current settings. The command is enabled whenever the base class
 * supplies a window.
 */
using System.Windows;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// LEDストリップ設定ボタンのイベントを制御するクラスです。
    /// </summary>
    internal class Gui_LEDStripSettingsCommand : Abstract_Window_MenuItemCommand
    {
        /// <summary>
        /// クラスの初期化を行います。
        /// </summary>
        /// <param name="viewModel">ViewModelクラスを指定してください。</param>
        public Gui_LEDStripSettingsCommand( ViewModel viewModel ) : base( viewModel, MenuItemType.LEDStripSettings, true ) { }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        protected override void Execute()
        {
            // Any override cursor is cleared before the modal dialog opens, so the dialog shows
            // the normal pointer.
            Mouse.OverrideCursor = null;

            // 現在の設定でオプションを初期化する
            this.ViewModel.LEDStripSettingsViewModel.OptionInitialization();

            // The whole ViewModel is the DataContext, so the dialog's commands share the same
            // LEDStripSettingsViewModel. ShowDialog blocks until the dialog closes.
            var window = new LEDStripSettingsWindow()
            {
                DataContext = this.ViewModel, Owner = this.Window,
            };

            window.ShowDialog();

        }

        /// <summary>
        /// 処理を実行できるか判定します。
        /// </summary>
        /// <returns>可能な場合trueを返します。</returns>
        protected override bool CanExecute()
        {
            try
            {
                return this.Window != null;
            }
            catch
            {
                return false;
            }
        }
    }
}
