/*
 * Pastes the curve points and signal action entries that CutAction put on the clipboard into the
 * selected syncs at the selection start. The paste is clipped to the selection, or to the file end
 * when nothing is selected. Each sync's entry is shifted to absolute positions, trimmed to the
 * range and merged with AlgorithmUtil.AddNodesRange, and its signal action entries are overwritten
 * in place.
 */
using System;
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
    /// 貼り付け操作を行います。
    /// </summary>
    internal class PasteAction : AbstractAction {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal PasteAction(ViewModel viewModel) : base(viewModel, false) {
        }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null) {
            var clipboardData = (List<ClipboardData>)System.Windows.Clipboard.GetDataObject()
                ?.GetData("Quick-IO");
            // When the clipboard holds no Quick-IO data, the file is left unchanged and false is
            // returned.
            if(clipboardData == null) {
                return false;
            }
            // Sorting lines clipboard entry i up with the i-th selected sync, in the order
            // CutAction wrote them.
            SelectSyncIndex.Sort();
            // Clipboard points start at 0, so the last point plus the start plus 1 is the
            // exclusive end of the paste: ten cut samples end at 9, and pasting at 200 gives 210.
            int endAddress = (int)clipboardData[0].Nodes[clipboardData[0].Nodes.Count - 1].Sample
                + ViewModel.Selected.StartAddress + 1;
            // With a selection of Length 0 the limit is the file end; otherwise, selecting
            // 200..204 gives 205, so only 200..204 is filled.
            int fileEndAddress = ViewModel.Selected.Length == 0 ? ViewModel.TelrevanFile.SampleDatas.Length
                : ViewModel.Selected.EndAddress + 1;
            // The clamped range is set on the action before CopyUndoSyncs runs.
            this.Selected.Change(ViewModel.Selected.StartAddress, Math.Min(fileEndAddress, endAddress) - 1);
            this.CopyUndoSyncs();
            for(int i = 0; i < this.SelectSyncIndex.Count; i++) {
                if(ViewModel.TelrevanFile.Syncs.ContainsKey(this.SelectSyncIndex[i])) {
                    List<TelrevanNode> nodes = clipboardData[i].Nodes.Select(node =>
                        new TelrevanNode(node.Sample + this.Selected.StartAddress, node.Level)).ToList();
                    if(nodes.All(point => point.Sample != this.Selected.StartAddress)) {
                        nodes.Add(new TelrevanNode(this.Selected.StartAddress, (int)AlgorithmUtil.GetData(nodes, this.Selected.StartAddress, true)));
                    }
                    if(nodes.All(point => point.Sample != this.Selected.EndAddress)) {
                        nodes.Add(new TelrevanNode(this.Selected.EndAddress, (int)AlgorithmUtil.GetData(nodes, this.Selected.EndAddress, true)));
                    }
                    // Edge points are added first so the curve's level holds at both ends, and
                    // then points outside the clamped range are dropped.
                    foreach(TelrevanNode point in nodes.Where(point => point.Sample < this.Selected.StartAddress || point.Sample > this.Selected.EndAddress).ToList()) {
                        nodes.Remove(point);
                    }
                    AlgorithmUtil.AddNodesRange(ViewModel.TelrevanFile.Syncs[this.SelectSyncIndex[i]].DataTurningPoints,
                        ViewModel.TelrevanFile.Format.SampleCount, this.Selected, nodes, true);

                    // Length + 1 entries are replaced by the same number from the clipboard, so
                    // the list keeps its length.
                    ViewModel.TelrevanFile.Syncs[this.SelectSyncIndex[i]].SignalActionData.RemoveRange(this.Selected.StartAddress, this.Selected.Length + 1);
                    ViewModel.TelrevanFile.Syncs[this.SelectSyncIndex[i]].SignalActionData.InsertRange(this.Selected.StartAddress,
                        clipboardData[i].SignalActionData.GetRange(0, this.Selected.Length + 1));
                }
            }

            this.CopyRedoSyncs();

            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();
            ViewModel.Selected.Change(ViewModel.Selected.StartAddress, Math.Min(fileEndAddress, endAddress) - 1);
            return true;
        }
    }
}
