/*
 * Builds a 1024-entry level array from user-edited nodes and hands it, with the selected stretch
 * of samples, to AlgorithmUtil.CalculateFFT, splicing the result back into the audio.
 * Iinitialization arms the view model and calls Cancel on the three undo-backed settings. Verify
 * commits them, turns the nodes into levels by one of four interpolation modes chosen by
 * LinearView and SplineCurves, and writes the returned samples into PowerViewModel.SampleDatas.
 * Cancel discards edits instead. Both return at once unless Iinitialization ran since the last of
 * them, and the window commands call them and then close the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Util;

namespace Quaneno.Quick_IO.Gui
{
    // Design - MVVM


    /// <summary>
    /// [MVVM 的 ViewModel]
    /// UI 模型
    /// </summary>
    public class PowerFFTViewModel
    {
        /// <summary> [MVVM 的 Model] 錄音檔、UI 資料庫、接受度、模型組、操作名稱、行動匯流排 </summary>
        protected ViewModel ViewModel { get; }

        /// <summary> 是否為初始化 </summary>
        protected bool IsIinitialization { get; private set; }
        /// <summary> 顯示是否為線性 default : true </summary> 
        public UndoBaseOption<bool> LinearView { get; }
        /// <summary> 是否為曲線 default : false </summary> 


        public UndoBaseOption<bool> SplineCurves { get; }

        /// <summary> 抽樣節點清單 default = { (10,100), (4000,100) } </summary>
        public UndoBaseOption<ObservableCollection<TelrevanNode>> CoordinateCollection { get; }


        /// <summary>
        /// Defaults to linear view without splines and two nodes at positions 10 and 4000, both at
        /// level 100, which Verify turns into 1.0 after dividing by 100. Reset instead takes the
        /// upper node from the file's sample rate.
        /// </summary>
        internal PowerFFTViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;

            LinearView = new UndoBaseOption<bool>(true, true);
            SplineCurves = new UndoBaseOption<bool>(false, true);
            CoordinateCollection = new UndoBaseOption<ObservableCollection<TelrevanNode>>(
                new ObservableCollection<TelrevanNode>
                {
                    new TelrevanNode(10, 100),
                    new TelrevanNode(4000, 100)
                }, true);
        }
        /// <summary> 取消資料，還原 UiUndoBase 資料 </summary>
        internal void Cancel()
        {
            // Ignored unless Iinitialization armed the view model, so a second Cancel or Verify
            // after the first changes nothing.
            if (IsIinitialization == false) { return; }

            LinearView.Cancel();
            SplineCurves.Cancel();
            CoordinateCollection.Cancel();

            // Disarms both Cancel and Verify until the next Iinitialization.
            IsIinitialization = false;
        }

        /// <summary>
        /// 確認資料，從 UiBaseOption 資料動態傳遞到 UiUndoBase
        /// 並執行資料驗證，以塞入 ValueChecking
        /// </summary>
        internal void Verify()
        {
            if (IsIinitialization == false) { return; }

            LinearView.Verify();
            SplineCurves.Verify();
            CoordinateCollection.Verify();

            // fs / 2
            int maxSample = ViewModel.TelrevanFile.Format.SamplesPerSecond / 2;
            #region  快速傅利葉音量轉換
            // maxSample is half the sample rate. Every mode fills this array, one value per bin,
            // as node level divided by 100, and any bin no segment reaches stays 0.
            float[] levels = new float[1024];
            // Mode choice: linear without splines uses straight bin-space segments, linear with
            // splines uses a Bezier curve on a linear axis, splines alone use a Bezier curve on a
            // log axis, and neither uses straight log-axis segments.
            if (LinearView.Value == true && SplineCurves.Value == false)
            {
                // 用直線連接的兩點求斜率後，對範圍內的直線進行抽樣
                for (var j = 0; j < CoordinateCollection.Value.Count - 1; j++)
                {
                    // Positions map linearly onto bins 0..1023 with truncation: with maxSample
                    // 4000, a node at 10 lands in bin (int)(10*1023/4000)=2 and one at 4000 in bin
                    // 1023.
                    int leftIndex = (int)(CoordinateCollection.Value[j].Sample * 1023d / maxSample);
                    int rightIndex = (int)(CoordinateCollection.Value[j + 1].Sample * 1023d / maxSample);
                    // If two nodes fall into the same bin the divisor is zero; the slope is then
                    // taken as zero, and the inner loop runs once with i - leftIndex equal
                    // to zero.
                    double slope = rightIndex == leftIndex ? 0d :
                                   (CoordinateCollection.Value[j + 1].Level - CoordinateCollection.Value[j].Level) /
                                   (double)(rightIndex - leftIndex);

                    // Both ends are inclusive, so a bin shared by adjacent segments is written
                    // twice, and both writes give that node's level.
                    for (var i = leftIndex; i <= rightIndex; i++)
                    {
                        double interpolationX = slope * (i - leftIndex) + CoordinateCollection.Value[j].Level;
                        levels[i] = (float)(interpolationX / 100d);
                    }
                }
            }
            else if (LinearView.Value == true && SplineCurves.Value == true)
            {
                // 抽樣點輸入至貝茲曲線計算
                PointCollection bezierPointCollection = new PointCollection();
                // Nodes enter in list order as (sample, level) points, and SynthesizeBezierPoint
                // returns the smoothed curve points.
                foreach (var node in CoordinateCollection.Value)
                {
                    bezierPointCollection.Add(new Point(node.Sample, node.Level));
                }

                PointCollection nodePoints = GuiCalculateUtil.SynthesizeBezierPoint(bezierPointCollection);
                // When the smoothed curve starts or ends more than Settings.TOLERANCE away from
                // the outer nodes, those nodes are added, so the lines below span the full node
                // range.
                if (Math.Abs(nodePoints[0].X - CoordinateCollection.Value[0].Sample) > Settings.TOLERANCE)
                {
                    nodePoints.Insert(0, new Point(CoordinateCollection.Value[0].Sample, CoordinateCollection.Value[0].Level));
                }
                if (Math.Abs(nodePoints[nodePoints.Count - 1].X - CoordinateCollection.Value[CoordinateCollection.Value.Count - 1].Sample) > Settings.TOLERANCE)
                {
                    nodePoints.Add(new Point(CoordinateCollection.Value[CoordinateCollection.Value.Count - 1].Sample, CoordinateCollection.Value[CoordinateCollection.Value.Count - 1].Level));
                }

                // 將抽樣點兩兩結合求直線方程式並計算產生內插點
                List<double> sampleLevels = new List<double>(new double[maxSample + 1]);
                // sampleLevels holds positions 0..maxSample, all starting at 0. Each consecutive
                // pair of curve points is joined by a line evaluated at every whole position from
                // floor of the left X to ceiling of the right X, with negative results clamped to
                // 0.
                for (var j = 0; j < nodePoints.Count - 1; j++)
                {
                    double slope = (nodePoints[j + 1].Y - nodePoints[j].Y) / (nodePoints[j + 1].X - nodePoints[j].X);
                    int startIndex = Convert.ToInt32(Math.Floor(nodePoints[j].X));
                    int endIndex = Convert.ToInt32(Math.Ceiling(nodePoints[j + 1].X));
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        sampleLevels[i] = (slope * (i - nodePoints[j].X)) + nodePoints[j].Y;

                        if (sampleLevels[i] < 0)
                        {
                            sampleLevels[i] = 0;
                        }
                    }
                }

                // 所有的抽樣點，依快速傅立葉轉換的取樣數量進行分組，並計算平均音量
                for (var j = 0; j < levels.Length; j++)
                {
                    // Positions are averaged into 1024 bins of width Count/1024. With maxSample
                    // 4000 the width is 4001/1024≈3.907: bin 0 covers 0..3, bin 1 covers 3..7, and
                    // bin 1023 covers 3996..4000. Flooring the start and ceiling the end lets
                    // neighbouring bins share a position.
                    int startAddress = Convert.ToInt32(Math.Floor(sampleLevels.Count / (double)levels.Length * j));
                    int endAddress = Convert.ToInt32(Math.Ceiling(sampleLevels.Count / (double)levels.Length * j + (sampleLevels.Count / (double)levels.Length)));

                    levels[j] = (float)(sampleLevels.GetRange(startAddress, endAddress - startAddress).Average() / 100d);
                }
            }
            else if (SplineCurves.Value == true)
            {
                // 抽樣點換算為對數座標後，輸入至貝茲曲線計算
                double logMax = Math.Log10(maxSample / 10d);
                // ToLogX maps a position onto a log axis spanning 0..maxSample-10, with 10 going
                // to 0. With maxSample 4000, logMax=log10(400)≈2.602, so position 100 maps to
                // 3990/2.602≈1533.4. ToSampleIndex inverts this and floors the result.
                double ToLogX(double sample) => Math.Log10(sample / 10d) / logMax * (maxSample - 10);
                int ToSampleIndex(double x) => Convert.ToInt32(Math.Floor(Math.Pow(10d, x * logMax / (maxSample - 10)) * 10d));

                PointCollection logPointCollection = new PointCollection();
                foreach (var node in CoordinateCollection.Value)
                {
                    logPointCollection.Add(new Point(ToLogX(node.Sample), node.Level));
                }

                PointCollection logNodePoints = GuiCalculateUtil.SynthesizeBezierPoint(logPointCollection);
                TelrevanNode firstNode = CoordinateCollection.Value[0];
                TelrevanNode lastNode = CoordinateCollection.Value[CoordinateCollection.Value.Count - 1];
                // Same endpoint check as the linear spline mode, but compared in log coordinates.
                if (Math.Abs(logNodePoints[0].X - ToLogX(firstNode.Sample)) > Settings.TOLERANCE)
                {
                    logNodePoints.Insert(0, new Point(ToLogX(firstNode.Sample), firstNode.Level));
                }
                if (Math.Abs(logNodePoints[logNodePoints.Count - 1].X - ToLogX(lastNode.Sample)) > Settings.TOLERANCE)
                {
                    logNodePoints.Add(new Point(ToLogX(lastNode.Sample), lastNode.Level));
                }

                // 將對數座標的抽樣點兩兩結合求直線方程式，並換算回取樣位置產生內插點
                List<double> logLevels = new List<double>(new double[maxSample + 1]);
                for (var j = 0; j < logNodePoints.Count - 1; j++)
                {
                    double slope = (logNodePoints[j + 1].Y - logNodePoints[j].Y) / (logNodePoints[j + 1].X - logNodePoints[j].X);
                    // Segment ends are turned back into positions. Each whole position between
                    // them goes through ToLogX before the line is evaluated, so the curve is
                    // straight in log space but filled per linear position.
                    int startIndex = ToSampleIndex(logNodePoints[j].X);
                    int endIndex = ToSampleIndex(logNodePoints[j + 1].X);
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        logLevels[i] = (slope * (ToLogX(i) - logNodePoints[j].X)) + logNodePoints[j].Y;

                        if (logLevels[i] < 0)
                        {
                            logLevels[i] = 0;
                        }
                    }
                }

                // 所有的抽樣點，依快速傅立葉轉換的取樣數量進行分組，並計算平均音量
                for (var j = 0; j < levels.Length; j++)
                {
                    // Same binning and averaging as the linear spline mode.
                    int startAddress = Convert.ToInt32(Math.Floor(logLevels.Count / (double)levels.Length * j));
                    int endAddress = Convert.ToInt32(Math.Ceiling(logLevels.Count / (double)levels.Length * j + (logLevels.Count / (double)levels.Length)));

                    levels[j] = (float)(logLevels.GetRange(startAddress, endAddress - startAddress).Average() / 100d);
                }
            }
            else
            {
                // Straight segments in log space without smoothing. scale runs from 0 at position
                // 10 to 1 at maxSample. With maxSample 4000 and nodes (10,100) and (4000,50),
                // position 200 has scale log10(20)/log10(400)≈0.5 and gets level 75.
                List<double> allLevels = new List<double>(new double[maxSample + 1]);

                // 抽樣點
                for (var j = 0; j < CoordinateCollection.Value.Count - 1; j++)
                {
                    double scaleFc = Math.Log10(CoordinateCollection.Value[j].Sample / 10d) / Math.Log10(maxSample / 10d);
                    double scaleFcPlusOne = Math.Log10(CoordinateCollection.Value[j + 1].Sample / 10d) / Math.Log10(maxSample / 10d);
                    double slope = (CoordinateCollection.Value[j + 1].Level - CoordinateCollection.Value[j].Level) /
                                   (scaleFcPlusOne - scaleFc);

                    // Steps by 1 from one node's position to the next inclusive, and (int)i
                    // truncates the list index.
                    for (var i = CoordinateCollection.Value[j].Sample; i <= CoordinateCollection.Value[j + 1].Sample; i++)
                    {
                        double scale = Math.Log10(i / 10d) / Math.Log10(maxSample / 10d);
                        double interpolationX = (slope * (scale - scaleFc)) + CoordinateCollection.Value[j].Level;
                        allLevels[(int)i] = interpolationX;
                    }
                }

                // 所有的抽樣點，依快速傅立葉轉換的取樣數量進行分組，並計算平均音量
                for (var j = 0; j < levels.Length; j++)
                {
                    int startAddress = Convert.ToInt32(Math.Floor(allLevels.Count / (double)levels.Length * j));
                    int endAddress = Convert.ToInt32(Math.Ceiling(allLevels.Count / (double)levels.Length * j + (allLevels.Count / (double)levels.Length)));

                    levels[j] = (float)(allLevels.GetRange(startAddress, endAddress - startAddress).Average() / 100d);
                }
            }

            // The selected range runs from StartAddress to EndAddress inclusive, hence the +1, and
            // is read from TelrevanFile. A null result leaves the audio untouched.
            var data = AlgorithmUtil.CalculateFFT(
                levels.ToList(),
                ViewModel.TelrevanFile.SampleDatas.ToList().GetRange(ViewModel.Selected.StartAddress, ViewModel.Selected.EndAddress - ViewModel.Selected.StartAddress + 1).ToArray(),
                ViewModel.TelrevanFile.Format.SamplesPerSecond
                );
            // 將原樣本資料以指定的位址長度進行剪裁，並用計算好的 FFT 資料進行替換
            if (data != null)
            {
                // The result replaces data.Length samples from StartAddress, so the array keeps
                // its length, and the whole array is reassigned rather than edited in place.
                List<short> datas = ViewModel.PowerViewModel.SampleDatas.Value.ToList();
                datas.RemoveRange(ViewModel.Selected.StartAddress, data.Length);
                datas.InsertRange(ViewModel.Selected.StartAddress, data);
                ViewModel.PowerViewModel.SampleDatas.Value = datas.ToArray();
            }
            #endregion
            IsIinitialization = false;
        }

        /// <summary>
        /// Restores two level-100 nodes at 10 and at half the sample rate. It ignores the
        /// initialization flag and leaves LinearView and SplineCurves as they are.
        /// </summary>
        internal void Reset()
        {
            CoordinateCollection.Value = new ObservableCollection<TelrevanNode>
                {
                    new TelrevanNode(10, 100),
                    new TelrevanNode(ViewModel.TelrevanFile.Format.SamplesPerSecond / 2, 100)
                };
        }


        /// <summary>，從 UiUndoBase 資料動態傳遞到 UiBaseOption。初始化時於此區段賦值 </summary>
        internal void Iinitialization()
        {
            // Calls each option's Cancel, the same step Cancel uses to discard edits, so editing
            // starts from the state a cancel would leave.
            IsIinitialization = true;

            LinearView.Cancel();
            SplineCurves.Cancel();
            CoordinateCollection.Cancel();
        }


        /// <summary> Command MVVM 模型的 Command - Cancel 的命令執行綁定類 </summary>
        public ICommand CancelCommand => new PowerFFTCancelCommand(this);
        /// <summary> Command MVVM 模型的 Command - Verify 的命令執行綁定類 </summary>
        public ICommand VerifyCommand => new PowerFFTVerifyCommand(this);
        /// <summary> Command MVVM 模型的 Command - Reset 的命令執行綁定類 </summary>
        public ICommand ResetCommand => new PowerFFTResetCommand(this);

        /// <summary> PowerFFTViewModel 的 Command - Cancel，實現 Design - Command </summary>
        public class PowerFFTCancelCommand : ICommands
        {
            /// <summary> PowerFFT UI 的資料模型，以執行 PowerFFT UI 按下取消的要求 </summary>
            private readonly PowerFFTViewModel _powerFftViewModel;

            /// <summary>
            /// 命令名稱的建構子
            /// </summary>
            /// <param name="powerFftViewModel">視界模型</param>
            public PowerFFTCancelCommand(PowerFFTViewModel powerFftViewModel)
            {
                _powerFftViewModel = powerFftViewModel;
            }

            /// <inheritdoc />
            public override void Execute(object parameter)
            {
                // Needs the dialog Window as parameter. Without one, nothing is canceled and the
                // dialog stays open.
                if ((_powerFftViewModel == null) || !(parameter is Window window))
                {
                    return;
                }

                _powerFftViewModel.Cancel();
                window.Close();
            }
        }

        /// <summary> PowerFFTViewModel 的 Command - Verify，實現 Design - Command </summary>
        public class PowerFFTVerifyCommand : ICommands
        {
            /// <summary> PowerFFT UI 的資料模型，以執行 PowerFFT UI 按下確認的要求 </summary>
            private readonly PowerFFTViewModel _powerFftViewModel;

            /// <summary>
            /// 命令名稱的建構子
            /// </summary>
            /// <param name="powerFftViewModel">視界模型</param>
            public PowerFFTVerifyCommand(PowerFFTViewModel powerFftViewModel)
            {
                _powerFftViewModel = powerFftViewModel;
            }

            /// <inheritdoc />
            public override void Execute(object parameter)
            {
                // Levels are applied before the dialog closes. If Verify throws, Close is never
                // reached.
                if ((_powerFftViewModel == null) || !(parameter is Window window))
                {
                    return;
                }
                _powerFftViewModel.Verify();
                window.Close();
            }
        }

        /// <summary> PowerFFTViewModel 的 Command - Reset，實現 Design - Command </summary>
        public class PowerFFTResetCommand : ICommands
        {
            /// <summary> PowerFFT UI 的資料模型，以執行 PowerFFT UI 按下重置的要求 </summary>
            private readonly PowerFFTViewModel _powerFftViewModel;

            /// <summary>
            /// 命令名稱的建構子
            /// </summary>
            /// <param name="powerFftViewModel">視界模型</param>
            public PowerFFTResetCommand(PowerFFTViewModel powerFftViewModel)
            {
                _powerFftViewModel = powerFftViewModel;
            }

            /// <inheritdoc />
            public override void Execute(object parameter)
            {
                // Takes no window and keeps the dialog open. With a null view model the call does
                // nothing.
                _powerFftViewModel?.Reset();
            }
        }
    }
}
