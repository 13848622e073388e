/*
 * Runs AlgorithmUtil.CalculatePowerMeter over the selected syncs and the selection, using the
 * meter's level list, release time and mechanical delay, then marks the document edited.
 */
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO
{
    internal class PowerMeterAction : AbstractAction
    {
        internal PowerMeterAction(ViewModel viewModel) : base(viewModel, true)
        { }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = default)
        {
            // Levels are unwrapped to their plain values, kept in list order.
            AlgorithmUtil.CalculatePowerMeter(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.PowerMeterViewModel.Levels.Value.Select(item => item.Value).ToList(), ViewModel.Selected, ViewModel.PowerMeterViewModel.ReleaseTime.Value, ViewModel.PowerMeterViewModel.MechanicalDelay.Value);
            ViewModel.Editing.Value = true;
            return true;
        }
    }
}
