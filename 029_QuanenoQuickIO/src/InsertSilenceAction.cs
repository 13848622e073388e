/*
 * Inserts a run of silent samples at the selection start, with undo and redo. Run saves every
 * sync's turning points and the selection's signal action entries, plus all marks and cue points.
 * It then works out the insert length in samples and hands it to ViewModel.InsertSilence. Undo
 * builds a shortened clone of the file from those saved copies and swaps it in, while Redo replays
 * the insert with the stored length.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO {
    /// <summary>
    /// 無音挿入操作を行います。
    /// </summary>
    internal class InsertSilenceAction : AbstractAction {
        /// <summary>
        /// 操作を行った際の挿入長。
        /// </summary>
        protected int InsertLength {
            // Kept so that Undo removes, and Redo reinserts, exactly the number of samples Run
            // inserted.
            get; private set;
        }

        protected List<Mark> UndoMarks { get; } = new List<Mark>();
        protected List<WaveCuePoint> UndoCuePoints { get; } = new List<WaveCuePoint>();

        protected Dictionary<ISignalActionBlock, ISignalActionBlock> AllSignalActionBlocks { get; private set; } = new Dictionary<ISignalActionBlock, ISignalActionBlock>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal InsertSilenceAction(ViewModel viewModel) : base(viewModel, false) {
        }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null) {
            // The analysis windows are closed before the sample data changes; Undo and Redo do the
            // same.
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
            // Every sync is saved, not only the selected ones, since Undo restores and shortens
            // all of them.
            foreach(KeyValuePair<int, TelrevanSync> kvp in ViewModel.TelrevanFile.Syncs) {
                this.UndoSyncs.Add(kvp.Key, kvp.Value.DataTurningPoints.Select(point => point.Clone()).ToList());
                this.UndoSignalActionBlocks.Add(kvp.Key,
                    kvp.Value.SignalActionData.GetRange(this.Selected.StartAddress, this.Selected.Length + 1).ToArray());
            }

            foreach(Mark mark in ViewModel.TelrevanFile.Marks) {
                this.UndoMarks.Add(mark.Clone());
            }

            foreach(WaveCuePoint cuePoint in ViewModel.TelrevanFile.CuePoints) {
                this.UndoCuePoints.Add(cuePoint.Clone());
            }

            // View type 0 means Length is already a sample count; otherwise it is milliseconds,
            // converted at the file's rate and rounded away from zero, so 25 ms at 44100 samples
            // per second gives 1102.5 and then 1103.
            this.InsertLength = (int)ViewModel.InsertSilenceViewModel.ViewType.Value == 0 ? ViewModel.InsertSilenceViewModel.Length.Value
                : System.Convert.ToInt32(System.Math.Round(ViewModel.TelrevanFile.Format.SamplesPerSecond *
                (double)ViewModel.InsertSilenceViewModel.Length.Value / 1000d, System.MidpointRounding.AwayFromZero));
            ViewModel.InsertSilence(this.InsertLength);
            return true;
        }

        public override void Undo() {
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
            // Undo edits a clone and swaps it in at the end, so the live file is replaced in one
            // step.
            TelrevanFile norFile = ViewModel.TelrevanFile.Clone();
            // The format's sample count, the samples and each sync's signal action list all lose
            // InsertLength entries at the selection start.
            norFile.Format = new AudioSourceFormat(norFile.Format, norFile.Format.SampleCount - this.InsertLength);
            List<short> list = ViewModel.TelrevanFile.SampleDatas.ToList();
            list.RemoveRange(this.Selected.StartAddress, this.InsertLength);
            norFile.SampleDatas = list.ToArray();
            foreach(KeyValuePair<int, TelrevanSync> pair in norFile.Syncs) {
                if(this.UndoSyncs.ContainsKey(pair.Key)) {
                    pair.Value.DataTurningPoints = this.UndoSyncs[pair.Key].Select(point => point.Clone()).ToList();
                }

                pair.Value.SignalActionData.RemoveRange(this.Selected.StartAddress, this.InsertLength);
            }

            norFile.Marks.Clear();
            foreach(Mark mark in this.UndoMarks) {
                norFile.Marks.Add(mark.Clone());
            }

            norFile.CuePoints = this.UndoCuePoints.Select(cuePoint => cuePoint.Clone()).ToArray();
            ViewModel.TelrevanFile = norFile;
            ViewModel.Selected.Clear();
            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();
        }

        public override void Redo() {
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
            // The selection is restored first, so the insert lands at the same place and uses the
            // stored length rather than the dialog's current values.
            ViewModel.Selected.Change(this.Selected.StartAddress, this.Selected.EndAddress);
            ViewModel.InsertSilence(this.InsertLength);
        }
    }
}
