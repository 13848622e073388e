/*
 * Turns a two-element command parameter, with an EventArgs at index 0 and a window source at index
 * 1, into typed Window and EventArgs properties, then runs a subclass's parameterless CanExecute
 * and Execute inside a guarded sequence. The public CanExecute(object) must run first because it
 * fills Objects, Window and EventArgs, which the subclass methods read. Execute(object) calls it
 * itself for that reason. Around the subclass's work, drag-and-drop on the view model and the
 * window's load timer are switched off and any pending UI edit is cancelled. Both are restored
 * afterwards whether the work succeeded or threw.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 建立一個以 System.EventArgs & System.Windows.Window 物件自訂指令基底類別。
    /// </summary>
    internal abstract class Abstract_EventArg_WindowCommand : Abstract_GuiCommand
    {
        #region Protected Abstract

        /// <summary>
        /// 執行動作
        /// </summary>
        protected abstract void Execute();

        /// <summary>
        /// 執行動作
        /// </summary>
        protected abstract bool CanExecute();

        #endregion

        #region Protected Properties

        /// <summary>
        /// WPF視窗
        /// </summary>
        protected internal Window Window { get; private set; }

        /// <summary>
        /// WPF事件引數
        /// </summary>
        protected internal EventArgs EventArgs { get; private set; }
        
        /// <summary>
        /// 參數集合
        /// </summary>
        protected internal object[] Objects { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// 初始化一個以 System.EventArgs & System.Windows.Window 物件自訂指令類別。
        /// </summary>
        protected Abstract_EventArg_WindowCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// 執行動作
        /// </summary>
        public sealed override void Execute(object parameter)
        {
            // Any failure, including a false CanExecute turned into a thrown Exception, ends in
            // ExecuteException, which does nothing unless a subclass overrides it. The finally
            // block still restarts the load timer when a window is known and re-enables drop.
            // Window is resolved only on a call where it is still null, so once set, later
            // parameters cannot point the command at another window. RunExternalCommand called
            // from a subclass's Execute turns drop off again, but this finally turns it back on.
            try
            {
                // 防呆
                if (!CanExecute(parameter))
                    throw new Exception();

                // 禁止拖放
                ViewModel.AllowDrop = false;

                // 禁用進度條
                GuiFactory.LoadTimerStop(Window);

                // 取消使用者在GUI上的操作
                CancelUiEdit();

                // 執行動作
                Execute();
            }
            catch
            {
                // 執行失敗
                ExecuteException();
            }
            finally
            {
                // 啟用進度條
                if (Window != null)
                    GuiFactory.LoadTimerStart(Window);

                // 啟用拖放
                if (ViewModel != null)
                    ViewModel.AllowDrop = true;
            }
            
        }

        /// <summary>
        /// 執行動作
        /// </summary>
        public sealed override bool CanExecute(object parameter)
        {
            // 轉換成待轉換格式
            Objects = parameter as object[];

            // 防呆
            if (Objects == null || Objects.Length != 2 )
                return false;
               
            // 參數轉換：視窗物件
            if (Window == null)
                Window = GuiFactory.GetWindow(Objects[1]);

            // 參數轉換：事件物件
            EventArgs = Objects[0] as EventArgs;

            // 防呆
            if (EventArgs == null)
                return false;

            // 執行實際方法
            return CanExecute();
        }

        /// <summary>
        /// 執行錯誤：
        /// </summary>
        protected virtual void ExecuteException()
        {
        }

        /// <summary>
        /// 執行外部動作
        /// </summary>
        protected void RunExternalCommand(ICommand command, object parameter)
        {
            // 是否允許進行指令執行
            if (command.CanExecute(parameter))
            {
                // 執行指令
                command.Execute(parameter);

                // 禁止拖放
                ViewModel.AllowDrop = false;
            }
        }

        /// <summary>
        /// 取消使用者在WPF的操作
        /// </summary>
        protected virtual void CancelUiEdit()
        {
            // Overridable so a subclass can replace or extend the cancelling of in-progress edits
            // on the window, which happens just before its Execute runs.
            GuiFactory.CancelUiEdit(Window);
        }

        #endregion
    }
}
