/*
 * Applies a power-style signal action to the current selection of each selected sync that exists
 * in the file. Each sync gets its own action block. A copy of the reference node curve, trimmed to
 * the selection, is written into the sync's turning points, and every selected sample is pointed
 * at that sync's block. The view model is then flagged as edited.
 */
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Gui;
using Quaneno.Audio.Telrevan;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Core;

namespace Quaneno.Quick_IO
{
    internal class QActionPowerAction : AbstractAction
    {
        internal QActionPowerAction(ViewModel viewModel) : base(viewModel, true) { }

        #region override AbstractAction
        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            // Keys are the selected sync indexes present in the file. Each block is built from the
            // power settings' undo values, the sample rate, the FFT view options and the
            // coordinates.
            var signalActionBlocks = ViewModel.SelectSyncIndexs.Value.Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex)).ToDictionary(syncIndex => syncIndex, syncIndex => (ISignalActionBlock)new QActionPowerSignalActionBlock(ViewModel.PowerViewModel.Sensitivity.UndoValue, ViewModel.PowerViewModel.MechanicalDelay.UndoValue, ViewModel.PowerViewModel.Duration.UndoValue, ViewModel.TelrevanFile.Format.SamplesPerSecond, ViewModel.PowerViewModel.PowerFFTViewModel.LinearView.Value, ViewModel.PowerViewModel.PowerFFTViewModel.SplineCurves.Value, ViewModel.PowerViewModel.PowerFFTViewModel.CoordinateCollection.Value.Select(node => new TelrevanNode(node.Sample, node.Level)), Selected.StartAddress, Selected.EndAddress));
            // Cloned so the trimming below leaves the view model's own nodes untouched.
            var standardData = ViewModel.PowerViewModel.Sync.Value.Select(node => node.Clone()).ToList();
            // Guarantees nodes exactly at both selection ends, with levels read from the reference
            // curve at those samples.
            if (standardData.All(node => node.Sample != Selected.StartAddress)) standardData.Add(new TelrevanNode(Selected.StartAddress, (int)AlgorithmUtil.GetData(ViewModel.PowerViewModel.Sync.Value, Selected.StartAddress, true)));
            if (standardData.All(node => node.Sample != Selected.EndAddress)) standardData.Add(new TelrevanNode(Selected.EndAddress, (int)AlgorithmUtil.GetData(ViewModel.PowerViewModel.Sync.Value, Selected.EndAddress, true)));
            // ToList takes a snapshot so nodes can be removed while iterating.
            foreach (var node in standardData.Where(node => node.Sample > Selected.EndAddress || node.Sample < Selected.StartAddress).ToList()) standardData.Remove(node);
            standardData.Sort();
            foreach (int syncIndex in ViewModel.SelectSyncIndexs.Value.Where(syncIndex => ViewModel.TelrevanFile.Syncs.ContainsKey(syncIndex) && signalActionBlocks.ContainsKey(syncIndex)))
            {
                AlgorithmUtil.AddNodesRange(ViewModel.TelrevanFile.Syncs[syncIndex].DataTurningPoints, ViewModel.TelrevanFile.Format.SampleCount, Selected, standardData, true);
                // Inclusive range: a selection from 100 to 199 points 100 samples at the same
                // block instance.
                for (int i = Selected.StartAddress; i <= Selected.EndAddress; i++) ViewModel.TelrevanFile.Syncs[syncIndex].SignalActionData[i] = signalActionBlocks[syncIndex];
            }
            ViewModel.Editing.Value = true;
            return true;
        }
        #endregion
    }
}
