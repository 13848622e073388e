/*
 * Replaces the file's audio through GuiFactory.ChangeVoice and records full before and after
 * states for undo and redo. Run does nothing, and Execute does the work once base.Execute
 * succeeds. Execute captures per-sync turning points, signal blocks and rates, along with marks,
 * samples, format and cue points. It then installs an edited clone of the file and captures the
 * same state again. Undo and Redo share UnRedoAction, which writes one of the two snapshots into a
 * fresh clone and installs it, so the current file object is replaced rather than edited in place.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Factory;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO
{
    /// <summary>
    /// 音声差し替え操作を記録する
    /// </summary>
    class ImportVoiceAction : AbstractAction
    {
        protected short[] UndoDatas { get; private set; }

        protected short[] RedoDatas { get; private set; }

        protected AudioSourceFormat UndoFormat { get; private set; }

        protected AudioSourceFormat RedoFormat { get; private set; }

        protected WaveCuePoint[] UndoCuePoint { get; private set; }

        protected WaveCuePoint[] RedoCuePoint { get; private set; }

        protected List<Mark> UndoMarks { get; } = new List<Mark>();

        protected List<Mark> RedoMarks { get; } = new List<Mark>();

        /// <summary>
        /// Sync rates keyed by sync index; Execute fills keys 0 to 31 even where no sync exists, so
        /// a restore can set the rate of a sync present on only one side of the change.
        /// </summary>
        protected Dictionary<int, int> RedoRate = new Dictionary<int, int>();

        protected Dictionary<int, int> UndoRate = new Dictionary<int, int>();

        /// <summary>
        /// Audio source handed to ChangeVoice when Execute runs.
        /// </summary>
        protected IRawAudioSource RawAudioSource { get; }

        internal ImportVoiceAction(ViewModel viewModel, IRawAudioSource rawAudioSource) : base(viewModel, false)
        {
            RawAudioSource = rawAudioSource;
        }

        /// <summary>
        /// Returns true without changes; the replacement is done in Execute.
        /// </summary>
        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null) => true;

        public override bool Execute(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            // Stops before any snapshot or change if the base step fails.
            if (!base.Execute(cancellationToken))
            {
                return false;
            }

            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();

            foreach (KeyValuePair<int, TelrevanSync> undoSync in ViewModel.TelrevanFile.Syncs)
            {
                // Nodes are cloned so later edits to the file do not alter the stored snapshot.
                UndoSyncs.Add(undoSync.Key, undoSync.Value.DataTurningPoints.Select(point => point.Clone()).ToList());
                UndoSignalActionBlocks.Add(undoSync.Key, undoSync.Value.SignalActionData.ToArray());
                UndoRate.Add(undoSync.Key, undoSync.Value.Rate);
            }
            // Indexes 0 to 31 without a sync get SamplesPerSecond / 80 by integer division, e.g.
            // 44100 / 80 = 551.
            for (int i = 0; i < 32; i++)
            {
                if (!UndoRate.ContainsKey(i))
                {
                    UndoRate.Add(i, ViewModel.TelrevanFile.Format.SamplesPerSecond / 80);
                }
            }
            foreach (Mark mark in ViewModel.TelrevanFile.Marks)
            {
                UndoMarks.Add(mark.Clone());
            }
            UndoDatas = new short[ViewModel.TelrevanFile.SampleDatas.Length];
            // BlockCopy counts bytes, hence Length * sizeof(short): 1000 samples copy 2000 bytes.
            System.Buffer.BlockCopy(ViewModel.TelrevanFile.SampleDatas, 0, UndoDatas, 0, ViewModel.TelrevanFile.SampleDatas.Length * sizeof(short));
            UndoFormat = ViewModel.TelrevanFile.Format.Clone();
            UndoCuePoint = ViewModel.TelrevanFile.CuePoints;

            // ChangeVoice works on a clone, and only the edited clone becomes the current file.
            var telrevanFile = ViewModel.TelrevanFile.Clone();
            GuiFactory.ChangeVoice(telrevanFile, RawAudioSource, false, false);
            ViewModel.TelrevanFile = telrevanFile;
            ViewModel.Selected.Clear();

            // The redo snapshot is read from the new file after the voice change, in the same way
            // as the undo one.
            foreach (KeyValuePair<int, TelrevanSync> redoSync in ViewModel.TelrevanFile.Syncs)
            {
                RedoSyncs.Add(redoSync.Key, redoSync.Value.DataTurningPoints.Select(point => point.Clone()).ToList());
                RedoSignalActionBlocks.Add(redoSync.Key, redoSync.Value.SignalActionData.ToArray());
                RedoRate.Add(redoSync.Key, redoSync.Value.Rate);
            }
            for (int i = 0; i < 32; i++)
            {
                if (!RedoRate.ContainsKey(i))
                {
                    RedoRate.Add(i, ViewModel.TelrevanFile.Format.SamplesPerSecond / 80);
                }
            }
            foreach (Mark mark in ViewModel.TelrevanFile.Marks)
            {
                RedoMarks.Add(mark.Clone());
            }
            RedoDatas = new short[ViewModel.TelrevanFile.SampleDatas.Length];
            System.Buffer.BlockCopy(ViewModel.TelrevanFile.SampleDatas, 0, RedoDatas, 0, ViewModel.TelrevanFile.SampleDatas.Length * sizeof(short));
            RedoFormat = ViewModel.TelrevanFile.Format.Clone();
            RedoCuePoint = ViewModel.TelrevanFile.CuePoints;

            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();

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

        private void UnRedoAction(short[] sampleDatas,
                                  AudioSourceFormat format, 
                                  IDictionary<int, List<TelrevanNode>> syncs, 
                                  IDictionary<int, ISignalActionBlock[]> signalActionBlocks, 
                                  IEnumerable<Mark> marks, 
                                  IDictionary<int, int> rate, 
                                  WaveCuePoint[] cuePoints)
        {
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();

            // Restores one snapshot into a clone of the current file and then installs that clone.
            var telrevanFile = ViewModel.TelrevanFile.Clone();

            telrevanFile.SampleDatas = sampleDatas;
            telrevanFile.Format = format;
            telrevanFile.CuePoints = cuePoints;
            // Only syncs present in the clone are touched; a sync whose key is missing from a
            // snapshot dictionary keeps its current value for that part, while rates resolve for
            // keys 0 to 31 through the stored defaults.
            foreach (KeyValuePair<int, TelrevanSync> sync in telrevanFile.Syncs)
            {
                if (syncs.ContainsKey(sync.Key))
                {
                    // Cloned again so repeated undo and redo keep the snapshot independent of the
                    // file.
                    sync.Value.DataTurningPoints = syncs[sync.Key].Select(point => point.Clone()).ToList();
                }
                if (signalActionBlocks.ContainsKey(sync.Key))
                {
                    sync.Value.SignalActionData = signalActionBlocks[sync.Key].ToList();
                }
                if (rate.ContainsKey(sync.Key))
                {
                    sync.Value.Rate = rate[sync.Key];
                }
            }
            // Marks are replaced wholesale with clones of the snapshot.
            telrevanFile.Marks.Clear();
            foreach (Mark mark in marks)
            {
                telrevanFile.Marks.Add(mark.Clone());
            }

            ViewModel.TelrevanFile = telrevanFile;
            ViewModel.Selected.Clear();
            ViewModel.TelrevanFile.ChangedSyncs();
        }
    }
}
