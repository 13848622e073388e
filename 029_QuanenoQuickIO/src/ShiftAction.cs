/*
 * Shifts the selected syncs over the selected sample range through
 * AlgorithmUtil.CalculateShifterLeft. The length comes from the shift view model, given either in
 * samples or in milliseconds.
 */
using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO
{
    /// <summary>Shift操作</summary>
    internal class ShiftAction : AbstractAction
    {
        /// <summary>ShiftAction構造体</summary>
        /// <param name="viewModel">ViewModel</param>
        internal ShiftAction(ViewModel viewModel)
            : base(viewModel, true)
        {
        }

        /// <summary>執行する</summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <param name="handler">IProgressHandler</param>
        /// <returns>実行の有無</returns>
        protected internal override bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            // In sample view the length is used as is. Otherwise it is treated as milliseconds and
            // converted at the file's rate, rounding away from zero: 15 ms at 44100 samples per
            // second gives 661.5, which becomes 662.
            AlgorithmUtil.CalculateShifterLeft(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, ViewModel.ShiftViewModel.ViewType.Value == ViewType.Sample ? ViewModel.ShiftViewModel.Length.Value : Convert.ToInt32(Math.Round(ViewModel.TelrevanFile.Format.SamplesPerSecond * ViewModel.ShiftViewModel.Length.Value / 1000.0, MidpointRounding.AwayFromZero)));
            // The edited flag is set only after the shift completes, and Run returns true every
            // time it finishes.
            ViewModel.Editing.Value = true;
            return true;
        }
    }
}
