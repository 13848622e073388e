/*
 * Cancels the LED strip settings dialog. The parameter is either the Window itself, which is then
 * closed, or a CommandInformation carrying CancelEventArgs, whose Window only has its DialogResult
 * set.
 */
using System.Windows;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// ＬＥＤストリップ設定ダイアログのキャンセル操作のイベントを制御するクラスです。
    /// </summary>
    internal class Gui_LEDStripSettings_CancelCommand : ICommands
    {
        /// <summary>
        /// ViewModel情報
        /// </summary>
        private readonly ViewModel _viewModel;

        /// <summary>
        /// クラスを初期化を行います。
        /// </summary>
        /// <param name="viewModel">ViewModelを指定してください。</param>
        public Gui_LEDStripSettings_CancelCommand( ViewModel viewModel )
        {
            this._viewModel = viewModel;
        }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <param name="parameter">ウィンドウオブジェクトを指定してください。</param>
        public override void Execute( object parameter )
        {
            var window = parameter as Window;
            var info = parameter as Quaneno.Gui.Wpf.Core.CommandInformation<System.ComponentModel.CancelEventArgs>;
            // A CommandInformation parameter is unwrapped to reach its window.
            if( window == null && info != null )
            {
                window = info.Window;
            }

            if( this._viewModel == null || window == null )
            {
                return;
            }

            if( info != null )
            {
                // A result already set to true, as the verify command sets before closing, is
                // kept. Any other value becomes false.
                if( window.DialogResult != true )
                {
                    window.DialogResult = false;
                }
            }

            // Close is called only for a plain Window parameter. With CommandInformation the
            // window is left for its own closing path.
            if( info == null )
            {
                window.Close();
            }
        }
    }
}
