/*
 * Base for the menu and key commands. CanExecuteChanged is routed to WPF's
 * CommandManager.RequerySuggested, so CanExecute is re-queried whenever WPF suggests a requery,
 * not on explicit notifications. Inside treats all four edges as inclusive and rounds to four
 * decimals, so a position of -0.00004, or one 0.00003 past the width, still counts as inside.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// コマンドの規定クラス
    /// </summary>
    public abstract class ICommands : ICommand
    {
        #region イベント
        /// <summary>
        /// コマンドが変更された場合に実行されます
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to the static RequerySuggested event rather than to this
            // instance, so every command shares the same requery trigger.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// メニューを実行する
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public abstract void Execute(object parameter);

        /// <summary>
        /// パラメータが条件と合うか判定する( virtual )
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>合うか否か</returns>
        public virtual bool CanExecute(object parameter) => true;

        /// <summary>
        /// クリック位置がユーザ コントロール内部にあるかを判定する( static )
        /// </summary>
        /// <param name="position">クリックの座標系</param>
        /// <param name="userControl">判定するユーザ コントロール</param>
        /// <returns>内部にあるか否か</returns>
        protected static bool Inside(Point position, FrameworkElement userControl) => Math.Round(position.X, 4) >= 0.0 && Math.Round(position.Y, 4, MidpointRounding.AwayFromZero) >= 0.0 && Math.Round(position.Y - userControl.ActualHeight, 4, MidpointRounding.AwayFromZero) <= 0.0 && Math.Round(position.X - userControl.ActualWidth, 4, MidpointRounding.AwayFromZero) <= 0.0;
        #endregion
    }
}
