/*
 * An LED strip undo entry built from snapshots the caller already took, so the constructor only
 * copies them into the lists and changes no sections.
 */
using Quaneno.SpiEncoder.Gui;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder
{
    class Normal_LEDStripSection_Action : Abstract_LEDStripSectionAction
    {
        internal Normal_LEDStripSection_Action(ViewModel viewModel, IEnumerable<UndoLEDStripSection> undoSections, IEnumerable<UndoLEDStripSection> redoSections)
            : base(viewModel)
        {
            UndoSections.Clear();

            foreach (var undoSection in undoSections)
                UndoSections.Add(undoSection);

            RedoSections.Clear();

            foreach (var redoSection in redoSections)
                RedoSections.Add(redoSection);
        }
    }
}
