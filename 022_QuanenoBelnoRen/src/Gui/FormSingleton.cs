/*
 * Creates the main window and keeps it in the static MainForm property, with a new ViewModel as
 * its data context. It also wraps the window in a helper that holds a control reference. The
 * overload that takes a path performs the same setup first and then runs OpenCommand on that path,
 * so the window and view model exist before the file is opened.
 */
using Quaneno.BelnoRen.Commands;
using Quaneno.BelnoRen.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.BelnoRen.Gui
{
    /// <summary>
    /// FormSingleton 表單單例
    /// </summary>
    /// <remarks>
    /// 部分參考：
    /// https://stackoverflow.com/questions/3369019/calling-invoke-or-begininvoke-on-a-windows-forms-form-when-not-necessary
    /// https://stackoverflow.com/questions/442817/c-sharp-calling-a-function-from-a-form/442832#442832
    /// </remarks>
    public static class FormSingleton
    {
        #region 屬性
        private static StaThreadCaller _caller;
        public static Window MainForm { get; set; }
        #endregion
        #region 初始化
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="fileName">檔案路徑</param>
        public static void Initialize(string fileName)
        {
            Initialize();

            // 開啟檔案
            OpenCommand openCommand = new OpenCommand();
            openCommand.Execute(fileName);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Initialize()
        {
            // 主表單
            MainForm = new DefaultForm() { DataContext = new ViewModel() };

            // 控制幫助程式
            _caller = new StaThreadCaller(MainForm);
        }
        #endregion
        #region 類別
        /// <summary>
        /// Holds the control given at construction. BeginCall throws ArgumentNullException when
        /// method is null and does nothing else with its arguments.
        /// </summary>
        private class StaThreadCaller
        {
            private readonly Control _ctl;//控制

            public StaThreadCaller(Control ctl)
            {
                _ctl = ctl;
            }

            public void BeginCall(Delegate method, object[] arguments)
            {
                if (method == null)
                {
                    throw new ArgumentNullException("method");
                }
            }
        }
        #endregion
    }
}
