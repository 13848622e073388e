/*
 * Runs a flashing-lights analysis over the selected sync channels and turns its result into table
 * rows, and lets a row picked in a DataGrid move the main view model's selected sample range.
 * Analysis opens a modal progress dialog. Once the dialog has been drawn, a background task turns
 * each selected sync's turning points into points, runs the analysis, reports progress, and closes
 * the dialog in a finally block. After ShowDialog returns, the captured result or exception
 * decides between showing an error message and rebuilding Itmes. The selection command also
 * depends on Analysis, because it needs Window, which Analysis sets.
 */
#region Quaneno.Quick_IO

using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using static System.Math;

#endregion

namespace Quaneno.Quick_IO.Gui
{
    public class FlashingLightsAnalyzerViewModel
    {
        /// <summary>
        /// Command for grid row selection; it reads the selected row as a four-int tuple whose
        /// second and third items are the start and end sample.
        /// </summary>
        public class FlashingLightsAnalyzerSelectedChangeCommand : ICommands
        {
            /// <summary>
            /// Taken from the first parameter that is a DataGrid and then kept for every later call
            /// on this instance.
            /// </summary>
            protected DataGrid DataGrid { get; private set; }
            protected Tuple<int, int, int, int> Item { get; private set; }
            protected FlashingLightsAnalyzerViewModel FlashingLightsAnalyzerViewModel { get; }
            public FlashingLightsAnalyzerSelectedChangeCommand(FlashingLightsAnalyzerViewModel flashingLightsAnalyzerViewModel) =>
                FlashingLightsAnalyzerViewModel = flashingLightsAnalyzerViewModel;

            /// <summary>
            /// Calling CanExecute first also refreshes Item from the grid's current selection, so
            /// Execute works on the row selected right now.
            /// </summary>
            public override void Execute(object parameter)
            {
                //実行できない状態なら終了
                if (!CanExecute(parameter))
                {
                    return;
                }
                //ダスパッチャーを取得する
                FlashingLightsAnalyzerViewModel.Window.Dispatcher.Invoke(DispatcherPriority.Send, new System.Action(() =>
                {
                    // If the start lies inside the sample data, the end is clamped to the last
                    // index; with 1000 samples, row (3, 900, 1200, 25) selects 900..999. A start
                    // at or past the end selects 0..0.
                    if (Item.Item2 < FlashingLightsAnalyzerViewModel.ViewModel.TelrevanFile.SampleDatas.Length)
                    {
                        FlashingLightsAnalyzerViewModel.ViewModel.Selected.Change(
                            Item.Item2,
                            Item.Item3 >= FlashingLightsAnalyzerViewModel.ViewModel.TelrevanFile.SampleDatas.Length ?
                            FlashingLightsAnalyzerViewModel.ViewModel.TelrevanFile.SampleDatas.Length - 1 : Item.Item3
                        );
                    }
                    else
                    {
                        FlashingLightsAnalyzerViewModel.ViewModel.Selected.Change(0, 0);
                    }
                }
                ));
            }

            /// <summary>
            /// Besides answering, this stores the DataGrid and the currently selected row in Item,
            /// which Execute then reads.
            /// </summary>
            public override bool CanExecute(object parameter)
            {
                //実行できないならFlase
                if (!base.CanExecute(parameter))
                {
                    return false;
                }
                //NULLチェック
                if (DataGrid is null)
                {
                    DataGrid = parameter as DataGrid;
                }
                //NULLならFlase
                if (DataGrid is null)
                {
                    return false;
                }
                //取得する
                Item = DataGrid.SelectedItem as Tuple<int, int, int, int>;
                //NULLならFalse、NULLでないならTrue
                return Item != null && !(FlashingLightsAnalyzerViewModel.Window is null);
            }
        }

