/*
 * Imports sentences from a file into the project's sentence list as an undoable step action. The
 * step state is snapshotted before and after the import, all during construction. The import's
 * (bool, string) outcome is handed back through the out parameter.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using System;


namespace Quaneno.SpiEncoder
{
    internal class Sentence_ImportAction : Abstract_StepAction
    {
        #region CTor
        public Sentence_ImportAction(ViewModel viewModel, string filePath, out Tuple<bool, string> result)
            : base(viewModel, false)   
        {
            CopyUndoSteps();
            Execute(filePath, out result);
            CopyRedoSteps();
        }
        #endregion // CTor

        private void Execute(string filePath, out Tuple<bool, string> result)
        {
            result = ProjectFactory.ImportSentence(ViewModel, ViewModel.Project.Sentences, filePath);
        }

        public override void Execute()
        {
        }
    }
}
