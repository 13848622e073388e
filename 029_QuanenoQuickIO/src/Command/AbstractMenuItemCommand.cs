/*
 * Base for the menu commands. The sealed CanExecute remembers the last Window passed to it as the
 * parameter, applies the window checks, then asks the subclass's InternalCanExecute and copies the
 * answer into the ViewModel's command entry for this MenuItemType. Subclasses use ViewModel and
 * Window in Execute, so Window is set only once CanExecute has received a window.
 */
using System;
using System.Windows;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// メニュー項目コマンドの抽象クラス
    /// </summary>
    abstract class AbstractMenuItemCommand : ICommands
    {
        #region コンストラクタ
        /// <summary>
        /// AbstractMenuItemCommandクラスのコンストラクタ
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        /// <param name="menuItemType">メニューの項目</param>
        protected AbstractMenuItemCommand(Quaneno.Quick_IO.Gui.ViewModel viewModel, MenuItemType menuItemType, bool isActive = false)
        {
            IsActive = isActive;
            Window = null;
            ViewModel = viewModel;
            MenuItemType = menuItemType;
        }
        #endregion
        #region メゾット
        /// <summary>
        /// Writes the result into the Commands entry keyed by this command's MenuItemType and hands
        /// the same value back, so the menu state and the returned value always match.
        /// </summary>
        private bool SetEnabled(bool enabled)
        {
            ViewModel.Commands[MenuItemType].Enabled = enabled;
            return enabled;
        }
        #endregion
        #region privateメゾット
        /// <summary>
        /// コマンドを実行可能かどうか返す
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        /// <returns>実行可能かどうか</returns>
        public sealed override bool CanExecute(object parameter)
        {
            Window w = parameter as Window;
            // A later call whose parameter is not a Window keeps the window remembered from an
            // earlier call.
            if (w != null && !w.Equals(Window))
            {
                Window = w;
            }

            // 親ウィンドウがない場合
            if (w == null && Window == null)
            {
                return SetEnabled(false);
            }

            //メインウィンドウに限定される機能である場合はウィンドウをチェックする
            if (Window != null && !Window.IsActive && IsActive)
            {
                // This return skips SetEnabled, so the Commands entry keeps whatever value it had
                // before.
                return false;
            }

            return SetEnabled(InternalCanExecute(parameter));
        }
        /// <summary>
        /// コマンドを実行可能かどうか返す
        /// </summary>
        /// <param name="parameter">続く処理に渡されるパラメーター</param>
        /// <returns>実行可能かどうか</returns>
        protected abstract bool InternalCanExecute(object parameter);
        #endregion
        #region プロパティ
        /// <summary>
        /// GUI管理クラスから取得
        /// </summary>
        protected Quaneno.Quick_IO.Gui.ViewModel ViewModel { get; }
        /// <summary>
        /// メニュー項目種類
        /// </summary>
        protected MenuItemType MenuItemType { get; }
        /// <summary>
        /// メインウィンドウから取得
        /// </summary>
        protected Window Window { get; private set; }
        /// <summary>
        /// When true, the command is refused while the remembered window is not the active one; the
        /// constructor's default is false.
        /// </summary>
        protected bool IsActive { get; }
        #endregion
    }
}
