/*
 * Imports a logic analyzer CSV file as signal data and checks how its signals map onto the current
 * file's syncs. Open asks for a file and confirms it exists. It then reads the file on a
 * background task behind a modal progress dialog, with reader progress scaled to 0–99 and 100 sent
 * just before the dialog closes. A readable logic analyzer file becomes Signals, keyed by position
 * with levels reduced to 0 or 255, and its path goes into FilePath. Signal lists the Q names that
 * fit the current sync count, and the verifier from Verify rejects selections that repeat a
 * replacement target or would push the sync count past 32.
 */
#region Quaneno.Quick_IO

using Microsoft.Win32;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Signal;
using Quaneno.Signal.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MessageFactory = Quaneno.Quick_IO.Factory.MessageFactory;
using Point = System.Drawing.Point;

#endregion

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// 論理解析CSVインポートのビュー・モデル
    /// </summary>
    public class ImportLogicAnalyzerCsvViewModel
    {
        /// <summary>
        /// 論理解析CSVインポートのCSVチェック
        /// </summary>
        internal class ImportCsvFileVerify : IImportCsvFileVerify
        {
            protected Window Window { get; }
            protected ViewModel ViewModel { get; }

            internal ImportCsvFileVerify(Window window, ViewModel viewModel)
            {
                Window = window;
                ViewModel = viewModel;
            }

            /// <summary>
            /// Rejects an empty list, two entries that replace the same signal, or too many added
            /// signals. On the first problem it shows the matching message and returns false;
            /// otherwise it returns true.
            /// </summary>
            public bool Execute(List<CsvSignal> csvSignals)
            {
                if (csvSignals.Count == 0)
                {
                    // An empty list gets its own message, so later checks can assume at least one
                    // entry.
                    MessageFactory.MessageBoxShow(ErrorCode.E0010, Window, MessageBoxButton.OK, "1");
                    return false;
                }
                // Starts from the syncs already in the file; each entry without a replacement
                // target counts as one more sync.
                byte count = ViewModel.TelrevanFile.FileInfo.SyncCount;
                for (int i = 0; i < csvSignals.Count; i++)
                {
                    // An entry with a replacement target is compared only with later entries, so
                    // the first duplicate pair found is reported with the earlier entry's number
                    // first.
                    if (!string.IsNullOrEmpty(csvSignals[i].ReplaceSignal))
                    {
                        for (int j = i + 1; j < csvSignals.Count; j++)
                        {
                            if (csvSignals[i].ReplaceSignal == csvSignals[j].ReplaceSignal)
                            {
                                MessageFactory.MessageBoxShow(
                                    ErrorCode.E001D,
                                    Window, MessageBoxButton.OK,
                                    csvSignals[i].Number,
                                    csvSignals[i].ReplaceSignal,
                                    csvSignals[j].Number);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        count = (byte)(count + 1);
                        // 32 equals the number of entries in COLLECTION. With 30 existing syncs,
                        // the third added signal raises count to 33 and is rejected, naming that
                        // entry.
                        if (32 < count)
                        {
                            MessageFactory.MessageBoxShow(ErrorCode.E001E, Window, MessageBoxButton.OK, csvSignals[i].Number, "Quick-IO");
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// 論理解析CSVインポートのビューモデル
        /// </summary>
        /// <param name="viewModel"></param>
        public ImportLogicAnalyzerCsvViewModel(ViewModel viewModel) => ViewModel = viewModel;

        /// <summary>
        /// 論理解析CSVインポートのモデル
        /// </summary>
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// ファイルパスの取得
        /// </summary>
        public BaseOption<string> FilePath { get; } = new BaseOption<string>(string.Empty, true);

        /// <summary>
        /// 論理解析CSVインポートでのシグナルデータコレクション
        /// </summary>
        private static Dictionary<QioSignal, int> COLLECTION { get => 
                    new Dictionary<QioSignal, int>
                        { { QioSignal.Q1, 0 },
                        { QioSignal.Q2, 1 },
                        { QioSignal.Q3, 2 },
                        { QioSignal.Q4, 3 },
                        { QioSignal.Q5, 4 },
                        { QioSignal.Q6, 5 },
                        { QioSignal.Q7, 6 },
                        { QioSignal.Q8, 7 },
                        { QioSignal.Q9, 8 },
                        { QioSignal.Q10, 9 },
                        { QioSignal.Q11, 10 },
                        { QioSignal.Q12, 11 },
                        { QioSignal.Q13, 12 },
                        { QioSignal.Q14, 13 },
                        { QioSignal.Q15, 14 },
                        { QioSignal.Q16, 15 },
                        { QioSignal.Q17, 16 },
                        { QioSignal.Q18, 17 },
                        { QioSignal.Q19, 18 },
                        { QioSignal.Q20, 19 },
                        { QioSignal.Q21, 20 },
                        { QioSignal.Q22, 21 },
                        { QioSignal.Q23, 22 },
                        { QioSignal.Q24, 23 },
                        { QioSignal.Q25, 24 },
                        { QioSignal.Q26, 25 },
                        { QioSignal.Q27, 26 },
                        { QioSignal.Q28, 27 },
                        { QioSignal.Q29, 28 },
                        { QioSignal.Q30, 29 },
                        { QioSignal.Q31, 30 },
                        { QioSignal.Q32, 31 },
                    };
        }

        /// <summary>
        /// 論理解析CSVインポートのシグナル
        /// </summary>
        public List<string> Signal => (from item in COLLECTION where (item.Value) < ViewModel.TelrevanFile.FileInfo.SyncCount select item.Key.GetDescription()).ToList();

        /// <summary>
        /// 論理解析CSVのデータ
        /// </summary>
        public Dictionary<int, List<Point>> Signals { get; private set; }

        /// <summary>
        /// Each call creates a new verifier that shows its messages over the given window.
        /// </summary>
        public IImportCsvFileVerify Verify(Window window) => new ImportCsvFileVerify(window, ViewModel);

        /// <summary>
        /// Returns false when the file dialog is cancelled, the chosen file no longer exists, or
        /// the read does not give a readable logic analyzer file. Signals and FilePath change only
        /// when it succeeds.
        /// </summary>
        internal bool Open(Window window)
        {
            var dlg = new InvokeOpenFileDialog
            {
                Title = GuiFactory.GetXmlDataProviderString(
                    "ImportLogicAnalyzerCsv"),
                Filter = FilterName,
            };
            // The file dialog is owned by the main form, not by the window passed in, and the
            // missing-file message also goes to the main form.
            if (dlg.Invoke(new Wpf32Window(FormSingleton.MainForm)) != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }
            if (!File.Exists(dlg.InvokeDialog.FileName))
            {
                MessageFactory.MessageBoxShow(
                    ErrorCode.E0000,
                    FormSingleton.MainForm,
                    MessageBoxButton.OK,
                    dlg.InvokeDialog.FileName);
                return false;
            }
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            var progressBarWindow = new ProgressBarDialog(cancellationTokenSource)
            {
                Title = GuiFactory.GetXmlDataProviderString("ImportLogicAnalyzerCsv"),
                ProgressingText = GuiFactory.GetXmlDataProviderString("LogicAnalyzerCsvAnalyzingTitle"),
                Owner = window,
                Maximum = 100,
                Minimum = 0,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                CanClose = true
            };
            // Set by the background task. If Read throws, there is no catch: the finally still
            // closes the dialog, result stays null, and the generic error message below is shown.
            Quaneno.Signal.Core.SignalFileResult result = null;
            progressBarWindow.ContentRendered += (sender, e) =>
            {
                //カレンチャーを取得する
                var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // The task starts only after the dialog has rendered; the UI thread's culture is
                // copied onto the worker so parsing and messages follow it.
                new Task(() =>
                {
                    // Progress values are passed synchronously to the dialog through its
                    // dispatcher at Send priority.
                    Action<int, object> ac = (progress, state) => progressBarWindow.Dispatcher.Invoke(DispatcherPriority.Send, new System.Action(() => progressBarWindow.ProgressValueChanged(state, new System.ComponentModel.ProgressChangedEventArgs(progress, null))));
                    var relayProgressHandler = new Quaneno.Core.RelayProgressHandler(ac);
                    // ↓ 瞬間的にしか使わないので、UIの更新を停止しないようにSendで負荷を低くする。
                    try
                    {
                        //カレンチャーを設定する
                        System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;
                        var speec = new Quaneno.Signal.Core.LogicAnalyzerFileReadConfigure(ViewModel.TelrevanFile.Format.SamplesPerSecond, cancellationTokenSource.Token);
                        // Reader progress is scaled into 0–99, so 100 is sent only by the finally
                        // block once reading has ended.
                        var rangeHandler = new Quaneno.Core.RangeProgressHandler(relayProgressHandler, 0, 99);
                        speec.ProgressChange += (sender2, e2) => rangeHandler.ProgressChange(e2.ProgressPercentage);
                        result = SignalFileManager.Read(dlg.InvokeDialog.FileName, speec);
                    }
                    finally
                    {
                        // Runs on success, failure or cancellation, so the dialog always closes
                        // and ShowDialog returns.
                        relayProgressHandler.ProgressChange(100);
                        //ダイアログを閉じる
                        progressBarWindow.Dispatcher?.Invoke(() => progressBarWindow?.EnforceClose(), DispatcherPriority.Send);
                    }
                }, cancellationTokenSource.Token).Start();
            };
            progressBarWindow.ShowDialog();
            // A result whose file is not a LogicAnalyzerFile is handled like a failed read.
            var logic = result?.SignalFile as LogicAnalyzerFile;
            if (logic is null || !result.IsReadOk)
            {
                // A CSV with too many syncs gets its own message; every other failure shows the
                // generic one with the file name.
                MessageFactory.MessageBoxShow(
                        result?.SignalFileErrorCode == SignalFileErrorCode.CsvSyncCountOver ? ErrorCode.E0016 : ErrorCode.E0000,
                        FormSingleton.MainForm,
                        MessageBoxButton.OK,
                        dlg.InvokeDialog.FileName );
                return false;
            }
            // Replaces any earlier import; keys run 0, 1, 2… in the order logic.Signals enumerates
            // its signals.
            Signals = new Dictionary<int, List<Point>>();
            int counter = 0;
            foreach (var signal in logic.Signals)
            {
                // Any nonzero level becomes 255 and zero stays 0, so points (10, 1) and (20, 0)
                // become (10, 255) and (20, 0).
                Signals.Add(counter, (from point in signal.Value select new Point(
                    point.X,
                    point.Y == 0 ? 0 : 255)
                    ).ToList());
                counter++;
            }
            // The path is stored only after Signals is built, so FilePath names the file the
            // current Signals came from.
            FilePath.Value = dlg.InvokeDialog.FileName;
            return true;
        }

        /// <summary>
        /// Builds a two-entry open-file filter: a localized all-files label with the CSV pattern in
        /// brackets followed by that same pattern, then a CSV-only entry from FileName.
        /// </summary>
        private static string FilterName
        {
            get
            {
                string outstrng = GuiFactory.GetXmlDataProviderString("AllFile") + "(";
                // Called twice, once for the text shown in the label's brackets and once for the
                // pattern the dialog actually matches.
                AllFileName(ref outstrng);
                outstrng += ")|";
                AllFileName(ref outstrng);
                outstrng += $"|{FileName(FileType.Csv)}";
                return outstrng;
            }
        }

        /// <summary>
        /// Appends "*." followed by the lowercased CSV extension to the string passed in.
        /// </summary>
        private static void AllFileName(ref string outstrng) =>
            outstrng += $"*.{FileType.Csv.GetFileTypeExtension().ToLower()}";

        /// <summary>
        /// ファイル種類より拡張子文字列の取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static string FileName(FileType type) =>
            type.GetFileTypeExtension().ToUpper() + " " +
                GuiFactory.GetXmlDataProviderString(nameof(File)) + "(" + IOUtils.CombineExtension("*", type) +
                ")|" + IOUtils.CombineExtension(" *", type);
    }
}
