/*
 * Imports logic-analyzer CSV signals into the file's syncs as an undoable settings change. Execute
 * first picks the target syncs. A row whose replacement name is Q followed by a number overwrites
 * that existing sync, and every other row gets a new channel numbered after the current ones. It
 * then sizes the signal-number setting to fit, saves the affected syncs, applies the setting, and
 * turns each row's points into turning points and per-sample action blocks. Undo and Redo let the
 * base class revert or reapply the settings, then copy back the sync copies taken before and after
 * the import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Gui;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using Quaneno.Core;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Quaneno.Quick_IO
{
    /// <summary>導入LogicAnalyzerCsv操作</summary>
    internal class ImportLogicAnalyzerCsvAction : SettingsAction
    {
        /// <summary>csvデータ</summary>
        protected List<CsvSignal> CsvSignals { get; }

        /// <summary>選択したsyncインデックス備份</summary>
        protected List<int> SelectSyncIndex { get; } = new List<int>();

        /// <summary>syncデータ備份</summary>
        protected Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> RedoSyncs_2nd = new Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>>();

        /// <summary>syncデータ備份</summary>
        protected Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> UndoSyncs_2nd = new Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>>();

        /// <summary>ImportLogicAnalyzerCsvAction構造体</summary>
        /// <param name="viewModel">ViewModel</param>
        /// <param name="csvSignals">csvデータ</param>
        internal ImportLogicAnalyzerCsvAction(ViewModel viewModel, List<CsvSignal> csvSignals)
            : base(viewModel, false)
        {
            this.CsvSignals = csvSignals;
        }

        /// <summary>執行する</summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <param name="handler">IProgressHandler</param>
        /// <returns>実行の有無</returns>
        public override bool Execute(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            if (!base.Execute(cancellationToken, handler))
            {
                return false;
            }

            // This matches a name made only of Q and digits, such as Q3. The number counts from
            // one, so Q3 targets sync index 2.
            var regex = new Regex(@"^Q(\d+)$");
            foreach (CsvSignal csvSignal in this.CsvSignals.Where(signal => !string.IsNullOrEmpty(signal.ReplaceSignal)))
            {
                Match match = regex.Match(csvSignal.ReplaceSignal);
                if (match.Success)
                {
                    if (StringUtils.TryParseInteger(match.Groups[1].Value, out var index))
                    {
                        // At this stage only indices below the current sync count are recorded as
                        // targets.
                        if (index - 1 < ViewModel.TelrevanFile.FileInfo.SyncCount)
                        {
                            SelectSyncIndex.Add(index - 1);
                        }
                    }
                }
            }

            QioSignalNumber qioSignalNumber = ViewModel.SettingsViewModel.QioSignalNumber.UndoValue;
            // Each row without a replacement name adds one channel on top of the existing syncs.
            // Rows that name a Q sync add none.
            int logicAnalyzerChannelNumber = ViewModel.TelrevanFile.FileInfo.SyncCount + CsvSignals.Where(signal => string.IsNullOrEmpty(signal.ReplaceSignal)).Count();
            // The count is rounded up to the next supported size. For example, 6 syncs plus 5 new
            // signals makes 11, which gives Sixteen. Counts above 32 stay at ThirtyTwo.
            if (logicAnalyzerChannelNumber > 24)
            {
                qioSignalNumber = QioSignalNumber.ThirtyTwo;
            }
            else if (logicAnalyzerChannelNumber > 16)
            {
                qioSignalNumber = QioSignalNumber.TwentyFour;
            }
            else if (logicAnalyzerChannelNumber > 8)
            {
                qioSignalNumber = QioSignalNumber.Sixteen;
            }
            else if (logicAnalyzerChannelNumber > 4)
            {
                qioSignalNumber = QioSignalNumber.Eight;
            }
            else
            {
                qioSignalNumber = QioSignalNumber.Four;
            }

            // The indices of the channels about to be created are added as targets too. They run
            // from the old sync count up to the total.
            for (byte index = ViewModel.TelrevanFile.FileInfo.SyncCount; index < logicAnalyzerChannelNumber; index++)
            {
                SelectSyncIndex.Add(index);
            }

            // The undo copy is taken here, before the setting changes, so it holds the syncs as
            // they were before the import.
            SetUndoValue();
            // The counter is reset to the old sync count. The loop below then uses it as the index
            // of the next new channel.
            logicAnalyzerChannelNumber = ViewModel.TelrevanFile.FileInfo.SyncCount;
            // The new signal number is set and verified, and the base Chnage overload applies it
            // before any sync is written.
            ViewModel.SettingsViewModel.QioSignalNumber.Value = qioSignalNumber;
            ViewModel.SettingsViewModel.QioSignalNumber.Verify();
            Chnage(ViewModel.SettingsViewModel.QioSignalNumber.Value, ViewModel.SettingsViewModel.Syncs, null, false);
            foreach (CsvSignal csvSignal in CsvSignals)
            {
                if (!string.IsNullOrEmpty(csvSignal.ReplaceSignal))
                {
                    Match match = regex.Match(csvSignal.ReplaceSignal);
                    if (match.Success)
                    {
                        if (StringUtils.TryParseInteger(match.Groups[1].Value, out var index))
                        {
                            if (index - 1 < ViewModel.TelrevanFile.FileInfo.SyncCount)
                            {
                                ChangeSync(ViewModel.TelrevanFile.Syncs[index - 1], CalculateNode(csvSignal));
                            }
                        }
                    }
                }
                else
                {
                    // New channels are assigned in row order, and the counter advances even when
                    // no sync exists at that index. With 6 syncs, the first new row goes to index
                    // 6 and the second to index 7.
                    if (ViewModel.TelrevanFile.Syncs.ContainsKey(logicAnalyzerChannelNumber))
                    {
                        ChangeSync(ViewModel.TelrevanFile.Syncs[logicAnalyzerChannelNumber], CalculateNode(csvSignal));
                    }

                    logicAnalyzerChannelNumber++;
                }
            }

            ViewModel.Editing.Value = true;
            // Listeners are notified once, after all rows are written. The redo copy is then taken
            // from this final state.
            ViewModel.TelrevanFile.ChangedSyncs();
            SetRedoValue();
            return true;
        }

        private List<TelrevanNode> CalculateNode(CsvSignal signal)
        {
            // The last point decides which path is taken, so the signal must have at least one
            // point.
            int endPoint = signal.Points[signal.Points.Count - 1].X;
            List<TelrevanNode> telrevanNodes;
            if (endPoint >= ViewModel.TelrevanFile.SampleDatas.Length)
            {
                // A signal that reaches past the last sample is passed to
                // TelrevanFile.ExportActionNode, with the sample count as the limit, and that call
                // builds the nodes. Levels are scaled from 0–255 onto 0–100 and rounded away from
                // zero: a Y of 64 gives 25.098, which becomes 25.
                telrevanNodes = TelrevanFile.ExportActionNode(new TelrevanSync(signal.Points.Select(point => new TelrevanNode(point.X, Convert.ToInt32(Math.Round(point.Y * 100.0 / Convert.ToDouble(byte.MaxValue), MidpointRounding.AwayFromZero)))).ToList(), false, 0), ViewModel.TelrevanFile.SampleDatas.Length);
            }
            else
            {
                telrevanNodes = signal.Points.Select(point => new TelrevanNode(point.X, Convert.ToInt32(Math.Round(point.Y * 100.0 / Convert.ToDouble(byte.MaxValue), MidpointRounding.AwayFromZero)))).ToList();
                // A shorter signal is extended with a node at the last sample that keeps the final
                // level. With 1000 samples and a last point at 800, a node is added at 999.
                if (telrevanNodes[telrevanNodes.Count - 1].Sample != ViewModel.TelrevanFile.SampleDatas.Length - 1)
                {
                    telrevanNodes.Add(new TelrevanNode(ViewModel.TelrevanFile.SampleDatas.Length - 1, telrevanNodes[telrevanNodes.Count - 1].Level));
                }
            }

            AlgorithmUtil.ArrangeNodes(telrevanNodes);
            return telrevanNodes;
        }

        /// <summary>
        /// Sets the nodes as the sync's turning points. It then fills the action block of every
        /// sample between each pair of neighbouring nodes.
        /// </summary>
        private void ChangeSync(TelrevanSync sync, List<TelrevanNode> nodes)
        {
            AlgorithmUtil.ArrangeNodes(nodes);
            sync.DataTurningPoints = nodes;
            for (int index = 0; index < nodes.Count - 1; index++)
            {
                ISignalActionBlock action;
                // A flat segment becomes a low block at level 0, a high block at level 100, or a
                // level-control block for any level between. A rising segment becomes an ascend
                // block and a falling one a descend block, each carrying both levels.
                if (nodes[index].Level == nodes[index + 1].Level)
                {
                    if (nodes[index].Level == 0)
                    {
                        action = new NormalSignalActionBlock(LevelType.LEVEL_LOW, nodes[index].Sample, nodes[index + 1].Sample);
                    }
                    else if (nodes[index].Level == 100)
                    {
                        action = new NormalSignalActionBlock(LevelType.LEVEL_HIGH, nodes[index].Sample, nodes[index + 1].Sample);
                    }
                    else
                    {
                        action = new LevelControlSignalActionBlock((byte)nodes[index].Level, nodes[index].Sample, nodes[index + 1].Sample);
                    }
                }
                else if (nodes[index + 1].Level > nodes[index].Level)
                {
                    action = new AscendSignalActionBlock((byte)nodes[index].Level, (byte)nodes[index + 1].Level, nodes[index].Sample, nodes[index + 1].Sample);
                }
                else
                {
                    action = new DescendSignalActionBlock((byte)nodes[index].Level, (byte)nodes[index + 1].Level, nodes[index].Sample, nodes[index + 1].Sample);
                }

                // Both end samples are filled, so a node shared by two segments ends with the
                // later segment's block. For nodes at samples 0, 10 and 20, sample 10 gets the
                // second segment's block.
                for (var sample = (int)nodes[index].Sample; sample <= nodes[index + 1].Sample; sample++)
                {
                    sync.SignalActionData[sample] = action;
                }
            }
        }

        /// <summary>
        /// For each target sync that exists at call time, saves a clone of the sync and a copy of
        /// its action blocks, keyed by sync index. Channels created by the import do not exist yet
        /// when Execute calls this.
        /// </summary>
        protected override void SetUndoValue()
        {
            base.SetUndoValue();
            foreach (int index in SelectSyncIndex)
            {
                if (index < ViewModel.TelrevanFile.FileInfo.SyncCount)
                {
                    UndoSyncs_2nd.Add(index, new Tuple<TelrevanSync, ISignalActionBlock[]>(ViewModel.TelrevanFile.Syncs[index].Clone(), ViewModel.TelrevanFile.Syncs[index].SignalActionData.ToArray()));
                }
            }
        }

        /// <summary>
        /// Takes the same kind of copy after the import. By then the setting has been applied, so
        /// the index bound is the sync count that change left.
        /// </summary>
        protected override void SetRedoValue()
        {
            base.SetRedoValue();
            foreach (int index in SelectSyncIndex)
            {
                if (index < ViewModel.TelrevanFile.FileInfo.SyncCount)
                {
                    RedoSyncs_2nd.Add(index, new Tuple<TelrevanSync, ISignalActionBlock[]>(ViewModel.TelrevanFile.Syncs[index].Clone(), ViewModel.TelrevanFile.Syncs[index].SignalActionData.ToArray()));
                }
            }

            ViewModel.Editing.Value = true;
        }

        public override void Undo()
        {
            // The base step runs first. The copy-back then looks up the file's syncs by the saved
            // keys, so those keys must exist after that step.
            base.Undo();
            Chnage(UndoSyncs_2nd);
        }

        public override void Redo()
        {
            base.Redo();
            Chnage(RedoSyncs_2nd);
        }

        public void Chnage(Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> syncs)
        {
            ViewModel.SelectSyncIndexs.Value = new ObservableCollection<int>() { 0 };
            foreach (KeyValuePair<int, Tuple<TelrevanSync, ISignalActionBlock[]>> sync in syncs)
            {
                // Turning points and gamma are cloned so the saved copy stays unchanged across
                // further Undo and Redo cycles. The action list is refilled in place rather than
                // replaced.
                ViewModel.TelrevanFile.Syncs[sync.Key].DataTurningPoints = sync.Value.Item1.DataTurningPoints.Select(point => point.Clone()).ToList();
                ViewModel.TelrevanFile.Syncs[sync.Key].Rate = sync.Value.Item1.Rate;
                ViewModel.TelrevanFile.Syncs[sync.Key].InvertFlag = sync.Value.Item1.InvertFlag;
                ViewModel.TelrevanFile.Syncs[sync.Key].Gamma = sync.Value.Item1.Gamma.Clone();
                ViewModel.TelrevanFile.Syncs[sync.Key].SignalActionData.Clear();
                ViewModel.TelrevanFile.Syncs[sync.Key].SignalActionData.AddRange(sync.Value.Item2);
                ViewModel.TelrevanFile.Syncs[sync.Key].Color = sync.Value.Item1.Color;
                ViewModel.TelrevanFile.Syncs[sync.Key].Group = sync.Value.Item1.Group;
            }

            ViewModel.TelrevanFile.ChangedSyncs();
        }
    }
}
