/*
 * Builds the startup window from an optional project file path. It freezes the shared brushes,
 * reads the file's chip series when the file exists, and for four series creates a series-specific
 * window bound to a new ViewModel; otherwise it falls back to DefaultForm. View-model messages are
 * shown at once as message boxes while the window is active, or queued and shown together on the
 * next keyboard-focus change. Closing the window shuts down its dispatcher and disposes the view
 * model, and the project itself is opened only after the window has rendered its content.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Quaneno.QTone.Command;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    ///     シングルトンクラス、デザイン変更は非同期中の終了時はwidthとheightが-infinityになりContent取得まで時間がかかるから静的に利用する。
    /// </summary>
    public static class FormSingleton
    {
        /// <summary>
        /// アクティブフォーム
        /// </summary>
        public static Window MainForm { get; set; }

        /// <summary>
        /// Mainメソット外からのアクセスをサポートするクラス
        /// </summary>
        private static StaThreadCaller _caller;

        /// <summary>
        /// 起動フォームを初期化する
        /// </summary>
        public static void Initialize(string filePath)
        {
            // Freezing makes each shared brush read-only, which WPF requires before a Freezable
            // can be used from threads other than the one that created it.
            Settings.TitleFontBrush.Freeze();
            Settings.ElementFontBrush.Freeze();
            Settings.WhiteBrush.Freeze();
            Settings.TargetBrush.Freeze();
            Settings.BorderBrushBrush.Freeze();
            Settings.TabItemBackgroundBrush.Freeze();
            Settings.ErrorBrush.Freeze();
            Settings.CellBackgroundBrush.Freeze();

            // Stays null when the path is null, empty or names no existing file, which leads to
            // the DefaultForm branch.
            ChipSeries? chipSeries = null;

            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                chipSeries = QToneProjectManager.AnalysisProjectSeries(filePath);

            if (chipSeries != null)
            {
                switch (chipSeries.Value)
                {
                    // Only these four series get a series-specific window and view model; any
                    // other series gets DefaultForm.
                    case ChipSeries.NY2A:
                    case ChipSeries.NY2B:
                    case ChipSeries.NY2C:
                    case ChipSeries.NY2D:
                        {
                            MainForm = ChipSeriesWords.GetWindow(chipSeries.Value);
                            var viewModel = new ViewModel(chipSeries.Value);
                            MainForm.DataContext = viewModel;
                            MainForm.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            // The event may be raised off the UI thread, so the handler marshals
                            // to the window's dispatcher at Send, its highest priority.
                            viewModel.MessageChanged += (sender, args) =>
                            {
                                MainForm.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    if (MainForm.IsActive)
                                    {
                                        if (args.IsErrorMessage)
                                            MessageBoxFactory.ErrorMessageBoxShow(MainForm, args.Message, MessageBoxButton.OK);
                                        else
                                            MessageBoxFactory.WarningMessageBoxShow(MainForm, args.Message);
                                    }
                                    else
                                    {
                                        // While the window is inactive, messages are queued
                                        // instead of shown; the focus handler below flushes them.
                                        if (args.IsErrorMessage)
                                            viewModel.ErrorMessage.Add(args.Message);
                                        else
                                            viewModel.WarningMessage.Add(args.Message);
                                    }
                                }), DispatcherPriority.Send);
                            };
                            // Runs on both gaining and losing keyboard focus, and shows errors
                            // before warnings.
                            MainForm.IsKeyboardFocusWithinChanged += (sender, args) =>
                            {
                                if (viewModel.ErrorMessage.Count != 0)
                                {
                                    // Joins the queued messages with a newline between them, so
                                    // ["a","b"] gives "a\nb"; the separator is added only once the
                                    // accumulated text is non-empty.
                                    var errorMessage = viewModel.ErrorMessage.Aggregate(string.Empty, (current, message) =>
                                        current + ((current != string.Empty ? "\n" : string.Empty) + message));
                                    // The list is cleared before the modal box opens, so a focus
                                    // change caused by that box finds nothing left to show again.
                                    viewModel.ErrorMessage.Clear();
                                    MessageBoxFactory.ErrorMessageBoxShow(MainForm, errorMessage, MessageBoxButton.OK);
                                }
                                if (viewModel.WarningMessage.Count != 0)
                                {
                                    var warningMessage = viewModel.WarningMessage.Aggregate(string.Empty, (current, message) =>
                                        current + ((current != string.Empty ? "\n" : string.Empty) + message));
                                    viewModel.WarningMessage.Clear();
                                    MessageBoxFactory.WarningMessageBoxShow(MainForm, warningMessage);
                                }
                            };
                            MainForm.Closed += (sender, e) =>
                            {
                                // Stops the window's dispatcher loop, and with it message
                                // processing on the UI thread.
                                MainForm.Dispatcher.InvokeShutdown();
                                viewModel.Dispose();
                            };

                            //フォーム表示後にファイルを開く。
                            MainForm.ContentRendered += (sender, e) => new OpenProjectCommand(filePath, viewModel).Execute(MainForm);
                        }
                        break;
                    default:
                        MainForm = new DefaultForm();
                        break;
                }
            }
            else
                MainForm = new DefaultForm();

            // Wraps whichever window was chosen above, including DefaultForm.
            _caller = new StaThreadCaller(MainForm);
        }

        /// <summary>
        /// Mainメソット外からのアクセスをサポートするクラス
        /// </summary>
        private class StaThreadCaller
        {
            /// <summary>
            /// Keeps the given control for later calls.
            /// </summary>
            public StaThreadCaller(Control ctl)
            {
                _ctl = ctl;
            }

            private readonly Control _ctl;

            /// <summary>
            /// Rejects a null method with ArgumentNullException; arguments is not checked.
            /// </summary>
            public void BeginCall(Delegate method, object[] arguments)
            {
                if (method == null)
                    throw new ArgumentNullException("method");
            }
        }
    }
}
