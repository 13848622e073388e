/*
 * Defines editing actions on the view model's Telrevan file, each built on AbstractAction.
 * ResampleVoiceAction replaces the audio with samples that were already resampled elsewhere. In
 * Execute it records the current samples, format, cue points, marks and each sync's turning
 * points, signal blocks and rate. It then builds a clone rescaled to the new length, installs that
 * clone, and records the result so Undo and Redo can rebuild a clone from either side. The other
 * actions override only Run: they pass the file, the selected sync indexes and the selection to an
 * AlgorithmUtil routine with settings from their sub-view-models, then set the Editing flag.
 */
using Quaneno.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Util;
using Quaneno.Audio.Core;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;

using Quaneno.Audio.Wave.WaveCue;
namespace Quaneno.Quick_IO
{
    /// <summary>
    /// Does all of its work in Execute rather than Run, so it can record both undo and redo state
    /// around the change and report progress while it runs.
    /// </summary>
    class ResampleVoiceAction : AbstractAction
    {
        /// <summary>
        /// Holds a separate array of the samples as they were before Execute, so later edits to the
        /// live array cannot alter it.
        /// </summary>
        protected short[] UndoDatas { get; private set; }

        /// <summary>
        /// Holds a separate array of the samples after resampling, captured once the new file has
        /// been installed.
        /// </summary>
        protected short[] RedoDatas { get; private set; }

        protected AudioSourceFormat UndoFormat { get; private set; }

        protected AudioSourceFormat RedoFormat { get; private set; }

        /// <summary>
        /// Keeps a reference to the file's original cue point array; Execute builds a new array for
        /// the resampled file and never writes into this one.
        /// </summary>
        protected Quaneno.Audio.Wave.WaveCue.WaveCuePoint[] UndoCuePoint { get; private set; }

        protected Quaneno.Audio.Wave.WaveCue.WaveCuePoint[] RedoCuePoint { get; private set; }

        /// <summary>
        /// Holds clones of the marks, so Undo and Redo are unaffected by later edits to the live
        /// marks.
        /// </summary>
        protected List<Mark> UndoMarks { get; } = new List<Mark>();

        protected List<Mark> RedoMarks { get; } = new List<Mark>();

        /// <summary>
        /// Maps sync index to its Rate after resampling; Execute adds a default entry for each
        /// index from 0 to 31 that has no sync.
        /// </summary>
        protected Dictionary<int, int> RedoRate = new Dictionary<int, int>();

        /// <summary>
        /// Maps sync index to its Rate before resampling, filled the same way as RedoRate.
        /// </summary>
        protected Dictionary<int, int> UndoRate = new Dictionary<int, int>();

        /// <summary>
        /// Holds the resampled samples from the caller, which are installed as they are; their
        /// length decides whether marks, cue points and syncs must be rescaled.
        /// </summary>
        protected short[] SampleDatas { get; }

        /// <summary>
        /// Holds the sample rate of SampleDatas; it becomes the new format's rate.
        /// </summary>
        protected int SampleRate { get; }

        protected Window Window { get; }

        internal ResampleVoiceAction(ViewModel viewModel, short[] sampleDatas, int sampleRate, Window window)
            : base(viewModel, false)
        {
            SampleDatas = sampleDatas;
            SampleRate = sampleRate;
            Window = window;
        }

