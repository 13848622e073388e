/*
 * Deletes the selected sample range and keeps what is needed to put it back. Before deleting, Run
 * saves the selected samples, the matching slice of each sync's per-sample action blocks, every
 * sync's turning points, and all marks and cue points. Undo rebuilds a cloned file from these
 * copies and swaps it in. Redo selects the saved range again and deletes it again. Run, Undo and
 * Redo each close the frequency and flashing-lights analysis windows first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Audio.Wave.WaveCue;
using Quaneno.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO
{
    /// <summary>DeleteSelection操作</summary>
    internal class DeleteSelectionAction : AbstractAction
    {
        /// <summary>SampleData备份</summary>
        protected short[] UndoDatas { get; private set; }

        /// <summary>Mark备份</summary>
        protected List<Mark> UndoMarks { get; } = new List<Mark>();

        /// <summary>CuePoint备份</summary>
        protected List<WaveCuePoint> UndoCuePoints { get; } = new List<WaveCuePoint>();

        /// <summary>DeleteSelectionAction構造体</summary>
        /// <param name="viewModel">ViewModel</param>
        internal DeleteSelectionAction(ViewModel viewModel)
            : base(viewModel, false)
        {
        }

        /// <summary>執行する</summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <param name="handler">IProgressHandler</param>
        /// <returns>実行の有無</returns>
        protected internal override bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();

            foreach (KeyValuePair<int, TelrevanSync> trigger in ViewModel.TelrevanFile.Syncs)
            {
                // Each turning point is cloned, so later edits to the live sync do not change the
                // backup.
                UndoSyncs.Add(trigger.Key, trigger.Value.DataTurningPoints.Select(point => point.Clone()).ToList());
                // The slice holds Length + 1 blocks from StartAddress, so both ends are kept:
                // StartAddress 100 with Length 50 saves indices 100 through 150.
                UndoSignalActionBlocks.Add(trigger.Key, trigger.Value.SignalActionData.GetRange(Selected.StartAddress, Selected.Length + 1).ToArray());
            }

            foreach (Mark mark in ViewModel.TelrevanFile.Marks)
            {
                UndoMarks.Add(mark.Clone());
            }

            foreach (WaveCuePoint cuePoint in ViewModel.TelrevanFile.CuePoints)
            {
                UndoCuePoints.Add(cuePoint.Clone());
            }

            UndoDatas = new System.Int16[ViewModel.Selected.Length + 1];
            // BlockCopy counts bytes, and each Int16 sample takes two, so the offset and the count
            // are doubled: 51 samples from StartAddress 10 start at byte 20 and span 102 bytes.
            Buffer.BlockCopy(ViewModel.TelrevanFile.SampleDatas, ViewModel.Selected.StartAddress * 2, UndoDatas, 0, UndoDatas.Length * 2);
            // Every copy must be taken before this call, because the deletion removes the data the
            // copies hold.
            ViewModel.DeleteSelection();
            return true;
        }

        /// <summary>Undo</summary>
        public override void Undo()
        {
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();

            // The restore is built on a clone and assigned in one step, so the live file is never
            // partly restored.
            var telrevanFile = ViewModel.TelrevanFile.Clone();
            telrevanFile.Format = new Audio.Core.AudioSourceFormat(telrevanFile.Format, telrevanFile.Format.SampleCount + this.UndoDatas.Length);
            var datas = ViewModel.TelrevanFile.SampleDatas.ToList();
            datas.InsertRange(Selected.StartAddress, this.UndoDatas);
            telrevanFile.SampleDatas = datas.ToArray();
            foreach (KeyValuePair<int, TelrevanSync> sync in telrevanFile.Syncs)
            {
                if (this.UndoSyncs.ContainsKey(sync.Key))
                {
                    // The points are cloned again so the stored backup stays untouched and Undo
                    // can run again after a later Redo.
                    sync.Value.DataTurningPoints = this.UndoSyncs[sync.Key].Select(point => point.Clone()).ToList();
                }

                // A sync with no saved slice gets an array of null entries of the same length,
                // which keeps its action list aligned with the sample array.
                sync.Value.SignalActionData.InsertRange(Selected.StartAddress, this.UndoSignalActionBlocks.ContainsKey(sync.Key) ? this.UndoSignalActionBlocks[sync.Key] : new ISignalActionBlock[Selected.Length + 1]);
            }

            telrevanFile.Marks.Clear();
            foreach (Mark mark in UndoMarks)
            {
                telrevanFile.Marks.Add(mark.Clone());
            }

            telrevanFile.CuePoints = UndoCuePoints.Select(cuePoint => cuePoint.Clone()).ToArray();
            ViewModel.TelrevanFile = telrevanFile;
            ViewModel.Selected.Clear();
            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();
        }

        /// <summary>Redo</summary>
        public override void Redo()
        {
            GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
            GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();

            // Redo repeats the deletion from the saved range instead of reusing stored results, so
            // it relies on the file being in the state Run saw.
            ViewModel.Selected.Change(Selected.StartAddress, Selected.EndAddress);
            ViewModel.DeleteSelection();
        }
    }
}
