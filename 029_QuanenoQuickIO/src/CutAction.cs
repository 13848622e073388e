/*
 * Cuts the selected sample range out of each selected sync's turning-point curve and signal action
 * list, and puts the cut part on the clipboard under the "Quick-IO" format, which PasteAction
 * reads. Run copies the curve points inside the range, rebased to zero, together with the matching
 * signal action entries. It then closes the gap by shifting later points left and appending
 * low-level filler blocks, so every list keeps its length. Run calls CopyUndoSyncs before any
 * change and CopyRedoSyncs after all of them, and Undo and Redo rebuild from the collections the
 * base class holds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO {
    /// <summary>
    /// 切り取り操作を行います。
    /// </summary>
    internal class CutAction : AbstractAction {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal CutAction(ViewModel viewModel) : base(viewModel, false) {
        }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null) {
            this.CopyUndoSyncs();
            // Sorting fixes the order of the clipboard entries; PasteAction pairs entry i with the
            // i-th sync of its own sorted selection.
            this.SelectSyncIndex.Sort();
            int start = ViewModel.Selected.StartAddress;
            // The filters below treat StartAddress..EndAddress as inclusive, so Length + 1 samples
            // are removed.
            int len = ViewModel.Selected.Length + 1;
            // One low-level block per existing sync spans the selection's addresses, and the same
            // instance is appended len times as filler after the cut.
            Dictionary<int, ISignalActionBlock> block = this.SelectSyncIndex
                .Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex,
                syncIndex => (ISignalActionBlock)new NormalSignalActionBlock(LevelType.LEVEL_LOW,
                    ViewModel.Selected.StartAddress, ViewModel.Selected.EndAddress));
            var data = new List<ClipboardData>();
            foreach(int index in this.SelectSyncIndex.Where(index => ViewModel.TelrevanFile.Syncs.ContainsKey(index) &&
                block.ContainsKey(index))) {
                TelrevanNode startPoint = null, endPoint = null;
                // If no turning point sits exactly on the selection's first sample, one is added
                // there with the level GetData gives, so the copied curve starts at the edge.
                if(ViewModel.TelrevanFile.Syncs[index].DataTurningPoints
                    .All(point => point.Sample != ViewModel.Selected.StartAddress)) {
                    startPoint = new TelrevanNode(ViewModel.Selected.StartAddress, (int)AlgorithmUtil.GetData(
                        ViewModel.TelrevanFile.Syncs[index].DataTurningPoints, ViewModel.Selected.StartAddress, true));
                }

                if(ViewModel.TelrevanFile.Syncs[index].DataTurningPoints
                    .All(point => point.Sample != ViewModel.Selected.EndAddress)) {
                    endPoint = new TelrevanNode(ViewModel.Selected.EndAddress, (int)AlgorithmUtil.GetData(
                        ViewModel.TelrevanFile.Syncs[index].DataTurningPoints, ViewModel.Selected.EndAddress, true));
                }

                List<TelrevanNode>nodes = ViewModel.TelrevanFile.Syncs[index].DataTurningPoints.Where(point => point.Sample >= ViewModel.Selected.StartAddress &&
                    point.Sample <= ViewModel.Selected.EndAddress).Select(point => point.Clone()).ToList();
                if(startPoint != null) {
                    nodes.Add(startPoint);
                }
                if(endPoint != null) {
                    nodes.Add(endPoint);
                }

                AlgorithmUtil.ArrangeNodes(nodes);

                // After ArrangeNodes, nodes[0] is taken as the start and every sample is made
                // relative to it; points at 100, 104 and 109 become 0, 4 and 9.
                long nodesTop = nodes[0].Sample;
                foreach(TelrevanNode node in nodes) {
                    node.Sample = node.Sample - nodesTop;
                }

                // Each clipboard entry pairs the rebased points with Length + 1 signal action
                // entries from the selection start.
                data.Add(new ClipboardData(nodes, ViewModel.TelrevanFile.Syncs[index].SignalActionData
                    .GetRange(ViewModel.Selected.StartAddress, ViewModel.Selected.Length + 1)));
                nodes = ViewModel.TelrevanFile.Syncs[index].DataTurningPoints.Select(point => point.Clone()).ToList();
                // Two level-0 points past the last turning point let the curve still reach its old
                // end after the shift; with the last point at 999 and len 10, points 1000 and 1009
                // become 990 and 999.
                nodes.Add(new TelrevanNode(ViewModel.TelrevanFile.Syncs[index].DataTurningPoints[
                    ViewModel.TelrevanFile.Syncs[index].DataTurningPoints.Count - 1].Sample + 1, 0));
                nodes.Add(new TelrevanNode(ViewModel.TelrevanFile.Syncs[index].DataTurningPoints[
                    ViewModel.TelrevanFile.Syncs[index].DataTurningPoints.Count - 1].Sample +
                    len, 0));
                // A point just before the cut keeps the level the curve had there, unless the cut
                // starts at sample 0.
                if (this.Selected.StartAddress != 0) {
                    if(nodes.All(point => point.Sample != this.Selected.StartAddress - 1)) {
                        nodes.Add(new TelrevanNode(this.Selected.StartAddress - 1, (int)AlgorithmUtil.GetData(nodes, this.Selected.StartAddress - 1, true)));
                    }
                }

                // Likewise a point just after the cut is added, unless the selection ends on the
                // file's last sample.
                if (this.Selected.EndAddress + 1 != ViewModel.TelrevanFile.Format.SampleCount) {
                    if(nodes.All(point => point.Sample != this.Selected.EndAddress + 1)) {
                        nodes.Add(new TelrevanNode(this.Selected.EndAddress + 1, (int)AlgorithmUtil.GetData(nodes, this.Selected.EndAddress + 1, true)));
                    }
                }

                foreach(TelrevanNode node in nodes.Where(point =>
                    point.Sample >= this.Selected.StartAddress && point.Sample <= this.Selected.EndAddress).ToList()) {
                    nodes.Remove(node);
                }

                // Points after the cut move left by len to close the gap.
                foreach(TelrevanNode node in nodes.Where(point => point.Sample > this.Selected.EndAddress)) {
                    node.Sample = node.Sample - len;
                }

                AlgorithmUtil.ArrangeNodes(nodes);
                ViewModel.TelrevanFile.Syncs[index].DataTurningPoints = nodes;
                // Removing len entries and appending len filler blocks keeps SignalActionData at
                // its previous length.
                ViewModel.TelrevanFile.Syncs[index].SignalActionData.RemoveRange(start, len);
                for(int i = 0; i < len; i++) {
                    ViewModel.TelrevanFile.Syncs[index].SignalActionData.Add(block[index]);
                }
            }
            ViewModel.Selected.Change(start);
            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();
            var dataObject = new System.Windows.DataObject();
            dataObject.SetData("Quick-IO", data);
            // Passing false to SetDataObject keeps the data on the clipboard only while this
            // application runs.
            System.Windows.Clipboard.SetDataObject(dataObject, false);

            this.CopyRedoSyncs();
            return true;
        }

        /// <summary>
        /// Restores each sync's points from a clone of the undo copy, reinserts the saved entries
        /// at the selection start and drops the Length + 1 filler entries from the end, so the list
        /// keeps its size.
        /// </summary>
        public override void Undo() {
            this.SelectSyncIndex.Sort();
            foreach(int index in this.SelectSyncIndex.Where(index => this.UndoSyncs.ContainsKey(index))) {
                ViewModel.TelrevanFile.Syncs[index].DataTurningPoints = this.UndoSyncs[index].Select(point => point.Clone()).ToList();
                ViewModel.TelrevanFile.Syncs[index].SignalActionData.InsertRange(this.Selected.StartAddress, this.UndoSignalActionBlocks[index]);
                ViewModel.TelrevanFile.Syncs[index].SignalActionData.RemoveRange(ViewModel.TelrevanFile.Syncs[index].SignalActionData.Count - (this.Selected.Length + 1),
                    this.Selected.Length + 1);
            }
            ViewModel.TelrevanFile.ChangedSyncs();
        }

        /// <summary>
        /// Repeats the cut from the stored redo points without touching the clipboard, and rebuilds
        /// the filler blocks the same way Run does.
        /// </summary>
        public override void Redo() {
            this.SelectSyncIndex.Sort();
            int start = this.Selected.StartAddress;
            int len = this.Selected.Length + 1;
            Dictionary<int, ISignalActionBlock> block = this.SelectSyncIndex
                .Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex,
                syncIndex => (ISignalActionBlock)new NormalSignalActionBlock(LevelType.LEVEL_LOW,
                    this.Selected.StartAddress, this.Selected.EndAddress));
            foreach(int index in this.SelectSyncIndex.Where(index => ViewModel.TelrevanFile.Syncs.ContainsKey(index) &&
                block.ContainsKey(index))) {
                ViewModel.TelrevanFile.Syncs[index].DataTurningPoints = this.RedoSyncs[index].Select(point => point.Clone()).ToList();
                ViewModel.TelrevanFile.Syncs[index].SignalActionData.RemoveRange(start, len);
                for(int i = 0; i < len; i++) {
                    ViewModel.TelrevanFile.Syncs[index].SignalActionData.Add(block[index]);
                }
            }

            ViewModel.Selected.Change(start);
            ViewModel.TelrevanFile.ChangedSyncs();
        }
    }
}
