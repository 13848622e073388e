/*
 * Applies the settings view model's signal count and per-sync rate, invert flag, gamma curve,
 * color and group to the file's syncs as an undoable step. Execute allocates 32 redo and 32 undo
 * slots, captures the file's state into the undo slots, applies the settings through Chnage, then
 * captures the applied state into the redo slots. Undo and Redo send a snapshot back through
 * Chnage, which then also updates the settings view model and restores the stored gamma tables
 * instead of recomputing them. View models hold a rate equal to samples per second divided by the
 * sync's stored rate.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Util;
using Quaneno.Undo;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Speech.AudioFormat;
using System.Threading;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace Quaneno.Quick_IO
{
    internal class SettingsAction : IUndoable
    {
        protected ViewModel ViewModel { get; }

        protected bool Action { get; }

        /// <summary>
        /// Both default to Eight. SetUndoValue overwrites the undo value and SetRedoValue
        /// overwrites the redo value, so with Action false both stay Eight.
        /// </summary>
        protected QioSignalNumber RedoSignalNumber { get; set; } = QioSignalNumber.Eight;

        protected QioSignalNumber UndoSignalNumber { get; set; } = QioSignalNumber.Eight;

        /// <summary>
        /// Each collection is indexed by sync number. Execute adds 32 entries to all four before
        /// any indexer use, so slots 0 to 31 are addressable.
        /// </summary>
        protected ObservableCollection<TelrevanSyncViewModel> RedoSyncs { get; } = new ObservableCollection<TelrevanSyncViewModel>();

        protected ObservableCollection<TelrevanSyncViewModel> UndoSyncs { get; } = new ObservableCollection<TelrevanSyncViewModel>();

        protected ObservableCollection<Dictionary<byte, byte>> RedoDatas { get; } = new ObservableCollection<Dictionary<byte, byte>>();

        protected ObservableCollection<Dictionary<byte, byte>> UndoDatas { get; } = new ObservableCollection<Dictionary<byte, byte>>();

        internal SettingsAction(ViewModel viewModel, bool action = true)
        {
            this.ViewModel = viewModel;
            this.Action = action;
        }

        protected virtual void SetUndoValue()
        {
            // Rounds the file's sync count down to a supported step: a count of 20 gives Sixteen,
            // 5 gives Four, and any count of 32 or more gives ThirtyTwo.
            if (this.ViewModel.TelrevanFile.FileInfo.SyncCount >= 32)
            {
                this.UndoSignalNumber = QioSignalNumber.ThirtyTwo;
            }
            else if (this.ViewModel.TelrevanFile.FileInfo.SyncCount >= 24)
            {
                this.UndoSignalNumber = QioSignalNumber.TwentyFour;
            }
            else if (this.ViewModel.TelrevanFile.FileInfo.SyncCount >= 16)
            {
                this.UndoSignalNumber = QioSignalNumber.Sixteen;
            }
            else if (this.ViewModel.TelrevanFile.FileInfo.SyncCount >= 8)
            {
                this.UndoSignalNumber = QioSignalNumber.Eight;
            }
            else
            {
                this.UndoSignalNumber = QioSignalNumber.Four;
            }

            var fileSyncIndexes = new List<int>();
            // File sync keys index directly into the 32 undo slots, so a key of 32 or more would
            // be out of range.
            foreach (var syncEntry in this.ViewModel.TelrevanFile.Syncs)
            {
                // Example: at 44100 samples per second, a stored rate of 441 becomes 100 here, and
                // Chnage divides back, 44100 / 100 = 441. Integer division truncates in both
                // directions.
                this.UndoSyncs[syncEntry.Key].Rate.Value = (int)(((SpeechAudioFormatInfo)(this.ViewModel.TelrevanFile as AbstractRawAudioSource).Format).SamplesPerSecond / syncEntry.Value.Rate);
                this.UndoSyncs[syncEntry.Key].Status.Value = syncEntry.Value.InvertFlag;
                var nodeCollect = new ObservableCollection<TelrevanNode>();
                foreach (var gammaPoint in syncEntry.Value.Gamma.Points)
                {
                    nodeCollect.Add(new TelrevanNode(gammaPoint.X, gammaPoint.Y));
                }
                this.UndoSyncs[syncEntry.Key].Gamma.Value = nodeCollect;
                // Only red, green and blue are carried over, so the brush is opaque whatever alpha
                // the sync color had.
                this.UndoSyncs[syncEntry.Key].Color.Value = new SolidColorBrush(Color.FromRgb(syncEntry.Value.Color.R, syncEntry.Value.Color.G, syncEntry.Value.Color.B));
                this.UndoSyncs[syncEntry.Key].Group.Value = syncEntry.Value.Group;
                var gammaData = syncEntry.Value.Gamma.Datas.ToDictionary(data => data.Key, data => data.Value);
                this.UndoDatas[syncEntry.Key] = gammaData;
                fileSyncIndexes.Add(syncEntry.Key);
            }

            // Slots with no sync in the file get defaults: rate 80, not inverted, a straight gamma
            // line from (0,0) to (100,100), red, group "-", and an identity table. RedoSyncs.Count
            // is 32 here because Execute filled it first.
            for (var i = 0; i < this.RedoSyncs.Count; i++)
            {
                if (fileSyncIndexes.IndexOf(i) == -1)
                {
                    this.UndoSyncs[i].Rate.Value = 80;
                    this.UndoSyncs[i].Status.Value = false;
                    this.UndoSyncs[i].Gamma.Value = new ObservableCollection<TelrevanNode> { new TelrevanNode(0, 0), new TelrevanNode(100, 100) };
                    this.UndoSyncs[i].Color.Value = Brushes.Red;
                    this.UndoSyncs[i].Group.Value = "-";
                    var dics = new Dictionary<byte, byte>();
                    for (byte j = 0; j <= 100; j++)
                    {
                        dics.Add(j, j);
                    }
                    this.UndoDatas[i] = dics;
                }
            }
        }

        /// <summary>
        /// Runs after Chnage, so for slots that exist in the file the captured gamma table is the
        /// one Chnage just computed from the curve.
        /// </summary>
        protected virtual void SetRedoValue()
        {
            this.RedoSignalNumber = this.ViewModel.SettingsViewModel.QioSignalNumber.Value;
            var index = 0;
            foreach (var sync in this.ViewModel.SettingsViewModel.Syncs)
            {
                this.RedoSyncs[index].Color.Value = sync.Color.Value;
                this.RedoSyncs[index].Status.Value = sync.Status.Value;
                this.RedoSyncs[index].Rate.Value = sync.Rate.Value;
                this.RedoSyncs[index].Group.Value = sync.Group.Value;
                var node = new ObservableCollection<TelrevanNode>();
                foreach (var gammaPoint in sync.Gamma.Value)
                {
                    node.Add(new TelrevanNode(gammaPoint.Sample, gammaPoint.Level));
                }
                this.RedoSyncs[index].Gamma.Value = node;
                if (this.ViewModel.TelrevanFile.Syncs.ContainsKey(index))
                {
                    var gammaData = this.ViewModel.TelrevanFile.Syncs[index].Gamma.Datas.ToDictionary(data => data.Key, data => data.Value);
                    this.RedoDatas[index] = gammaData;
                }
                else
                {
                    // Slots not in the file get an identity table, with each value from 0 to 100
                    // mapped to itself.
                    var dics = new Dictionary<byte, byte>();
                    for (byte i = 0; i <= 100; i++)
                    {
                        dics.Add(i, i);
                    }
                    this.RedoDatas[index] = dics;
                }

                index++;
            }
            this.ViewModel.Editing.Value = true;
        }

        public virtual bool Execute(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            // The 32 slots are created on every Execute regardless of Action, so Undo and Redo can
            // index any slot.
            for (byte i = 0; i < 32; i++)
            {
                this.RedoSyncs.Add(new TelrevanSyncViewModel(this.RedoSyncs));
                this.RedoDatas.Add(new Dictionary<byte, byte>());
                this.UndoSyncs.Add(new TelrevanSyncViewModel(this.UndoSyncs));
                this.UndoDatas.Add(new Dictionary<byte, byte>());
            }

            // With Action false, the file and view model are left untouched and the snapshots keep
            // their freshly constructed values.
            if (!this.Action)
            {
                return true;
            }

            // Order matters. The undo state must be read before Chnage writes, and the redo state
            // after it, because SetRedoValue reads the gamma tables back from the file.
            this.SetUndoValue();
            this.Chnage(this.ViewModel.SettingsViewModel.QioSignalNumber.Value, this.ViewModel.SettingsViewModel.Syncs);
            this.SetRedoValue();

            return true;
        }

        public virtual void Undo()
        {
            this.Chnage(this.UndoSignalNumber, this.UndoSyncs, this.UndoDatas, true);
        }

        public virtual void Redo()
        {
            this.Chnage(this.RedoSignalNumber, this.RedoSyncs, this.RedoDatas, true);
        }

        public void Chnage(
            QioSignalNumber qioSignalNumber, 
            ObservableCollection<TelrevanSyncViewModel> syncs, 
            ObservableCollection<Dictionary<byte, byte>> gammaDatas = null, 
            bool isUnRedo = false)
        {
            // An enum value with no matching case leaves the default of 8 syncs.
            byte count = 8;
            switch (qioSignalNumber)
            {
                case QioSignalNumber.Four:
                    count = 4;
                    break;
                case QioSignalNumber.Eight:
                    count = 8;
                    break;
                case QioSignalNumber.Sixteen:
                    count = 16;
                    break;
                case QioSignalNumber.TwentyFour:
                    count = 24;
                    break;
                case QioSignalNumber.ThirtyTwo:
                    count = 32;
                    break;
            }

            // Missing syncs are added at consecutive keys from the current count up to count,
            // which relies on the existing keys being 0 to Count-1. Nothing is removed when count
            // shrinks; only SyncCount drops.
            if (this.ViewModel.TelrevanFile.Syncs.Count < count)
            {
                for (var i = this.ViewModel.TelrevanFile.Syncs.Count; i < count; i++)
                {
                    this.ViewModel.TelrevanFile.Syncs.Add(i, new TelrevanSync((this.ViewModel.TelrevanFile as AbstractRawAudioSource).SampleDatas.Length, ((SpeechAudioFormatInfo)(this.ViewModel.TelrevanFile as AbstractRawAudioSource).Format).SamplesPerSecond));
                }
            }

            // old holds the sync count before this call, and the enabled flags below use it to
            // tell surviving syncs from newly exposed ones.
            var old = this.ViewModel.TelrevanFile.FileInfo.SyncCount;
            this.ViewModel.TelrevanFile.FileInfo.SyncCount = count;
            // Only Undo and Redo push values back into the settings view model. Execute passes
            // isUnRedo false because the settings view model is already the source.
            if (isUnRedo && gammaDatas != null)
            {
                this.ViewModel.SettingsViewModel.QioSignalNumber.Value = qioSignalNumber;
            }
            var selectSyncIndexs = new ObservableCollection<int>(this.ViewModel.SelectSyncIndexs.Value);
            // Selected indexes at or above the new count are dropped, and 0 is the fallback so the
            // selection is never empty.
            foreach (var syncIndex in selectSyncIndexs.Where(syncIndex => syncIndex >= count).ToList())
            {
                selectSyncIndexs.Remove(syncIndex);
            }

            if (selectSyncIndexs.Count == 0)
            {
                selectSyncIndexs.Add(0);
            }

            this.ViewModel.SelectSyncIndexs.Value = selectSyncIndexs;
            var enabled = new ObservableCollection<bool>();
            // Example: going from 8 to 16 keeps the flags of 0–7, turns 8–15 on and 16–31 off.
            // Going from 8 to 4 keeps 0–3 and turns the rest off.
            for (byte i = 0; i < 32; i++)
            {
                enabled.Add(i < count && (i >= old || this.ViewModel.SyncsEnabled.Value[i]));
            }

            this.ViewModel.SyncsEnabled.Value = enabled;

            for (var j = 0; j < count; j++)
            {
                this.ViewModel.TelrevanFile.Syncs[j].Rate = (int)(((SpeechAudioFormatInfo)(this.ViewModel.TelrevanFile as AbstractRawAudioSource).Format).SamplesPerSecond / syncs[j].Rate.Value);
                this.ViewModel.TelrevanFile.Syncs[j].InvertFlag = syncs[j].Status.Value;
                this.ViewModel.TelrevanFile.Syncs[j].Gamma.Points = syncs[j].Gamma.Value.Select(node => new GammaPoint((ushort)node.Sample, (ushort)node.Level)).ToList();
                this.ViewModel.TelrevanFile.Syncs[j].Color = System.Drawing.Color.FromArgb(syncs[j].Color.Value.Color.R, syncs[j].Color.Value.Color.G, syncs[j].Color.Value.Color.B);
                this.ViewModel.TelrevanFile.Syncs[j].Group = syncs[j].Group.Value;
                // Undo/redo branch: mirrors the snapshot into the settings view model and restores
                // the stored gamma table. The table is copied so the snapshot dictionary is not
                // shared with the file.
                if (isUnRedo && gammaDatas != null)
                {
                    this.ViewModel.SettingsViewModel.Syncs[j].Rate.Value = syncs[j].Rate.Value;
                    this.ViewModel.SettingsViewModel.Syncs[j].Status.Value = syncs[j].Status.Value;
                    var node = new ObservableCollection<TelrevanNode>();
                    foreach (var gammaPoint in syncs[j].Gamma.Value)
                    {
                        node.Add(new TelrevanNode(gammaPoint.Sample, gammaPoint.Level));
                    }
                    this.ViewModel.SettingsViewModel.Syncs[j].Gamma.Value = node;
                    this.ViewModel.SettingsViewModel.Syncs[j].Color.Value = syncs[j].Color.Value;
                    this.ViewModel.TelrevanFile.Syncs[j].Gamma.Datas = gammaDatas[j].ToDictionary(data => data.Key, data => data.Value);
                    this.ViewModel.SettingsViewModel.Syncs[j].Group.Value = syncs[j].Group.Value;
                }
                else
                {
                    // Execute branch: rebuilds the 101-entry gamma table from the curve. It
                    // smooths the nodes with SynthesizeBezierPoint and samples line segments
                    // between the resulting points.
                    var point = new PointCollection();
                    foreach (var telrevanNode in syncs[j].Gamma.Value)
                    {
                        point.Add(new Point(telrevanNode.Sample, telrevanNode.Level));
                    }

                    var synthesizePoints = GuiCalculateUtil.SynthesizeBezierPoint(point);
                    // If the synthesized curve's first or last X lies farther than
                    // Settings.TOLERANCE from the first or last node, that node is added, so the
                    // table reaches both ends of the curve.
                    if (System.Math.Abs(synthesizePoints[0].X - syncs[j].Gamma.Value[0].Sample) > Settings.TOLERANCE)
                    {
                        synthesizePoints.Insert(0, new Point(syncs[j].Gamma.Value[0].Sample, syncs[j].Gamma.Value[0].Level));
                    }

                    if (System.Math.Abs(synthesizePoints[synthesizePoints.Count - 1].X - syncs[j].Gamma.Value[syncs[j].Gamma.Value.Count - 1].Sample) > Settings.TOLERANCE)
                    {
                        synthesizePoints.Add(new Point(syncs[j].Gamma.Value[syncs[j].Gamma.Value.Count - 1].Sample, syncs[j].Gamma.Value[syncs[j].Gamma.Value.Count - 1].Level));
                    }

                    // Keys 0 to 100 are pre-filled with 0, so any sample that no segment covers
                    // keeps 0.
                    var gammaData = new Dictionary<byte, byte>();
                    for (byte i = 0; i < 101; i++)
                    {
                        gammaData.Add(i, 0);
                    }
                    for (var i = 0; i < synthesizePoints.Count - 1; i++)
                    {
                        // Each segment is linear with slope k and is sampled at every integer from
                        // the floor of its start X to the ceiling of its end X. Shared boundary
                        // samples take the later segment's value. Example: (0,0) to (10,20) gives
                        // k = 2, so sample 3 maps to 6 and sample 10 maps to 20.
                        var k = (synthesizePoints[i + 1].Y - synthesizePoints[i].Y) / (synthesizePoints[i + 1].X - synthesizePoints[i].X);
                        int start = System.Convert.ToInt32(System.Math.Floor(synthesizePoints[i].X));
                        int end = System.Convert.ToInt32(System.Math.Ceiling(synthesizePoints[i + 1].X));

                        for (var sample = start; sample <= end; sample++)
                        {
                            var tempY = System.Math.Round(k * (sample - synthesizePoints[i].X) + synthesizePoints[i].Y, System.MidpointRounding.AwayFromZero);
                            // Negative values are clamped to 0 before the byte cast.
                            if (tempY < 0)
                            {
                                tempY = 0;
                            }

                            gammaData[(byte)sample] = (byte)tempY;
                        }
                    }
                    this.ViewModel.TelrevanFile.Syncs[j].Gamma.Datas = gammaData;
                }
            }

            this.ViewModel.TelrevanFile.ChangedSyncs();
        }
    }
}
