/*
 * Replaces one sync of the open file with an imported TelrevanSync as an undoable action. Execute
 * first records the target's turning points, gamma, rate and invert flag. It then copies the
 * import in one of three ways: a straight copy when both syncs end on the same turning-point
 * sample, a rescale when Justify is set, or otherwise a copy over the shared length that keeps the
 * target's own tail. Afterwards it records the same values as redo state, and Undo and Redo both
 * go through UnRedoAction with the matching dictionaries.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quaneno.Quick_IO
{
    class ImportQIOAction : AbstractAction
    {
        protected int Index { get; }
        protected TelrevanSync Sync { get; }
        protected bool Justify { get; }

        /// <summary>
        /// Gamma is stored as a clone taken before and after the import, while rate and invert flag
        /// are plain values; every dictionary is keyed by sync index.
        /// </summary>
        protected Dictionary<int, Gamma> UndoGamma { get; } = new();
        protected Dictionary<int, Gamma> RedoGamma { get; } = new();
        protected Dictionary<int, int> UndoRate { get; } = new();
        protected Dictionary<int, int> RedoRate { get; } = new();

        protected Dictionary<int, bool> UndoInvertFlag { get; } = new();
        protected Dictionary<int, bool> RedoInvertFlag { get; } = new();

        /// <summary>
        /// key is the index of the sync to overwrite, sync holds the imported data, and justify
        /// selects rescaling when the two syncs differ in length.
        /// </summary>
        internal ImportQIOAction(ViewModel viewModel, int key, TelrevanSync sync, bool justify) : base(viewModel, false)
        {
            Index = key;
            Sync = sync;
            Justify = justify;
        }

        /// <summary>
        /// Returns true without doing any work; the import itself happens in Execute.
        /// </summary>
        protected override internal bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            return true;
        }

        public override bool Execute(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            // The selection is narrowed to the target sync and the whole sample range before the
            // undo snapshot is taken, and the copy loops below read Selected's start and end
            // addresses.
            SelectSyncIndex.Clear();
            SelectSyncIndex.Add(Index);
            Selected.Change(0, ViewModel.TelrevanFile.SampleDatas.Length - 1);

            CopyUndoSyncs();
            UndoGamma.Add(Index, ViewModel.TelrevanFile.Syncs[Index].Gamma.Clone());
            UndoRate.Add(Index, ViewModel.TelrevanFile.Syncs[Index].Rate);
            UndoInvertFlag.Add(Index, ViewModel.TelrevanFile.Syncs[Index].InvertFlag);

            // Comparing the last turning-point samples decides whether both syncs span the same
            // length; only a mismatch needs rescaling or a partial copy.
            if (ViewModel.TelrevanFile.Syncs[Index].DataTurningPoints[ViewModel.TelrevanFile.Syncs[Index].DataTurningPoints.Count - 1].Sample != Sync.DataTurningPoints[Sync.DataTurningPoints.Count - 1].Sample)
            {
                // Justify stretches the import by the ratio of the two last indexes. A 201-sample
                // target and a 101-sample source give magnification 2, so source sample 30 maps to
                // 60.
                if (Justify)
                {
                    // AddNodes
                    var magnification = (double)(ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count - 1) / (Sync.SignalActionData.Count - 1);

                    var nodes = new List<TelrevanNode>();

                    // adjust is true when the previous point was placed at its own scaled position
                    // or is the first point, and false when it was placed as the one-sample
                    // partner of a step.
                    var adjust = false;

                    for (int i = 0; i < Sync.DataTurningPoints.Count; i++)
                    {
                        if (nodes.Count == 0)
                        {
                            nodes.Add(Sync.DataTurningPoints[i].Clone());

                            adjust = true;
                        }
                        else
                        {
                            // Points one sample apart form a step edge, and scaling both would
                            // widen it, so the second point goes exactly one sample after the last
                            // node. With magnification 2, points at 10 and 11 land at 20 and 21
                            // rather than 20 and 22.
                            if (Math.Abs(Sync.DataTurningPoints[i].Sample - Sync.DataTurningPoints[i - 1].Sample) == 1)
                            {
                                // A previous point that was itself a step partner has not yet been
                                // put at its scaled position, so it is added there first.
                                if (!adjust)
                                {
                                    var sample = Convert.ToInt32(Math.Round(Sync.DataTurningPoints[i - 1].Sample * magnification, MidpointRounding.AwayFromZero));
                                    // Nodes stay strictly increasing and inside the target; a
                                    // scaled sample at or before the last node, or past the end,
                                    // is dropped.
                                    if (sample > nodes[nodes.Count - 1].Sample && sample < ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count)
                                    {
                                        nodes.Add(new TelrevanNode(sample, Sync.DataTurningPoints[i - 1].Level));
                                    }
                                }

                                if (nodes[nodes.Count - 1].Sample + 1 < ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count)
                                {
                                    nodes.Add(new TelrevanNode(nodes[nodes.Count - 1].Sample + 1, Sync.DataTurningPoints[i].Level));
                                }

                                adjust = false;
                            }
                            else
                            {
                                var sample = Convert.ToInt32(Math.Round(Sync.DataTurningPoints[i].Sample * magnification, MidpointRounding.AwayFromZero));
                                if (sample > nodes[nodes.Count - 1].Sample && sample < ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count)
                                {
                                    nodes.Add(new TelrevanNode(sample, Sync.DataTurningPoints[i].Level));
                                }

                                adjust = true;
                            }
                        }
                    }

                    // The rescaled list must end on the target's last sample, so a closing node
                    // with the source's final level is added when rounding left it short.
                    if (nodes[nodes.Count - 1].Sample != ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count - 1)
                    {
                        nodes.Add(new TelrevanNode(ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count - 1, Sync.DataTurningPoints[Sync.DataTurningPoints.Count - 1].Level));
                    }

                    AlgorithmUtil.ArrangeNodes(nodes);
                    ViewModel.TelrevanFile.Syncs[Index].DataTurningPoints = nodes;

                    // SignalActionData
                    for (int i = 0; i < ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count; i++)
                    {
                        // Action data is resampled by nearest index: target sample i reads source
                        // sample i / magnification, rounded away from zero. With magnification 2,
                        // target sample 3 reads source sample 2.
                        ViewModel.TelrevanFile.Syncs[Index].SignalActionData[i] = Sync.SignalActionData[Convert.ToInt32(Math.Round(i / magnification, MidpointRounding.AwayFromZero))];
                    }
                }
                else
                {
                    // SignalActionData
                    var minLength = Math.Min(ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count, Sync.SignalActionData.Count);

                    // Without Justify, only the overlap of the two lengths is copied, and a longer
                    // target keeps its own action data from minLength on.
                    for (int i = Selected.StartAddress; i < minLength; i++)
                    {
                        ViewModel.TelrevanFile.Syncs[Index].SignalActionData[i] = Sync.SignalActionData[i];
                    }

                    // AddNodes
                    List<TelrevanNode> nodes;

                    // When the target is not longer than the source, the imported points are cut
                    // at the target length. They are closed with a node at its last sample, using
                    // the level AlgorithmUtil.GetData reads from the imported points.
                    if (ViewModel.TelrevanFile.Syncs[Index].SignalActionData.Count == minLength)
                    {
                        nodes = Sync.DataTurningPoints.Where(point => point.Sample < minLength).Select(point => point.Clone()).ToList();

                        if (nodes.All(point => point.Sample != minLength - 1) && nodes.All(point => point.Sample != minLength - 1))
                        {
                            nodes.Add(new TelrevanNode(minLength - 1, (int)AlgorithmUtil.GetData(Sync.DataTurningPoints, minLength - 1)));
                        }
                    }
                    else
                    {
                        // When the target is longer, its own points from minLength on are kept. A
                        // joining node at minLength takes the imported level there, and all
                        // imported points are put in front.
                        nodes = ViewModel.TelrevanFile.Syncs[Index].DataTurningPoints.Where(point => point.Sample >= minLength).Select(point => point.Clone()).ToList();

                        if (nodes.All(point => point.Sample != minLength) && nodes.All(point => point.Sample != minLength))
                        {
                            nodes.Insert(0, new TelrevanNode(minLength, (int)AlgorithmUtil.GetData(Sync.DataTurningPoints, minLength)));
                        }

                        nodes.InsertRange(0, Sync.DataTurningPoints.Select(point => point.Clone()));
                    }

                    AlgorithmUtil.ArrangeNodes(nodes);
                    ViewModel.TelrevanFile.Syncs[Index].DataTurningPoints = nodes;
                }
            }
            else
            {
                // SignalActionData
                for (int i = Selected.StartAddress; i <= Selected.EndAddress; i++)
                {
                    ViewModel.TelrevanFile.Syncs[Index].SignalActionData[i] = Sync.SignalActionData[i];
                }

                // DataTurningPoints
                ViewModel.TelrevanFile.Syncs[Index].DataTurningPoints = Sync.DataTurningPoints.Select(point => point.Clone()).ToList();
            }


            ViewModel.TelrevanFile.Syncs[Index].Gamma = Sync.Gamma;
            ViewModel.TelrevanFile.Syncs[Index].Rate = Sync.Rate;

            ViewModel.TelrevanFile.Syncs[Index].InvertFlag = Sync.InvertFlag;

            // Redo state is captured only after every change, so Redo restores the finished result
            // without running the import again.
            CopyRedoSyncs();
            RedoGamma.Add(Index, ViewModel.TelrevanFile.Syncs[Index].Gamma.Clone());
            RedoRate.Add(Index, ViewModel.TelrevanFile.Syncs[Index].Rate);
            RedoInvertFlag.Add(Index, ViewModel.TelrevanFile.Syncs[Index].InvertFlag);

            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();

            return true;
        }

        public override void Undo()
        {
            UnRedoAction(UndoSyncs, UndoSignalActionBlocks, UndoGamma, UndoRate, UndoInvertFlag);
        }

        public override void Redo()
        {
            UnRedoAction(RedoSyncs, RedoSignalActionBlocks, RedoGamma, RedoRate, RedoInvertFlag);
        }

        /// <summary>
        /// Restores each sync whose key appears in the point, action-data, gamma and rate
        /// snapshots. Points and action data are copied into new lists with ToList, so later edits
        /// to the live sync leave the stored snapshot intact and Undo or Redo can repeat.
        /// </summary>
        private void UnRedoAction(IDictionary<int, List<TelrevanNode>> syncs, IDictionary<int, ISignalActionBlock[]> signalActionBlocks, IDictionary<int, Gamma> gamma, IDictionary<int, int> rate, IDictionary<int, bool> invertFlag)
        {
            foreach (var ele in ViewModel.TelrevanFile.Syncs.Where(sync => syncs.ContainsKey(sync.Key) && signalActionBlocks.ContainsKey(sync.Key) && gamma.ContainsKey(sync.Key) && rate.ContainsKey(sync.Key)))
            {
                ele.Value.DataTurningPoints = syncs[ele.Key].ToList();
                ele.Value.SignalActionData = signalActionBlocks[ele.Key].ToList();
                ele.Value.Gamma = gamma[ele.Key];
                ele.Value.Rate = rate[ele.Key];
                ele.Value.InvertFlag = invertFlag[ele.Key];
            }

            ViewModel.TelrevanFile.ChangedSyncs();
        }
    }
}
