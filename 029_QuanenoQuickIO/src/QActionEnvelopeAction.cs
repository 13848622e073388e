/*
 * Runs an envelope calculation on the selected syncs of the loaded file over the current
 * selection, then marks the view model as edited.
 */
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.Quick_IO
{
    internal class QActionEnvelopeAction : AbstractAction
    {
        internal QActionEnvelopeAction(ViewModel viewModel) : base(viewModel, true) { }

        #region override AbstractAction
        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            AlgorithmUtil.CalculateEnvelope(ViewModel.TelrevanFile, ViewModel.SelectSyncIndexs.Value, ViewModel.Selected);
            // Editing is set after the in-place calculation; Run reports success in every case.
            ViewModel.Editing.Value = true;
            return true;
        }
        #endregion
    }
}
