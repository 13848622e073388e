/*
 * Imports CSV signals into the file's syncs as one undoable settings change. Execute maps each
 * signal named Q plus a number onto an existing sync and appends the rest as new syncs. It picks
 * the channel width that fits the total and applies it before any data is written. CalculateNode
 * turns a signal's points into turning points on the file's sample scale, and ChangeSync rebuilds
 * the sync's action blocks from them. Per-sync snapshots taken before and after the change sit
 * beside the base settings snapshots, and Undo and Redo replay both.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Quaneno.Quick_IO
{
    class ImportVixenCsvAction : SettingsAction
    {
        protected List<Quaneno.Gui.CsvSignal> CsvSignals { get; }
        protected double Timing { get; }

        /// <summary>
        /// The new modifier hides the base class's SelectSyncIndex, so base-class code keeps using
        /// its own list and does not see the indexes added here.
        /// </summary>
        protected new List<int> SelectSyncIndex { get; } = new();

        /// <summary>
        /// Each entry pairs a clone of a sync with an array copy of its action data. Only syncs
        /// that exist when the snapshot is taken are recorded.
        /// </summary>
        protected Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> RedoSyncs_2nd = new();
        protected Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> UndoSyncs_2nd = new();

        internal ImportVixenCsvAction(ViewModel viewModel, List<Quaneno.Gui.CsvSignal> csvSignals, double timing) : base(viewModel, false)
        {
            CsvSignals = csvSignals;
            Timing = timing;
        }

        public override bool Execute(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            if (!base.Execute(cancellationToken, handler)) return false;

            // A ReplaceSignal of Q followed by digits names the one-based sync to overwrite, so Q3
            // targets index 2; numbers past the current sync count are ignored.
            var regex = new Regex(@"^Q(\d+)$");

            foreach (var ele in CsvSignals.Where(signal => !string.IsNullOrEmpty(signal.ReplaceSignal)))
            {
                var match = regex.Match(ele.ReplaceSignal);
                if (match.Success && (StringUtils.TryParseInteger(match.Groups[1].Value, out int result)))
                {
                    if (result - 1 < ViewModel.TelrevanFile.FileInfo.SyncCount)
                    {
                        SelectSyncIndex.Add(result - 1);
                    }
                }
            }

            var qioSignalNumber = ViewModel.SettingsViewModel.QioSignalNumber.UndoValue;

            var count = ViewModel.TelrevanFile.FileInfo.SyncCount + CsvSignals.Where(signal => string.IsNullOrEmpty(signal.ReplaceSignal)).Count();

            // The count is rounded up to the supported channel widths 4, 8, 16, 24 and 32. With
            // 10 existing channels and 7 new signals, count 17 selects TwentyFour.
            if (count > 24)
            {
                qioSignalNumber = QioSignalNumber.ThirtyTwo;
            }
            else if (count > 16)
            {
                qioSignalNumber = QioSignalNumber.TwentyFour;
            }
            else if (count > 8)
            {
                qioSignalNumber = QioSignalNumber.Sixteen;
            }
            else if (count > 4)
            {
                qioSignalNumber = QioSignalNumber.Eight;
            }
            else
            {
                qioSignalNumber = QioSignalNumber.Four;
            }

            // New syncs take the indexes right after the existing ones, so 10 syncs and 7 new
            // signals select indexes 10 to 16.
            for (byte i = ViewModel.TelrevanFile.FileInfo.SyncCount; i < count; i++)
            {
                SelectSyncIndex.Add(i);
            }

            // The undo snapshot is taken before the width changes, so it covers only the syncs
            // that exist now.
            SetUndoValue();

            // count is reset to the sync count read before the width change, and from here on it
            // is the index of the next new sync.
            count = ViewModel.TelrevanFile.FileInfo.SyncCount;

            ViewModel.SettingsViewModel.QioSignalNumber.Value = qioSignalNumber;

            ViewModel.SettingsViewModel.QioSignalNumber.Verify();
            // The width is set, checked by Verify and applied before the loop below, which looks
            // each new index up with ContainsKey and skips any that are absent.
            Chnage(ViewModel.SettingsViewModel.QioSignalNumber.Value, ViewModel.SettingsViewModel.Syncs);

            foreach (var ele in CsvSignals)
            {
                if (!string.IsNullOrEmpty(ele.ReplaceSignal))
                {
                    var match = regex.Match(ele.ReplaceSignal);
                    if (match.Success && (StringUtils.TryParseInteger(match.Groups[1].Value, out int result)))
                    {
                        if (result - 1 < ViewModel.TelrevanFile.FileInfo.SyncCount)
                        {
                            ChangeSync(ViewModel.TelrevanFile.Syncs[result - 1], CalculateNode(ele, Timing));
                        }
                    }
                }
                else
                {
                    if (ViewModel.TelrevanFile.Syncs.ContainsKey(count))
                    {
                        ChangeSync(ViewModel.TelrevanFile.Syncs[count], CalculateNode(ele, Timing));
                    }

                    // count advances even when the sync is absent, so each later signal still
                    // lines up with its own index.
                    count++;
                }
            }

            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();

            // Redo values are taken after the width change, so any new syncs that now fall below
            // SyncCount are recorded too.
            SetRedoValue();

            return true;
        }

        /// <summary>
        /// X counts steps of timing milliseconds and becomes the sample X * timing *
        /// SamplesPerSecond / 1000. Y on a 0 to 255 scale becomes a 0 to 100 level, so Y 128 gives
        /// 50.
        /// </summary>
        private List<Audio.Telrevan.TelrevanNode> CalculateNode(Quaneno.Gui.CsvSignal signal, double timing)
        {
            // At 50 ms timing and 1000 samples per second, a last X of 100 gives 5001, which
            // exceeds a 5000-sample file.
            var tmpMilliSeconds = signal.Points[signal.Points.Count - 1].X * timing * ViewModel.TelrevanFile.Format.SamplesPerSecond / 1000 + 1;

            List<Audio.Telrevan.TelrevanNode> nodes = null;

            // When the signal overruns the file, the unscaled points go to
            // TelrevanFile.ExportActionNode with the file length, and its result is used instead.
            if (tmpMilliSeconds > ViewModel.TelrevanFile.SampleDatas.Length)
            {
                nodes = TelrevanFile.ExportActionNode(new TelrevanSync(signal.Points.Select(point => new TelrevanNode(point.X, Convert.ToInt32(Math.Round(point.Y * 100 / 255d, MidpointRounding.AwayFromZero)))).ToList(), false, 0), ViewModel.TelrevanFile.SampleDatas.Length);
            }
            else
            {
                nodes = signal.Points.Select(point => new TelrevanNode(Convert.ToInt32(Math.Round(point.X * timing * ViewModel.TelrevanFile.Format.SamplesPerSecond / 1000, MidpointRounding.AwayFromZero)), Convert.ToInt32(Math.Round(point.Y * 100 / 255d, MidpointRounding.AwayFromZero)))).ToList();

                // A closing node at the last sample repeats the final level, so the points reach
                // the end of the file.
                if (nodes[nodes.Count - 1].Sample != ViewModel.TelrevanFile.SampleDatas.Length - 1)
                {
                    nodes.Add(new TelrevanNode(ViewModel.TelrevanFile.SampleDatas.Length - 1, nodes[nodes.Count - 1].Level));
                }
            }

            AlgorithmUtil.ArrangeNodes(nodes);

            return nodes;
        }

        private void ChangeSync(TelrevanSync sync, List<Audio.Telrevan.TelrevanNode> nodes)
        {
            AlgorithmUtil.ArrangeNodes(nodes);

            sync.DataTurningPoints = nodes;

            // Each pair of neighbouring nodes becomes one block. A flat segment at 0 or 100
            // becomes a low or high normal block, any other flat level becomes a level-control
            // block, and a change of level becomes an ascend or descend block.
            for (int i = 0; i < nodes.Count - 1; i++)
            {
                ISignalActionBlock block = null;

                if (nodes[i].Level == nodes[i + 1].Level)
                {
                    if (nodes[i].Level == 0)
                    {
                        block = new NormalSignalActionBlock(LevelType.LEVEL_LOW, nodes[i].Sample, nodes[i + 1].Sample);
                    }
                    else if (nodes[i].Level == 100)
                    {
                        block = new NormalSignalActionBlock(LevelType.LEVEL_HIGH, nodes[i].Sample, nodes[i + 1].Sample);
                    }
                    else
                    {
                        block = new LevelControlSignalActionBlock((byte)nodes[i].Level, nodes[i].Sample, nodes[i + 1].Sample);
                    }
                }
                else if (nodes[i + 1].Level > nodes[i].Level)
                {
                    block = new AscendSignalActionBlock((byte)nodes[i].Level, (byte)nodes[i + 1].Level, nodes[i].Sample, nodes[i + 1].Sample);
                }
                else
                {
                    block = new DescendSignalActionBlock((byte)nodes[i].Level, (byte)nodes[i + 1].Level, nodes[i].Sample, nodes[i + 1].Sample);
                }

                // Blocks cover both end samples, so a sample shared by two segments ends up with
                // the later block. Nodes at 0 and 10 fill samples 0 to 10, and a segment starting
                // at 10 overwrites sample 10.
                for (int j = (int)nodes[i].Sample; j <= nodes[i + 1].Sample; j++)
                {
                    sync.SignalActionData[j] = block;
                }
            }
        }

        /// <summary>
        /// Adds a per-sync snapshot to the base settings snapshot for every selected index that
        /// already exists.
        /// </summary>
        protected override void SetUndoValue()
        {
            base.SetUndoValue();

            foreach (var index in SelectSyncIndex)
            {
                if (index < ViewModel.TelrevanFile.FileInfo.SyncCount)
                {
                    UndoSyncs_2nd.Add(index, new Tuple<TelrevanSync, ISignalActionBlock[]>(ViewModel.TelrevanFile.Syncs[index].Clone(), ViewModel.TelrevanFile.Syncs[index].SignalActionData.ToArray()));
                }
            }
        }

        protected override void SetRedoValue()
        {
            base.SetRedoValue();

            foreach (var index in SelectSyncIndex)
            {
                if (index < ViewModel.TelrevanFile.FileInfo.SyncCount)
                {
                    RedoSyncs_2nd.Add(index, new Tuple<TelrevanSync, ISignalActionBlock[]>(ViewModel.TelrevanFile.Syncs[index].Clone(), ViewModel.TelrevanFile.Syncs[index].SignalActionData.ToArray()));
                }
            }

            ViewModel.Editing.Value = true;
        }

        /// <summary>
        /// The base settings restore runs first, and the recorded syncs are then written over it.
        /// </summary>
        public override void Undo()
        {
            base.Undo();

            Chnage(UndoSyncs_2nd);
        }

        public override void Redo()
        {
            base.Redo();

            Chnage(RedoSyncs_2nd);
        }

        /// <summary>
        /// Resets the selection to sync 0, then writes each snapshot back. Points and gamma are
        /// cloned so the stored snapshot stays reusable, action data is cleared and refilled in the
        /// same list, and rate, invert flag, color and group are copied.
        /// </summary>
        public void Chnage(Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> syncs)
        {
            ViewModel.SelectSyncIndexs.Value = new ObservableCollection<int>() { 0 };

            foreach (var ele in syncs)
            {
                ViewModel.TelrevanFile.Syncs[ele.Key].DataTurningPoints = ele.Value.Item1.DataTurningPoints.Select(point => point.Clone()).ToList();

                ViewModel.TelrevanFile.Syncs[ele.Key].Rate = ele.Value.Item1.Rate;
                ViewModel.TelrevanFile.Syncs[ele.Key].InvertFlag = ele.Value.Item1.InvertFlag;
                ViewModel.TelrevanFile.Syncs[ele.Key].Gamma = ele.Value.Item1.Gamma.Clone();

                ViewModel.TelrevanFile.Syncs[ele.Key].SignalActionData.Clear();
                ViewModel.TelrevanFile.Syncs[ele.Key].SignalActionData.AddRange(ele.Value.Item2);

                ViewModel.TelrevanFile.Syncs[ele.Key].Color = ele.Value.Item1.Color;
                ViewModel.TelrevanFile.Syncs[ele.Key].Group = ele.Value.Item1.Group;
            }

            ViewModel.TelrevanFile.ChangedSyncs();
        }
    }
}
