/*
 * Inverts the selected syncs over the selected sample range by passing the file, the chosen sync
 * indices and the selection to AlgorithmUtil.CalculateInvert.
 */
using System.Threading;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO
{
    /// <summary>Invert操作</summary>
    internal class InvertAction : AbstractAction
    {
        /// <summary>InvertAction構造体</summary>
        /// <param name="viewModel">ViewModel</param>
        internal InvertAction(ViewModel viewModel)
            : base(viewModel, true)
        {
        }

        /// <summary>執行する</summary>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <param name="handler">IProgressHandler</param>
        /// <returns>実行の有無</returns>
        protected internal override bool Run(CancellationToken cancellationToken = default(CancellationToken), IProgressHandler handler = null)
        {
            AlgorithmUtil.CalculateInvert(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected);
            // Editing is set only after the calculation returns, and every call that finishes
            // returns true.
            ViewModel.Editing.Value = true;
            return true;
        }
    }
}
