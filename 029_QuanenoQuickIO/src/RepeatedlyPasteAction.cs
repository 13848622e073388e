/*
 * Fills the selection on each selected sync by repeating a clipboard pattern. The i-th clipboard
 * entry goes to the i-th lowest selected index: its turning points are shifted and tiled over the
 * range, cut to it and merged in, and its signal action blocks are repeated sample by sample.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.Quick_IO
{
    internal class RepeatedlyPasteAction : AbstractAction
    {
        internal RepeatedlyPasteAction(ViewModel viewModel) : base(viewModel, true)
        {
        }

        protected internal override bool Run(System.Threading.CancellationToken cancellationToken = default, Quaneno.Core.IProgressHandler handler = null)
        {
            var copyDatas = (List<ClipboardData>)Clipboard.GetDataObject()?.GetData("Quick-IO");

            if (copyDatas is null)
            {
                return false;
            }

            // The position i also counts indices missing from the file, so the clipboard needs at
            // least as many entries as there are selected syncs.
            SelectSyncIndex.Sort();

            for (var i = 0; i < SelectSyncIndex.Count; i++)
            {
                if (ViewModel.TelrevanFile.Syncs.ContainsKey(SelectSyncIndex[i]))
                {
                    var endAddress = ViewModel.Selected.EndAddress + 1;

                    // The pattern period runs from first to last node inclusive. Nodes at 0, 40
                    // and 99 give 100; with start 1000 and end 1250, copies begin at 1000, 1100
                    // and 1200.
                    var maxNodeLength = copyDatas[i].Nodes[copyDatas[i].Nodes.Count - 1].Sample - copyDatas[i].Nodes[0].Sample + 1;

                    var points = copyDatas[i].Nodes.Select(node => new TelrevanNode(node.Sample + Selected.StartAddress, node.Level)).ToList();

                    var count = 1;

                    while (points[points.Count - 1].Sample < ViewModel.Selected.EndAddress)
                    {
                        points.AddRange(
                            copyDatas[i].Nodes.Select(node => new TelrevanNode(node.Sample + Selected.StartAddress + count * maxNodeLength, node.Level))
                            );
                        count++;
                    }

                    // Boundary nodes take the level AlgorithmUtil.GetData gives for that sample
                    // from the tiled points, before out-of-range points are dropped.
                    if (points.All(point => point.Sample != Selected.StartAddress))
                    {
                        points.Add(new TelrevanNode(Selected.StartAddress, (int)AlgorithmUtil.GetData(points, Selected.StartAddress, true)));
                    }

                    if (points.All(point => point.Sample != Selected.EndAddress))
                    {
                        points.Add(new TelrevanNode(Selected.EndAddress, (int)AlgorithmUtil.GetData(points, Selected.EndAddress, true)));
                    }

                    foreach (var point in points.Where(point => point.Sample < Selected.StartAddress || point.Sample > Selected.EndAddress).ToList())
                    {
                        points.Remove(point);
                    }

                    AlgorithmUtil.AddNodesRange(ViewModel.TelrevanFile.Syncs[SelectSyncIndex[i]].DataTurningPoints, ViewModel.TelrevanFile.Format.SampleCount, Selected, points, true);

                    for (var j = ViewModel.Selected.StartAddress; j < endAddress; j++)
                    {
                        // Blocks cycle with the sample offset: with 3 blocks, offsets 0, 1, 2 and
                        // 3 take blocks 0, 1, 2 and 0.
                        ViewModel.TelrevanFile.Syncs[SelectSyncIndex[i]].SignalActionData[j] = copyDatas[i].SignalActionData[(j - ViewModel.Selected.StartAddress) % copyDatas[i].SignalActionData.Count];
                    }
                }
            }

            ViewModel.Editing.Value = true;

            return true;
        }
    }
}
