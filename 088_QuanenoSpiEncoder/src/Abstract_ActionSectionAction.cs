/*
 * Snapshots the project's action sections as tuples and replays a chosen snapshot on undo or redo.
 * Subclasses fill UndoSections and RedoSections through CopySections before and after a change.
 * Undo and Redo hand the matching list to the project's UpdateActionSection and then run the base
 * step action's own undo or redo.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    abstract class Abstract_ActionSectionAction : Abstract_StepAction
    {
        /// <summary>
        /// Each tuple holds path, virtual-path flag, action label, channel labels joined with "|",
        /// alignment, padding and last write time.
        /// </summary>
        protected List<Tuple<string, bool, string, string, int, int, DateTime>> UndoSections = new List<Tuple<string, bool, string, string, int, int, DateTime>>();
        protected List<Tuple<string, bool, string, string, int, int, DateTime>> RedoSections = new List<Tuple<string, bool, string, string, int, int, DateTime>>();

        protected Abstract_ActionSectionAction(ViewModel viewModel)
            : base(viewModel, false)
        {
        }

        protected void CopySections(List<Tuple<string, bool, string, string, int, int, DateTime>> sections)
        {
            // Clearing first means a repeated copy replaces the earlier snapshot instead of
            // appending to it.
            sections.Clear();

            sections.AddRange(ViewModel.Project.ActionSection.Items.Select(section => Tuple.Create(section.Path, section.IsVirtualPath, section.ActionLabel, 
                string.Join("|", section.ActionSource.ActionChannels.Select(channel => channel.Label)), section.Alignment.Value, section.Padding.Value, section.LastWriteTime)));
        }

        public override void Undo()
        {
            UpdateSections(UndoSections);

            // Sections are restored before the base step undo runs.
            base.Undo();
        }

        public override void Redo()
        {
            UpdateSections(RedoSections);

            base.Redo();
        }

        protected void UpdateSections(List<Tuple<string, bool, string, string, int, int, DateTime>> sections)
        {
            ViewModel.Project.UpdateActionSection(sections.ToArray());
        }

        public override void Execute()
        {

        }
    }
}
