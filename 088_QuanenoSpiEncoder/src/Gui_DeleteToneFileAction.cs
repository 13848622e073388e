/*
 * Clears the selected tone file and deletes its entry from the tone-file list. The change is
 * wrapped in the base class's section and step copies so it can be undone.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Action;
using System;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder
{
    class Gui_DeleteToneFileAction : Abstract_MidiSectionAction
    {
        internal Gui_DeleteToneFileAction(ViewModel viewModel)
            : base(viewModel)
        {
            UndoSections = CopySections();
            CopyUndoSteps();

            string keyFileName = ViewModel.Project.ToneFile.Value;

            // An empty-key entry is added if missing and selected before the old key is removed.
            // This moves the selection to the empty entry instead of leaving it on a deleted one.
            if (!ViewModel.Project.ToneFile.List.ContainsKey(string.Empty))
            {
                ViewModel.Project.ToneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
            }

            ViewModel.Project.ToneFile.Value = string.Empty;

            ViewModel.Project.ToneFile.List.Remove(keyFileName);
            ViewModel.Project.ToneFile.Sort();

            RedoSections = CopySections();
            CopyRedoSteps();
        }
    }
}
