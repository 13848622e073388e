/*
 * Adds a tone file to the project, selects it and lets GuiFactory.AutoAddStep add steps for it.
 * The undo copy is taken before the change, using the temporary file path. The redo copy is taken
 * after, so it also covers the automatically added steps.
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
    class MidiSection_AddAction : Abstract_MidiSectionAction
    {

        internal MidiSection_AddAction(ViewModel viewModel, string filePath, string tempFilePath)
            : base(viewModel)
        {
            UndoSections = CopySections(tempFilePath);
            CopyUndoSteps();

            Execute(filePath, tempFilePath);

            RedoSections = CopySections();
            CopyRedoSteps();
        }

        private void Execute(string filePath, string tempFilePath)
        {
            // The empty placeholder entry is dropped once a real file is added.
            if (ViewModel.Project.ToneFile.List.ContainsKey(string.Empty))
            {
                ViewModel.Project.ToneFile.List.Remove(string.Empty);
            }

            if (ViewModel.Project.ToneFile.IsVirtualPath)
            {
                // While the tone file is virtual, the entry under the temporary path is dropped,
                // so only the new path remains.
                if (ViewModel.Project.ToneFile.List.ContainsKey(tempFilePath))
                {
                    ViewModel.Project.ToneFile.List.Remove(tempFilePath);
                }
            }

            // Any existing entry for the same path is removed first. The following Add then never
            // meets a key already present, and the entry is rebuilt from the file.
            if (ViewModel.Project.ToneFile.List.ContainsKey(filePath))
            {
                ViewModel.Project.ToneFile.List.Remove(filePath);
            }

            ViewModel.Project.ToneFile.List.Add(filePath, new BaseOption<ToneFileInfo>(new ToneFileInfo(filePath), true));
            ViewModel.Project.ToneFile.IsVirtualPath = false;

            ViewModel.Project.ToneFile.Value = filePath;
            ViewModel.Project.ToneFile.Sort();

            GuiFactory.AutoAddStep(ViewModel.Project);
        }
    }
}
