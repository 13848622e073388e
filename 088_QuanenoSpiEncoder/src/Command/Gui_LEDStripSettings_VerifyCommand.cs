/*
 * Confirms the LED strip settings dialog. It applies the edited options through OptionVerify, then
 * closes the window with DialogResult true.
 */
using System.Windows;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// ＬＥＤストリップ設定ダイアログのマスター設定変更完了操作のハンドルを制御するクラスです。
    /// </summary>
    internal class Gui_LEDStripSettings_VerifyCommand : ICommands
    {
        /// <summary>
        /// ViewModel情報
        /// </summary>
        private readonly ViewModel _viewModel;
        /// <summary>
        /// クラスを初期化を行います。
        /// </summary>
        /// <param name="viewModel">ViewModelを指定してください。</param>
        public Gui_LEDStripSettings_VerifyCommand( ViewModel viewModel )
        {
            this._viewModel = viewModel;
        }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <param name="parameter">ウィンドウオブジェクトを指定してください。</param>
        public override void Execute( object parameter )
        {
            // This is a direct cast, so a non-Window parameter throws InvalidCastException. A null
            // parameter passes the cast and leads to the early return.
            var window = (Window)parameter;
            if( this._viewModel == null || window == null )
            {
                return;
            }

            // OptionVerify runs before DialogResult is set and the window closes.
            this._viewModel.LEDStripSettingsViewModel.OptionVerify();
            window.DialogResult = true;
            window.Close();
        }
    }
}
