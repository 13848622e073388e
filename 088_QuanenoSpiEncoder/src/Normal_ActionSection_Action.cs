/*
 * An action-section undo entry whose snapshots are taken by the caller: BackupUndoSections before
 * an edit and BackupRedoSections after it, each saving sections and base steps together.
 * CompareSections then tells whether the edit changed anything.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    class Normal_ActionSection_Action : Abstract_ActionSectionAction, INormal_Section_Action, IUndoable
    {
        public Normal_ActionSection_Action(ViewModel viewModel)
            : base(viewModel)
        {
        }

        internal void BackupUndoSections()
        {
            CopySections(UndoSections);

            CopyUndoSteps();
        }

        internal void BackupRedoSections()
        {
            CopySections(RedoSections);

            CopyRedoSteps();
        }

        internal bool CompareSections()
        {
            // True only when both snapshots have the same count and every tuple matches field by
            // field, with write times compared by Ticks.
            return UndoSections.Count == RedoSections.Count && !UndoSections
                .Where((t, index) => t.Item1 != RedoSections[index].Item1 || t.Item2 != RedoSections[index].Item2 || t.Item3 != RedoSections[index].Item3 || t.Item4 != RedoSections[index].Item4 ||
                                     t.Item5 != RedoSections[index].Item5 || t.Item6 != RedoSections[index].Item6 || t.Item7.Ticks != RedoSections[index].Item7.Ticks).Any();
        }

        /// <summary>
        /// The explicit interface members only forward to the internal methods of the same name.
        /// </summary>
        void INormal_Section_Action.BackupUndoSections()
        {
            BackupUndoSections();
        }

        void INormal_Section_Action.BackupRedoSections()
        {
            BackupRedoSections();
        }

        bool INormal_Section_Action.CompareSections()
        {
            return CompareSections();
        }
    }
}
