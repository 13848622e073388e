/*
 * Runs AlgorithmUtil.CalculateAtRandom on the file for the selected syncs and the selection, then
 * marks the document edited.
 */
using System.Threading;
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO
{
    internal class QColorAtRandomAction : AbstractAction
    {
        internal QColorAtRandomAction(ViewModel viewModel) : base(viewModel, true)
        { }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = default)
        {
            AlgorithmUtil.CalculateAtRandom(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected);
            ViewModel.Editing.Value = true;
            return true;
        }
    }
}
