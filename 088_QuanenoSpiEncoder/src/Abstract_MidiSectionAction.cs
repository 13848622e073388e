/*
 * Snapshots the tone file together with the MIDI sections and passes a chosen snapshot to the
 * project's UpdateMidiSection on undo or redo, followed by the base step undo or redo. Each
 * snapshot is a single tuple that CopySections returns, not a list filled in place, so subclasses
 * assign it to UndoSections or RedoSections themselves.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    abstract class Abstract_MidiSectionAction : Abstract_StepAction
    {
        /// <summary>
        /// Holds tone path, virtual flag, one tuple per section (path, play time as int, alignment,
        /// padding, write time) and the tone file's write time; it starts empty, virtual and at
        /// DateTime.MinValue.
        /// </summary>
        protected Tuple<string, bool, List<Tuple<string, int, int, int, DateTime>>, DateTime> UndoSections = Tuple.Create(string.Empty, true, new List<Tuple<string, int, int, int, DateTime>>(), DateTime.MinValue);
        protected Tuple<string, bool, List<Tuple<string, int, int, int, DateTime>>, DateTime> RedoSections = Tuple.Create(string.Empty, true, new List<Tuple<string, int, int, int, DateTime>>(), DateTime.MinValue);

        protected Abstract_MidiSectionAction(ViewModel viewModel)
            : base(viewModel, false)
        {
        }

        protected Tuple<string, bool, List<Tuple<string, int, int, int, DateTime>>, DateTime> CopySections(string filePath = null)
        {
            // A given filePath replaces only the tone path in the snapshot; the flag and write
            // time still come from the current tone file.
            return Tuple.Create(filePath ?? ViewModel.Project.ToneFile.Value, ViewModel.Project.ToneFile.IsVirtualPath , 
                ViewModel.Project.MidiSection.Items.Select(section => Tuple.Create(section.Path, (int)section.PlayTime, section.Alignment.Value, section.Padding.Value, section.LastWriteTime)).ToList(), 
                ViewModel.Project.ToneFile.LastWriteTime);
        }

        public override void Undo()
        {
            UpdateSections(UndoSections);

            base.Undo();
        }

        public override void Redo()
        {
            UpdateSections(RedoSections);

            base.Redo();
        }

        protected void UpdateSections(Tuple<string, bool, List<Tuple<string, int, int, int, DateTime>>, DateTime> tone)
        {
            ViewModel.Project.UpdateMidiSection(tone);
        }

        public override void Execute()
        {

        }
    }
}
