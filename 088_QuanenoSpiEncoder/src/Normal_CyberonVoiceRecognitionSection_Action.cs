/*
 * Puts before and after snapshot lists of voice recognition sections, supplied by the caller, into
 * the base action's UndoSections and RedoSections.
 */
using Quaneno.Action;
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools;


namespace Quaneno.SpiEncoder
{
    internal class Normal_CyberonVoiceRecognitionSection_Action : Abstract_CyberonVoiceRecognitionSectionAction
    {
        internal Normal_CyberonVoiceRecognitionSection_Action(ViewModel viewModel, System.Collections.Generic.List<UndoCyberonVoiceRecognitionSection> undoSections, System.Collections.Generic.List<UndoCyberonVoiceRecognitionSection> redoSections) : base(viewModel)
        {
            // Both lists are cleared and then refilled in the given order.
            UndoSections.Clear();
            foreach (UndoCyberonVoiceRecognitionSection undoSection in undoSections)
                UndoSections.Add(undoSection);

            RedoSections.Clear();
            foreach (UndoCyberonVoiceRecognitionSection redoSection in redoSections)
                RedoSections.Add(redoSection);
        }
    }
}
