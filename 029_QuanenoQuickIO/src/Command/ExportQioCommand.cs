/*
 * Opens the modal export window for the loaded signal. Execute keeps the current
 * Mouse.OverrideCursor and hands it to ExportQIOViewModel.Iinitialization. It then shows
 * ExportQIOWindow bound to the main ViewModel. After the dialog closes, the finally block puts
 * AllowDrop and the cursor back. InternalCanExecute limits export by the recording's length in
 * milliseconds, and FilterName, AllFileName and FileName assemble a file dialog filter over
 * Settings.SupportFileTpye.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Command
{
    /// <summary>
    /// ExportQioCommand
    /// </summary>
    class ExportQioCommand : AbstractMenuItemCommand
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExportQioCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.ExportQio)
        {
        }

        #endregion

        #region Override Command Methods

        /// <summary>
        /// 実行メソッド
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            {
                ViewModel.AllowDrop = false;
                // Captured before Iinitialization and the dialog can change it, so the finally
                // block has the value to restore.
                Cursor originalCursor = Mouse.OverrideCursor;
                try
                {
                    if (ViewModel.Player != null)
                        ViewModel.Player.Stop();

                    ViewModel.ExportQIOViewModel.Iinitialization(originalCursor);

                    Window windows = new ExportQIOWindow
                    {
                        Owner = Window,
                        DataContext = ViewModel,
                        Title = GuiFactory.GetXmlDataProviderString("ExportQioSignalTitle"),
                        ShowInTaskbar = false,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize
                    };

                    // ShowDialog blocks until the window closes, so the finally block runs only
                    // after the export window is done.
                    windows.ShowDialog();
                    return;
                }
                finally
                {
                    ViewModel.AllowDrop = true;
                    //ステータスバーのカーソルが砂時計になる時がある為保険で入れておく↓
                    Mouse.OverrideCursor = originalCursor;
                    //ステータスバーのカーソルが砂時計になる時がある為保険で入れておく↑
                }
            }
        }

        /// <summary>
        /// 実行可能判断メソッド(InternalCanExecute)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected override bool InternalCanExecute(object parameter)
        {
            // The length in ms is samples × 1000 / SamplesPerSecond, done in long so the product
            // cannot overflow int. For example, 48,000,000 samples at 48,000 per second give
            // 1,000,000 ms and are allowed, while 48,048,000 give 1,001,000 and are not. Integer
            // division truncates, so a fraction of a millisecond over the limit still passes.
            return ViewModel.TelrevanFile != null &&
                   ViewModel.TelrevanFile.SampleDatas.Length > 0 &&
                   (((ViewModel.TelrevanFile.SampleDatas.Length * 1000L) / ViewModel.TelrevanFile.Format.SamplesPerSecond) <= 1000000L); //ExportがReadOutにかかる時間が約15分くらいになる時間設定(出力速度により変更の可能性あり)
        }

        #endregion

        #region Private Methods

        private static string FilterName
        {
            get
            {
                // With supported patterns P1 and P2 the result is the localized AllFile text plus
                // "(P1, P2)|P1;P2", followed by one FileName entry per type, each joined with a
                // bar.
                string filterName = GuiFactory.GetXmlDataProviderString("AllFile") + "(";
                AllFileName(ref filterName, true);
                filterName += ")|";
                AllFileName(ref filterName);
                filterName = Settings.SupportFileTpye.Aggregate(filterName,
                    (current, type) => current + ("|" + FileName(type)));
                return filterName;
            }
        }

        /// <summary>
        /// Appends each supported pattern to outstrng with a separator before all but the first.
        /// The separator is ", " for the visible text when isShow is true, and ";" for the pattern
        /// list otherwise. With no supported types, nothing is appended.
        /// </summary>
        private static void AllFileName(ref string outstrng, bool isShow = false)
        {
            for (int i = 0; i < Settings.SupportFileTpye.Length; i++)
            {
                if (i != 0)
                    outstrng = outstrng + (isShow ? ", " : ";");
                outstrng = outstrng + IOUtils.CombineExtension("*", Settings.SupportFileTpye[i]);
            }
        }

        /// <summary>
        /// Upper-cased extension, a space, the localized File text, then "(P)|P" with P from
        /// IOUtils.CombineExtension.
        /// </summary>
        private static string FileName(FileType type)
        {
            return type.GetFileTypeExtension().ToUpper() + " " +
                   GuiFactory.GetXmlDataProviderString("File") + String.Format("({0})|{0}", IOUtils.CombineExtension("*", type));
        }

        #endregion
    }
}
