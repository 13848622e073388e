/*
 * Applies the level from the offset view model to the selected syncs over the selected sample
 * range, through AlgorithmUtil.CalculateOffsetLevel.
 */
using System.Threading;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO
{
    /// <summary>Offset操作</summary>
    internal class OffsetAction : AbstractAction
    {
        /// <summary>OffsetAction構造体</summary>
        /// <param name="viewModel">ViewModel</param>
        internal OffsetAction(ViewModel viewModel)
            : base(viewModel, true)
        {
        }

        /// <summary>執行する</summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <param name="handler">IProgressHandler</param>
        /// <returns>実行の有無</returns>
        protected internal override bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            // The level is read from OffsetViewModel each time Run executes, not when the action
            // is built.
            AlgorithmUtil.CalculateOffsetLevel(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected, ViewModel.OffsetViewModel.Level.Value);
            // The file is marked as edited only after the calculation returns, and Run then
            // reports success.
            ViewModel.Editing.Value = true;
            return true;
        }
    }
}
