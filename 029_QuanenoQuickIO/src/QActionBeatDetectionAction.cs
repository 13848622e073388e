/*
 * Calls AlgorithmUtil.CalculateBeatDetection on the view model's file, its selected sync indexes
 * and its selection, passing a configuration built from the cancellation token whose progress
 * events are relayed to the optional handler.
 */
using Quaneno.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using System.Threading;

namespace Quaneno.Quick_IO
{
    internal class QActionBeatDetectionAction : AbstractAction
    {
        internal QActionBeatDetectionAction(ViewModel viewModel)
            : base(viewModel, true)
        {
        }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            var configure = new Audio.Encode.AlgorithmConfigure(cancellationToken);
            configure.ProgressChange += (sender, e) =>
            {
                handler?.ProgressChange(e.ProgressPercentage);
            };

            var result = AlgorithmUtil.CalculateBeatDetection(this.ViewModel.TelrevanFile, this.ViewModel.SelectSyncIndexs.Value, this.ViewModel.Selected, configure);
            // A false result is returned as is, before Editing is set, so only a successful run
            // marks the model as edited.
            if (!result)
            {
                return result;
            }

            this.ViewModel.Editing.Value = true;
            return true;
        }
    }
}