        protected ViewModel ViewModel { get; }
        /// <summary>
        /// Each row is (1-based number, start sample, end sample, duration in milliseconds); each
        /// successful Analysis replaces the whole list.
        /// </summary>
        public List<Tuple<int, int, int, int>> Itmes { get; private set; } = new List<Tuple<int, int, int, int>>();
        /// <summary>
        /// Every get builds a new command, so the DataGrid and Item held by one instance are not
        /// shared with another.
        /// </summary>
        public ICommand SelectedChangeCommand => new FlashingLightsAnalyzerSelectedChangeCommand(this);
        public FlashingLightsAnalyzerViewModel(ViewModel viewModel) => ViewModel = viewModel;
        public Window Window { get; private set; }
        /// <summary>
        /// Returns false after showing an error when the analysis threw, reported failure or gave
        /// no result; otherwise it fills Itmes and returns true.
        /// </summary>
        internal bool Analysis(Window window)
        {
            Window = window;
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            var progressBarWindow = new ProgressBarDialog(cancellationTokenSource)
            {
                Title = GuiFactory.GetXmlDataProviderString("FlashingLightsAnalyzer"),
                ProgressingText = GuiFactory.GetXmlDataProviderString("FlashingLightsAnalyzerTitle"),
                Owner = Window,
                Maximum = 100,
                Minimum = 0,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                CanClose = true
            };
            // Set by the background task and read after ShowDialog returns; the task closes the
            // dialog only in its finally, after result or error has been set.
            Audio.Encode.FlashingLightsAnalyzerResult result = null;
            Exception error = null;
            progressBarWindow.ContentRendered += (sender, e) =>
            {
                //カレンチャーを取得する
                var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // The task starts only after the dialog has rendered, so progress updates have a
                // window to reach; the UI thread's culture is copied onto the worker thread.
                new Task(() =>
                {
                    // Each progress value is passed synchronously to the dialog through its
                    // dispatcher.
                    Action<int, object> ac = (progress, state) => progressBarWindow.Dispatcher.Invoke(DispatcherPriority.Send, new System.Action(() => progressBarWindow.ProgressValueChanged(state, new System.ComponentModel.ProgressChangedEventArgs(progress, null))));
                    var relayProgressHandler = new Quaneno.Core.RelayProgressHandler(ac);
                    // ↓ 瞬間的にしか使わないので、UIの更新を停止しないようにSendで負荷を低くする。
                    try
                    {
                        //カレンチャーを設定する
                        System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;
                        var datas = new List<List<System.Drawing.Point>>();
                        foreach (var selectSyncIndex in ViewModel.SelectSyncIndexs.Value)
                        {
                            // Each selected sync adds one list of (sample, level) points built
                            // from its turning points, in selection order.
                            datas.Add((from item in ViewModel.TelrevanFile.Syncs[selectSyncIndex].DataTurningPoints select new System.Drawing.Point((int)item.Sample, item.Level)).ToList());
                        }
                        var speec = new FlashingLightsAnalyzerConfigure(datas, ViewModel.TelrevanFile.Format.SamplesPerSecond, cancellationToken: cancellationTokenSource.Token);
                        // Analyzer progress is scaled into 0–99, so 100 comes only from the
                        // finally block after the work has ended.
                        var rangeHandler = new Quaneno.Core.RangeProgressHandler(relayProgressHandler, 0, 99);
                        speec.ProgressChange += (sender2, e2) => rangeHandler.ProgressChange(e2.ProgressPercentage);
                        result = Quaneno.Audio.Encode.Util.Rule.FlashingLightsAnalyzer(speec);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        // Runs on success, failure or cancellation, so the dialog always reaches
                        // 100 and closes and ShowDialog can return.
                        relayProgressHandler.ProgressChange(100);
                        //ダイアログを閉じる
                        progressBarWindow.Dispatcher?.Invoke(() => progressBarWindow?.EnforceClose(), DispatcherPriority.Send);
                    }
                }, cancellationTokenSource.Token).Start();
            };
            progressBarWindow.ShowDialog();
            if (result is null || !result.Success)
            {
                // Uses the result's message first, then the exception's, and otherwise empty text.
                System.Windows.MessageBox.Show(window, result?.Message ?? error?.Message ?? string.Empty, System.Windows.Forms.Application.ProductName, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            var time = new List<Tuple<int, int, int, int>>();
            for (int i = 0; i < result.Itmes.Count; i++)
            {
                // Duration is (end − start + 1) / sample rate × 1000, rounded half away from zero;
                // start 0 and end 479 at 48000 Hz give 480 / 48000 × 1000 = 10 ms.
                time.Add(new Tuple<int, int, int, int>(i + 1, result.Itmes[i].Item1, result.Itmes[i].Item2, (int)Round((double)(result.Itmes[i].Item2 - result.Itmes[i].Item1 + 1) / ViewModel.TelrevanFile.Format.SamplesPerSecond * 1000, 0, MidpointRounding.AwayFromZero)));
            }
            Itmes = time;
            return true;
        }
    }
}
