/*
 * Builds level curves for a block of consecutive syncs from the animator points. The first
 * SegmentCount syncs from StartPin get segment levels and the next CommonCount syncs get common
 * levels, with one common active per time step. Run walks the sorted points, steps through each
 * point's span frameLen samples at a time, and collects flat level runs per sync in a dictionary.
 * It then writes one AnimatorSignalActionBlock over the selection, merges each sync's runs with
 * the existing turning points around them, and stores the result. SelectSyncIndex is filled before
 * CopyUndoSyncs, and CopyRedoSyncs runs after all writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using Quaneno.QFile;

namespace Quaneno.Quick_IO
{
    internal class AnimatorAction : AbstractAction
    {
        internal AnimatorAction(ViewModel viewModel) : base(viewModel, false)
        { }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = default)
        {
            SelectSyncIndex.Clear();
            // StartPin is one-based, so subtracting 1 gives the zero-based sync index. endPin is
            // exclusive: StartPin 3, SegmentCount 7 and CommonCount 4 cover syncs 2 through 12.
            int startPin = ViewModel.AnimatorViewModel.StartPin.Value - 1;
            int endPin = startPin + ViewModel.AnimatorViewModel.SegmentCount.Value + ViewModel.AnimatorViewModel.CommonCount.Value;

            // Only indices present in Syncs are kept, so a gap in the pin range is skipped rather
            // than used.
            for (int syncIndex = startPin; syncIndex < endPin; syncIndex++)
            {
                if (ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex))
                {
                    SelectSyncIndex.Add(syncIndex);
                }
            }

            // Called after SelectSyncIndex is filled and before any sync changes. CopyRedoSyncs at
            // the end closes the edit.
            CopyUndoSyncs();

            // Each point is cloned into a new collection for UndoValue, so the undo state does not
            // share the live collection.
            ObservableCollection<AnimatorPoint> points = new System.Collections.ObjectModel.ObservableCollection<AnimatorPoint>();
            foreach (AnimatorPoint point in ViewModel.AnimatorViewModel.Points.Value)
            {
                points.Add(point.Clone());
            }
            ViewModel.AnimatorViewModel.Points.UndoValue = points;

            // Samples per step, which is one frame period split among the commons. For example,
            // 48000 samples/s, FrameFreq 25 and CommonCount 4 give 480, so one cycle over all four
            // commons spans 1920 samples.
            double frameLen = ViewModel.TelrevanFile.Format.SamplesPerSecond / (double)ViewModel.AnimatorViewModel.FrameFreq.Value / ViewModel.AnimatorViewModel.CommonCount.Value;

            // Works on a sorted copy. Each point's span runs up to the next point in this order,
            // and the last point's span runs to the selection end inclusive.
            List<AnimatorPoint> list = ViewModel.AnimatorViewModel.Points.Value.ToList();
            list.Sort();

            // Generated level nodes keyed by sync index. They are merged into the file only after
            // every point has been processed.
            Dictionary<int, List<TelrevanNode>> nodes = new Dictionary<int, List<TelrevanNode>>();

            for (int pointIndex = 0; pointIndex < list.Count; pointIndex++)
            {
                // commonCount is the common slot active in the current step. It restarts at 0 for
                // every point and cycles through 0..CommonCount-1, e.g. 0,1,2,0,1 for CommonCount
                // 3.
                int commonCount = 0;
                double sample = list[pointIndex].Sample;
                while (sample < (pointIndex == list.Count - 1 ? ViewModel.Selected.EndAddress + 1 : list[pointIndex + 1].Sample))
                {
                    for (int commonIndex = 0; commonIndex < ViewModel.AnimatorViewModel.CommonCount.Value; commonIndex++)
                    {
                        // Common syncs sit directly after the segment syncs.
                        int syncIndex = startPin + ViewModel.AnimatorViewModel.SegmentCount.Value + commonIndex;

                        // sample accumulates as a double and is rounded per step, so rounding
                        // error does not build up. With frameLen 333.33 and sample 333.33,
                        // startSample is 333 and endSample is 666; the next step starts at 667, so
                        // steps neither overlap nor leave gaps.
                        int startSample = Convert.ToInt32(Math.Round(sample, MidpointRounding.AwayFromZero));
                        int endSampleRaw = Convert.ToInt32(Math.Round(sample + frameLen, MidpointRounding.AwayFromZero)) - 1;
                        // Clamps the step's end to the span end, which is the sample before the
                        // next point, or EndAddress for the last point.
                        int endSample = endSampleRaw > (pointIndex == list.Count - 1 ? ViewModel.Selected.EndAddress : list[pointIndex + 1].Sample - 1) ? (pointIndex == list.Count - 1 ? ViewModel.Selected.EndAddress : list[pointIndex + 1].Sample - 1) : endSampleRaw;

                        if (ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex))
                        {
                            if (!nodes.ContainsKey(syncIndex))
                            {
                                nodes.Add(syncIndex, new List<TelrevanNode>());
                            }

                            // When Common is Normal, the active common gets 100 and the others get
                            // 0. Any other Common value inverts this.
                            int level = ViewModel.AnimatorViewModel.Common.Value == InitialType.Normal ? commonIndex == commonCount ? 100 : 0 : commonIndex == commonCount ? 0 : 100;
                            // Writing the same level at start and end gives a flat run for the
                            // step. A one-sample step gets only the start node.
                            AlgorithmUtil.SetNodes(nodes[syncIndex], startSample, (byte)level);
                            if (endSample > Convert.ToInt32(startSample))
                            {
                                AlgorithmUtil.SetNodes(nodes[syncIndex], endSample, (byte)level);
                            }
                        }

                        // The segment loop sits inside the common loop but writes only when
                        // commonIndex equals commonCount, so segments get nodes once per step, for
                        // the active common.
                        for (int segmentIndex = 0; segmentIndex < ViewModel.AnimatorViewModel.SegmentCount.Value; segmentIndex++)
                        {
                            // This equals startPin + segmentIndex. It overwrites syncIndex, which
                            // the common branch recomputes on its next iteration.
                            syncIndex = ViewModel.AnimatorViewModel.StartPin.Value - 1 + segmentIndex;

                            if (ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex))
                            {
                                if (!nodes.ContainsKey(syncIndex))
                                {
                                    nodes.Add(syncIndex, new List<TelrevanNode>());
                                }

                                if (commonIndex == commonCount)
                                {
                                    // A segment is lit when the current point has a coordinate
                                    // pairing it with the active common. When Segment is Normal,
                                    // lit is 100 and unlit is 0; otherwise the two are swapped.
                                    if (list[pointIndex].Coordinates.Value.Any(coordinate => coordinate.Common == commonIndex && coordinate.Segment == segmentIndex))
                                    {
                                        int level = ViewModel.AnimatorViewModel.Segment.Value == InitialType.Normal ? 100 : 0;
                                        AlgorithmUtil.SetNodes(nodes[syncIndex], startSample, (byte)level);
                                        if (endSample > Convert.ToInt32(startSample))
                                        {
                                            AlgorithmUtil.SetNodes(nodes[syncIndex], endSample, (byte)level);
                                        }
                                    }
                                    else
                                    {
                                        int level = ViewModel.AnimatorViewModel.Segment.Value == InitialType.Normal ? 0 : 100;
                                        AlgorithmUtil.SetNodes(nodes[syncIndex], startSample, (byte)level);
                                        if (endSample > Convert.ToInt32(startSample))
                                        {
                                            AlgorithmUtil.SetNodes(nodes[syncIndex], endSample, (byte)level);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    commonCount++;
                    if (commonCount == ViewModel.AnimatorViewModel.CommonCount.Value)
                    {
                        commonCount = 0;
                    }
                    sample += frameLen; 
                }
            }

            // One block records all animator settings. Its points come from Points.Value in that
            // collection's own order, not from the sorted copy.
            AnimatorSignalActionBlock block = new AnimatorSignalActionBlock
            (
                startSample: ViewModel.Selected.StartAddress,
                endSample: ViewModel.Selected.EndAddress,
                common: ViewModel.AnimatorViewModel.Common.Value,
                segment: ViewModel.AnimatorViewModel.Segment.Value,
                commonCount: ViewModel.AnimatorViewModel.CommonCount.Value,
                segmentCount: ViewModel.AnimatorViewModel.SegmentCount.Value,
                startPin: ViewModel.AnimatorViewModel.StartPin.Value,
                frequency: ViewModel.AnimatorViewModel.FrameFreq.Value,
                points: ViewModel.AnimatorViewModel.Points.Value
                    .Select(point => new TelrevanAnimatorPoint(point.Sample)
                    {
                        Coordinates = point.Coordinates.Value
                            .Select(coordinates => new TelrevanNode(coordinates.Common, coordinates.Segment))
                            .ToList()
                    })
                    .ToList()
            );

            // The loop includes EndAddress. Every selected sync that exists gets the same block
            // instance at every sample.
            for (int i = ViewModel.Selected.StartAddress; i < ViewModel.Selected.EndAddress + 1; i++)
            {
                foreach (var selectedSyncIndex in SelectSyncIndex.Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex)))
                {
                    ViewModel.TelrevanFile.Syncs[selectedSyncIndex].SignalActionData[i] = block;
                }
            }

            foreach (KeyValuePair<int, List<TelrevanNode>> node in nodes)
            {
                // Sorting makes node.Value[0] and the last element the first and last generated
                // samples.
                node.Value.Sort();

                // Existing turning points inside the selection are cloned, so the edits below do
                // not touch DataTurningPoints before AddNodesRange.
                List<TelrevanNode> basePoints = ViewModel.TelrevanFile.Syncs[node.Key].DataTurningPoints.Where(point => point.Sample >= Selected.StartAddress && point.Sample <= Selected.EndAddress).Select(point => point.Clone()).ToList();

                // Ensures both selection edges have a node, using the level GetData reads from the
                // existing turning points at that sample.
                if (basePoints.All(point => point.Sample != Selected.StartAddress))
                {
                    basePoints.Insert(0, new TelrevanNode(Selected.StartAddress, AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[node.Key].DataTurningPoints, Selected.StartAddress)));
                }
                if (basePoints.All(point => point.Sample != Selected.EndAddress))
                {
                    basePoints.Add(new TelrevanNode(Selected.EndAddress, AlgorithmUtil.GetData(ViewModel.TelrevanFile.Syncs[node.Key].DataTurningPoints, Selected.EndAddress)));
                }

                // Keeps only the base points outside the generated run. Old points between its
                // first and last sample are dropped.
                List<TelrevanNode> otherBasePoints = basePoints.Where(point => point.Sample < node.Value[0].Sample || point.Sample > node.Value[node.Value.Count - 1].Sample).ToList();

                // Adds anchors one sample before and after the generated run when they are
                // strictly inside the selection and not already present. Each anchor carries the
                // existing level at its sample. For example, a run over 1000..4999 in selection
                // 0..9999 adds nodes at 999 and 5000.
                if (node.Value[0].Sample - 1 > Selected.StartAddress && otherBasePoints.All(point => point.Sample != node.Value[0].Sample - 1))
                {
                    otherBasePoints.Insert(0, new TelrevanNode(node.Value[0].Sample - 1, AlgorithmUtil.GetData(basePoints, node.Value[0].Sample - 1)));
                }
                if (node.Value[node.Value.Count - 1].Sample + 1 < Selected.EndAddress && otherBasePoints.All(point => point.Sample != node.Value[node.Value.Count - 1].Sample + 1))
                {
                    otherBasePoints.Add(new TelrevanNode(node.Value[node.Value.Count - 1].Sample + 1, AlgorithmUtil.GetData(basePoints, node.Value[node.Value.Count - 1].Sample + 1)));
                }

                // Generated nodes are appended after the kept ones. ArrangeNodes is applied to the
                // combined list before AddNodesRange writes it into the selection.
                otherBasePoints.AddRange(node.Value);
                AlgorithmUtil.ArrangeNodes(otherBasePoints);
                AlgorithmUtil.AddNodesRange(ViewModel.TelrevanFile.Syncs[node.Key].DataTurningPoints, ViewModel.TelrevanFile.Format.SampleCount, Selected, otherBasePoints);
            }

            CopyRedoSyncs();

            // Marks the document edited and signals that the syncs changed.
            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();

            return true;
        }

    }
}