        public override bool Execute(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            // Only the cancellation token is passed to the base call; the progress handler is used
            // later in this method.
            if (!base.Execute(cancellationToken))
            {
                return false;
            }
            // Invoke runs synchronously on the UI thread at Send priority, so the analysis windows
            // are closed before any file data is replaced.
            Window?.Dispatcher?.Invoke(() => 
            {
                GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
                GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
            }, System.Windows.Threading.DispatcherPriority.Send);
            // Records the original sample count; each rescaling below uses the ratio of the new
            // length to this count.
            int _sampleCount = ViewModel.TelrevanFile.SampleDatas.Length;
            foreach (var keyValueParir in ViewModel.TelrevanFile.Syncs)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                // Clones the turning points and copies the signal blocks into arrays, so the undo
                // state is independent of the lists the clone will replace.
                UndoSyncs.Add(keyValueParir.Key, keyValueParir.Value.DataTurningPoints.Select(point => { return point.Clone(); }).ToList());
                UndoSignalActionBlocks.Add(keyValueParir.Key, keyValueParir.Value.SignalActionData.ToArray());
                UndoRate.Add(keyValueParir.Key, keyValueParir.Value.Rate);
            }
            // Gives every index from 0 to 31 a rate; for example, at 44100 Hz each missing entry
            // gets 44100 / 80 = 551 after integer division.
            for (int i = 0; i < 32; i++)
            {
                if (!UndoRate.ContainsKey(i))
                {
                    UndoRate.Add(i, ViewModel.TelrevanFile.Format.SamplesPerSecond / 80);
                }
            }
            UndoMarks.AddRange(ViewModel.TelrevanFile.Marks.Select(mark => { return mark.Clone(); }));
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            UndoDatas = new short[ViewModel.TelrevanFile.SampleDatas.Length];
            Buffer.BlockCopy(ViewModel.TelrevanFile.SampleDatas, 0, UndoDatas, 0, ViewModel.TelrevanFile.SampleDatas.Length * sizeof(short));
            UndoFormat = ViewModel.TelrevanFile.Format.Clone();
            UndoCuePoint = ViewModel.TelrevanFile.CuePoints;
            // Builds all changes on a clone, so ViewModel.TelrevanFile is not touched until the
            // clone is assigned near the end.
            var telrevanFile = ViewModel.TelrevanFile.Clone();
            // Read before the format is replaced, so despite its name this holds the rate the
            // audio had before resampling.
            int newSampleRate = telrevanFile.Format.SamplesPerSecond;
            telrevanFile.SampleDatas = SampleDatas;
            // Describes the new samples as 16-bit mono PCM at SampleRate; SampleRate * 2 and the 2
            // that follows match two bytes per sample.
            telrevanFile.Format = new AudioSourceFormat(System.Speech.AudioFormat.EncodingFormat.Pcm, SampleRate, 16, 1, SampleRate * 2, 2, SampleDatas.Length);
            // When the sample count is unchanged, the clone keeps its copied marks, cue points and
            // turning points as they are.
            if (_sampleCount != telrevanFile.SampleDatas.Length)
            {
                telrevanFile.Marks.Clear();
                foreach (var mark in ViewModel.TelrevanFile.Marks)
                {
                    // Scales each mark in proportion to the new length; for example, position 1000
                    // with 44100 samples before and 22050 after gives 500.
                    var scaledPosition = Math.Round((double)mark.Position * telrevanFile.SampleDatas.Length / _sampleCount, MidpointRounding.AwayFromZero);
                    // Clamps the value to the uint range so Convert.ToUInt32 cannot throw.
                    if (scaledPosition > uint.MaxValue)
                    {
                        scaledPosition = uint.MaxValue;
                    }
                    if (scaledPosition < 0)
                    {
                        scaledPosition = 0;
                    }
                    var position = Convert.ToUInt32(scaledPosition);
                    // When two marks land on the same scaled position, only the first one is kept.
                    if (telrevanFile.Marks.All(localMark => { return localMark.Position != position; }))
                    {
                        telrevanFile.Marks.Add(new Mark(position, mark.Number));
                    }
                }
                if (ViewModel.TelrevanFile.CuePoints != null)
                {
                    var cuePoints = new List<Quaneno.Audio.Wave.WaveCue.WaveCuePoint>();
                    foreach (var cuePoint in ViewModel.TelrevanFile.CuePoints)
                    {
                        // Scales each cue point the same way as the marks, and also drops any
                        // later cue point that lands on a position already used.
                        var position = Convert.ToInt32(Math.Round((double)cuePoint.Position * telrevanFile.SampleDatas.Length / _sampleCount, MidpointRounding.AwayFromZero));
                        if (cuePoints.All(item => { return item.Position != position; }))
                        {
                            var newCuePoint = cuePoint.Clone();
                            newCuePoint.Position = position;
                            cuePoints.Add(newCuePoint);
                        }
                    }
                    telrevanFile.CuePoints = cuePoints.ToArray();
                }
            }
            // Reports 10 percent for the setup; the per-sync work is mapped onto 10 to 90 percent,
            // with each sync counted as one task.
            handler?.ProgressChange(10);
            var multiTaskProcessProvider = new MultiTaskProgressProvider(telrevanFile.Syncs.Count, new RangeProgressHandler(handler, 10, 90));
            foreach (var syncEntry in telrevanFile.Syncs)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                var statusHandler = multiTaskProcessProvider.CreateWrapperHandlerForTask();
                if (_sampleCount != telrevanFile.SampleDatas.Length)
                {
                    // Maps the last turning point onto the last new sample; for example, a last
                    // point at 44099 with 22050 new samples gives 22049 / 44099, about 0.5.
                    var rate = (telrevanFile.SampleDatas.Length - 1.0) / syncEntry.Value.DataTurningPoints[syncEntry.Value.DataTurningPoints.Count - 1].Sample;
                    var nodes = new List<TelrevanNode>();
                    // Stays true while the last handled point was placed at its own scaled
                    // position, and becomes false after a one-sample step has been added.
                    bool allOnOrOff = false;
                    for (int i = 0; i < syncEntry.Value.DataTurningPoints.Count; i++)
                    {
                        if (nodes.Count == 0)
                        {
                            nodes.Add(syncEntry.Value.DataTurningPoints[i].Clone());
                            allOnOrOff = true;
                        }
                        else
                        {
                            // Two points one sample apart form an abrupt level step; after
                            // scaling, the step is rebuilt as two adjacent nodes instead of being
                            // spread apart.
                            if (Math.Abs(syncEntry.Value.DataTurningPoints[i].Sample - syncEntry.Value.DataTurningPoints[i - 1].Sample) == 1)
                            {
                                if (!allOnOrOff)
                                {
                                    // After an earlier step, the previous point was placed at last
                                    // + 1, not at its scaled position, so its level is held until
                                    // its scaled position before the new step begins.
                                    var offSample = Convert.ToInt32(Math.Round(syncEntry.Value.DataTurningPoints[i - 1].Sample * rate, MidpointRounding.AwayFromZero));
                                    if (offSample > nodes[nodes.Count - 1].Sample && offSample < telrevanFile.SampleDatas.Length)
                                    {
                                        nodes.Add(new TelrevanNode(offSample, syncEntry.Value.DataTurningPoints[i - 1].Level));
                                    }
                                }
                                if (nodes[nodes.Count - 1].Sample + 1 < telrevanFile.SampleDatas.Length)
                                {
                                    nodes.Add(new TelrevanNode(nodes[nodes.Count - 1].Sample + 1, syncEntry.Value.DataTurningPoints[i].Level));
                                }
                                allOnOrOff = false;
                            }
                            else
                            {
                                var xSample = Convert.ToInt32(Math.Round(syncEntry.Value.DataTurningPoints[i].Sample * rate, MidpointRounding.AwayFromZero));
                                // Keeps only nodes that move strictly forward and stay inside the
                                // new length; rounding can make nodes collide when the audio
                                // shrinks.
                                if (xSample > nodes[nodes.Count - 1].Sample && xSample < telrevanFile.SampleDatas.Length)
                                {
                                    nodes.Add(new TelrevanNode(xSample, syncEntry.Value.DataTurningPoints[i].Level));
                                }
                                allOnOrOff = true;
                            }
                        }
                    }
                    // Makes sure the curve ends on the last sample, using the level of the
                    // original last point.
                    if (nodes[nodes.Count - 1].Sample != telrevanFile.SampleDatas.Length - 1)
                    {
                        nodes.Add(new TelrevanNode(telrevanFile.SampleDatas.Length - 1, syncEntry.Value.DataTurningPoints[syncEntry.Value.DataTurningPoints.Count - 1].Level));
                    }
                    AlgorithmUtil.ArrangeNodes(nodes);
                    telrevanFile.Syncs[syncEntry.Key].DataTurningPoints = nodes;
                    //resample signal blocks
                    var signalActions = new ISignalActionBlock[telrevanFile.SampleDatas.Length].ToList();
                    for (int i = 0; i < signalActions.Count; i++)
                    {
                        // Reads syncEntry.Value.SignalActionData before it is replaced below, so
                        // the lookup still sees the old list.
                        signalActions[i] = syncEntry.Value.SignalActionData[Convert.ToInt32(Math.Round(i / rate, MidpointRounding.AwayFromZero))];
                    }
                    telrevanFile.Syncs[syncEntry.Key].SignalActionData = signalActions;
                }
                if (telrevanFile.Format.SamplesPerSecond != newSampleRate)
                {
                    // Scales the sync's Rate by new rate over old rate using integer arithmetic;
                    // for example, 22050 * 551 / 44100 gives 275.
                    syncEntry.Value.Rate = (telrevanFile.Format.SamplesPerSecond * syncEntry.Value.Rate) / newSampleRate;
                }
                statusHandler.ProgressChange(100);
            }
            handler?.ProgressChange(90);
            // Installs the finished clone, then clears the selection, which may point past the end
            // of the new length.
            ViewModel.TelrevanFile = telrevanFile;
            ViewModel.Selected.Clear();
            foreach (var keyValueParir in ViewModel.TelrevanFile.Syncs)
            {
                // Captures the redo state from the file that was just installed, in the same form
                // as the undo state.
                RedoSyncs.Add(keyValueParir.Key, keyValueParir.Value.DataTurningPoints.Select(point => { return point.Clone(); }).ToList());
                RedoSignalActionBlocks.Add(keyValueParir.Key, keyValueParir.Value.SignalActionData.ToArray());
                RedoRate.Add(keyValueParir.Key, keyValueParir.Value.Rate);
            }
            for (int i = 0; i < 32; i++)
            {
                if (!RedoRate.ContainsKey(i))
                {
                    RedoRate.Add(i, ViewModel.TelrevanFile.Format.SamplesPerSecond / 80);
                }
            }
            RedoMarks.AddRange(ViewModel.TelrevanFile.Marks.Select(mark => { return mark.Clone(); }));
            RedoDatas = new short[ViewModel.TelrevanFile.SampleDatas.Length];
            Buffer.BlockCopy(ViewModel.TelrevanFile.SampleDatas, 0, RedoDatas, 0, ViewModel.TelrevanFile.SampleDatas.Length * sizeof(short));
            RedoFormat = ViewModel.TelrevanFile.Format.Clone();
            RedoCuePoint = ViewModel.TelrevanFile.CuePoints;
            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();
            handler?.ProgressChange(100);
            return true;
        }

        /// <summary>
        /// Does nothing and returns true, because the whole action runs in Execute.
        /// </summary>
        protected override internal bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            return true;
        }

        public override void Undo()
        {
            UnRedoAction(UndoDatas, UndoFormat, UndoSyncs, UndoSignalActionBlocks, UndoMarks, UndoRate, UndoCuePoint);
        }

        public override void Redo()
        {
            UnRedoAction(RedoDatas, RedoFormat, RedoSyncs, RedoSignalActionBlocks, RedoMarks, RedoRate, RedoCuePoint);
        }

        /// <summary>
        /// Applies a stored state to a fresh clone, so the same snapshot can be applied again and
        /// again. Syncs that have no entry in the given dictionaries keep their current data.
        /// </summary>
        private void UnRedoAction(short[] sampleDatas, AudioSourceFormat format, IDictionary<int, List<TelrevanNode>> syncs, IDictionary<int, ISignalActionBlock[]> signalActionBlocks, IEnumerable<Mark> marks, IDictionary<int, int> rate, Quaneno.Audio.Wave.WaveCue.WaveCuePoint[] cuePoints)
        {
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
            var telrevanFile = ViewModel.TelrevanFile.Clone();
            // Installs the stored sample array itself, not a copy.
            telrevanFile.SampleDatas = sampleDatas;
            telrevanFile.Format = format;
            telrevanFile.CuePoints = cuePoints;
            foreach (var syncEntry in telrevanFile.Syncs)
            {
                if (syncs.ContainsKey(syncEntry.Key))
                {
                    // Clones the turning points again, so later edits to the file cannot change
                    // the stored lists.
                    syncEntry.Value.DataTurningPoints = syncs[syncEntry.Key].Select(point => { return point.Clone(); }).ToList();
                }
                if (signalActionBlocks.ContainsKey(syncEntry.Key))
                {
                    syncEntry.Value.SignalActionData = signalActionBlocks[syncEntry.Key].ToList();
                }
                if (rate.ContainsKey(syncEntry.Key))
                {
                    syncEntry.Value.Rate = rate[syncEntry.Key];
                }
            }
            telrevanFile.Marks.Clear();
            foreach (var mark in marks)
            {
                telrevanFile.Marks.Add(mark.Clone());
            }
            ViewModel.TelrevanFile = telrevanFile;
            ViewModel.Selected.Clear();
            // Runs after the new file is installed, so the sync change is raised on the file the
            // view model now holds.
            ViewModel.TelrevanFile.ChangedSyncs();
        }
    }

    /// <summary>
    /// Reshapes the level curve of the selected syncs over the selection from the control points in
    /// NonLinearViewModel, and tags each selected address with a block that records the curve
    /// settings.
    /// </summary>
    class NonLinearAction : AbstractAction
    {
        internal NonLinearAction(ViewModel viewModel)
            : base(viewModel, true) { }

        protected override internal bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            var syncNode = new PointCollection();
            var collection = new ObservableCollection<TelrevanNode>();
            switch (ViewModel.NonLinearViewModel.NonLinearType.Value)
            {
                case NonLinearType.Cubic:
                case NonLinearType.Bezier:
                    {
                        foreach (var node in ViewModel.NonLinearViewModel.CoordinateCollection.Value)
                        {
                            // Shifts the control points so the first one sits at x = 0; for
                            // example, points at samples 1000 and 1200 become x = 0 and x = 200
                            // before the curve is built.
                            syncNode.Add(new Point(node.Sample - ViewModel.NonLinearViewModel.CoordinateCollection.Value[0].Sample, node.Level));
                        }
                        if (ViewModel.NonLinearViewModel.NonLinearType.Value == NonLinearType.Cubic)
                        {
                            syncNode = GuiCalculateUtil.SynthesizeCubicPoint(syncNode);
                        }
                        else
                        {
                            syncNode = GuiCalculateUtil.SynthesizeBezierPoint(syncNode);
                        }
                        foreach (Point node in syncNode)
                        {
                            // Shifts each built point back by the first sample and rounds its
                            // level to an integer.
                            collection.Add(new TelrevanNode(Convert.ToInt64(node.X + ViewModel.NonLinearViewModel.CoordinateCollection.Value[0].Sample), Convert.ToInt32(Math.Round(node.Y, MidpointRounding.AwayFromZero))));
                        }
                        // The curve must begin and end exactly on the first and last control
                        // points; any missing endpoint is added from a clone of that control
                        // point.
                        if (collection[0].Sample != ViewModel.NonLinearViewModel.CoordinateCollection.Value[0].Sample)
                        {
                            collection.Insert(0, ViewModel.NonLinearViewModel.CoordinateCollection.Value[0].Clone());
                        }
                        if (collection[collection.Count - 1].Sample != ViewModel.NonLinearViewModel.CoordinateCollection.Value[ViewModel.NonLinearViewModel.CoordinateCollection.Value.Count - 1].Sample)
                        {
                            collection.Add(ViewModel.NonLinearViewModel.CoordinateCollection.Value[ViewModel.NonLinearViewModel.CoordinateCollection.Value.Count - 1].Clone());
                        }
                        // Clamps every level to the range 0 to 100.
                        foreach (var node in collection)
                        {
                            if (node.Level < 0)
                            {
                                node.Level = 0;
                            }
                            if (node.Level > 100)
                            {
                                node.Level = 100;
                            }
                        }
                        break;
                    }
                // Any other curve type uses the control points as they are, without interpolation.
                default:
                    {
                        foreach (var node in ViewModel.NonLinearViewModel.CoordinateCollection.Value)
                        {
                            collection.Add(node.Clone());
                        }
                        break;
                    }
            }
            // The signal blocks record the raw control points, not the built curve in collection.
            var nodes = ViewModel.NonLinearViewModel.CoordinateCollection.Value.Select(coordinate => { return new TelrevanNode(coordinate.Sample, coordinate.Level); }).ToList();
            // The last argument is true only for the Balanced type.
            AlgorithmUtil.CalculateNonLinear(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, collection, ViewModel.NonLinearViewModel.NonLinearType.Value == NonLinearType.Balanced);

            // Builds one block per selected sync that exists in the file; ToDictionary throws if
            // an index appears twice.
            var signalActionBlocksCollection = ViewModel.SelectSyncIndexs.Value.Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex))
                .ToDictionary(syncIndex => syncIndex, 
                syncIndex => new NonLinearSignalActionBlock(ViewModel.Selected.StartAddress, ViewModel.Selected.EndAddress, ViewModel.NonLinearViewModel.NonLinearType.Value, nodes) as ISignalActionBlock);
            // The end address is inclusive. Every address in the selection for a sync shares the
            // same block object.
            for (int i = ViewModel.Selected.StartAddress; i <= ViewModel.Selected.EndAddress; i++)
            {
                foreach (var syncIndex in ViewModel.SelectSyncIndexs.Value.Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex) && signalActionBlocksCollection.ContainsKey(syncIndex)))
                {
                    ViewModel.TelrevanFile.Syncs[syncIndex].SignalActionData[i] = signalActionBlocksCollection[syncIndex];
                }
            }
            ViewModel.Editing.Value = true;
            return true;
        }
    }

    /// <summary>
    /// Passes every flashing setting to CalculateFlashing. Each of frequency, duty cycle and level
    /// has an initial value, a final value and a synchronize flag, and duty cycle and level are
    /// cast to byte.
    /// </summary>
    class FlashingAction : AbstractAction
    {
        internal FlashingAction(ViewModel viewModel)
            : base(viewModel, true) { }

        protected override internal bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            AlgorithmUtil.CalculateFlashing(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected,
                    ViewModel.FlashingViewModel.Invert.Value,
                    ViewModel.FlashingViewModel.Frequency.Initial.Value,
                    ViewModel.FlashingViewModel.Frequency.Final.Value,
                    ViewModel.FlashingViewModel.Frequency.Synchronize.Value,
                    (byte)ViewModel.FlashingViewModel.DutyCycle.Initial.Value,
                    (byte)ViewModel.FlashingViewModel.DutyCycle.Final.Value,
                    ViewModel.FlashingViewModel.DutyCycle.Synchronize.Value,
                    (byte)ViewModel.FlashingViewModel.Level.Initial.Value,
                    (byte)ViewModel.FlashingViewModel.Level.Final.Value,
                    ViewModel.FlashingViewModel.Level.Synchronize.Value);
            ViewModel.Editing.Value = true;
            return true;
        }
    }

    /// <summary>
    /// Applies a descending slope from the initial level to the final level over the selection of
    /// the selected syncs.
    /// </summary>
    class DescendAction : AbstractAction
    {
        internal DescendAction(ViewModel viewModel)
            : base(viewModel, true) { }

        protected override internal bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            AlgorithmUtil.CalculateSlope(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, LevelType.DESCEND, ViewModel.DescendViewModel.Level.Initial.Value, ViewModel.DescendViewModel.Level.Final.Value);
            ViewModel.Editing.Value = true;
            return true;
        }
    }

    /// <summary>
    /// Applies an ascending slope with the same call as DescendAction; only the LevelType and the
    /// source view model differ.
    /// </summary>
    class AscendAction : AbstractAction
    {
        internal AscendAction(ViewModel viewModel)
            : base(viewModel, true) { }

        protected override internal bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            AlgorithmUtil.CalculateSlope(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, LevelType.ASCEND, ViewModel.AscendViewModel.Level.Initial.Value, ViewModel.AscendViewModel.Level.Final.Value);
            ViewModel.Editing.Value = true;
            return true;
        }
    }

    /// <summary>
    /// Sets the selected syncs over the selection to the level chosen in LevelControlViewModel.
    /// </summary>
    class LevelControlAction : AbstractAction
    {
        internal LevelControlAction(ViewModel viewModel)
            : base(viewModel, true) { }

        protected override internal bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            AlgorithmUtil.CalculateLevel(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, LevelType.LEVEL_CONTROL, ViewModel.LevelControlViewModel.Level.Value);
            ViewModel.Editing.Value = true;
            return true;
        }
    }

    /// <summary>
    /// Sets the selection to level 0, the lower bound that NonLinearAction clamps to.
    /// </summary>
    class LevelLowAction : AbstractAction
    {
        internal LevelLowAction(ViewModel viewModel)
            : base(viewModel, true) { }

        protected override internal bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            AlgorithmUtil.CalculateLevel(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, LevelType.LEVEL_LOW, 0);
            ViewModel.Editing.Value = true;
            return true;
        }
    }

    /// <summary>
    /// Sets the selection to level 100, the upper bound that NonLinearAction clamps to.
    /// </summary>
    class LevelHighAction : AbstractAction
    {
        internal LevelHighAction(ViewModel viewModel)
            : base(viewModel, true) { }

        protected override internal bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            AlgorithmUtil.CalculateLevel(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, LevelType.LEVEL_HIGH, 100);
            ViewModel.Editing.Value = true;
            return true;
        }
    }
}
