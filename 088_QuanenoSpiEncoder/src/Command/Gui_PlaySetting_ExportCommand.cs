/*
 * Opens the export form modally for the current ViewModel, owned by the window that CanExecute
 * recorded. Execute calls CanExecute itself and gives up if it returns false. The wait cursor
 * shows until the form is about to open.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Export操作のイベントを制御するクラスです。
    /// </summary>
    internal class Gui_PlaySetting_ExportCommand : Abstract_MenuItemCommand
    {
        /// <summary>
        /// 窓枠
        /// </summary>
        internal Window Window { get; private set; }

        /// <summary>
        /// クラスの初期化を行います。
        /// </summary>
        /// <param name="viewModel">ViewModelクラスを指定してください。</param>
        internal Gui_PlaySetting_ExportCommand( ViewModel viewModel ) : base( viewModel, MenuItemType.PlaySetting_Export ) { }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <param name="parameter">実行するウィンドウを指定してください。</param>
        public override void Execute( object parameter )
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Throwing jumps to the catch, which only resets the cursor. Every exception in
                // Execute is swallowed there.
                if( !this.CanExecute( parameter ) )
                {
                    throw new Exception();
                }

                var window = new ExportForm();

                window.DataContext = this.ViewModel;
                window.Owner = this.Window;
                // The cursor is reset before ShowDialog because ShowDialog blocks until the form
                // closes.
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // 待機時のマウス表示形状を解除
                Mouse.OverrideCursor = null;

                // 結果ウィンドウを表示
                window.ShowDialog();
            }
            catch( Exception )
            {
                // 待機時のマウス表示形状を解除
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// 処理を実行できるか判定します。
        /// </summary>
        /// <param name="parameter">実行するウィンドウを指定してください。</param>
        /// <returns>可能な場合trueを返します。</returns>
        public override bool CanExecute( object parameter )
        {
            try
            {
                // A null parameter keeps the window from an earlier call, so the command can stay
                // enabled.
                if( parameter != null )
                {
                	this.Window = parameter as Window;
                }

                // Unlike the other commands, a detached window only clears old events. The command
                // is still enabled while Window is not null.
                if( this.Window != null && PresentationSource.FromVisual(this.Window) == null )
                {
                    this.ClearOldEvent();
                }

                return this.SetEnabled( this.Window != null );
            }
            catch
            {
                return this.SetEnabled( false );
            }
        }
    }
}
