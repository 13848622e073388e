/*
 * Applies a level with time and delay to the selected syncs over the selection through
 * AlgorithmUtil.CalculateLevel. It then tags every sample of the selection on each existing
 * selected sync with a QActionLevelSignalActionBlock that records those settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO
{
    internal class QActionLevelAction : AbstractAction
    {
        internal QActionLevelAction(ViewModel viewModel) : base(viewModel, true)
        { }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = default)
        {
            AlgorithmUtil.CalculateLevel(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, ViewModel.LevelViewModel.Level.Value, ViewModel.LevelViewModel.Time.Value, ViewModel.LevelViewModel.Delay.Value);
            // Builds one block per existing selected sync, each a separate instance holding the
            // same values. ToDictionary throws if SelectSyncIndexs holds a duplicate index.
            Dictionary<int, ISignalActionBlock> blocks = ViewModel.SelectSyncIndexs.Value.Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => (ISignalActionBlock)new QActionLevelSignalActionBlock((byte)ViewModel.LevelViewModel.Level.Value, ViewModel.LevelViewModel.Delay.Value, ViewModel.LevelViewModel.Time.Value, ViewModel.Selected.StartAddress, ViewModel.Selected.EndAddress));
            // The loop includes EndAddress. The blocks.ContainsKey check repeats the filter used
            // to build blocks.
            for (int i = ViewModel.Selected.StartAddress; i < ViewModel.Selected.EndAddress + 1; i++)
            {
                foreach (var selectedSyncIndex in ViewModel.SelectSyncIndexs.Value.Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex) && blocks.ContainsKey(syncIndex)))
                {
                    ViewModel.TelrevanFile.Syncs[selectedSyncIndex].SignalActionData[i] = blocks[selectedSyncIndex];
                }
            }
            ViewModel.Editing.Value = true;
            return true;
        }
    }
}
