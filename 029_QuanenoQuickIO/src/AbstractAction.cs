/*
 * Base for undoable edits on the selected syncs. Execute stops playback and captures the selected
 * sync indices and the selection range. When Record is set, it snapshots each selected sync's
 * turning points and signal action blocks before and after the subclass's Run, reporting progress
 * around the work. Undo and Redo write the before or after snapshot back into the same range and
 * signal that syncs changed. Execute fills SelectSyncIndex and Selected, and the snapshots, Undo
 * and Redo all reuse them, so Execute must come first.
 */
using System.Collections.Generic;
using Quaneno.Quick_IO.Core;
using Quaneno.Audio.Telrevan;
using System.Linq;
using Quaneno.Quick_IO.Core.Util;
using System.Threading;
using Quaneno.Core;
using Quaneno.Undo;

namespace Quaneno.Quick_IO
{
    internal abstract class AbstractAction : IUndoable
    {
        protected List<int> SelectSyncIndex { get; } = new List<int>();

        protected Selected Selected { get; } = new Selected();

        /// <summary>
        /// Snapshots are keyed by sync index, and the point lists hold clones, so later edits to
        /// the live sync leave them unchanged.
        /// </summary>
        protected Dictionary<int, List<TelrevanNode>> RedoSyncs = new Dictionary<int, List<TelrevanNode>>();

        protected Dictionary<int, List<TelrevanNode>> UndoSyncs = new Dictionary<int, List<TelrevanNode>>();

        protected Dictionary<int, ISignalActionBlock[]> RedoSignalActionBlocks = new Dictionary<int, ISignalActionBlock[]>();

        protected Dictionary<int, ISignalActionBlock[]> UndoSignalActionBlocks = new Dictionary<int, ISignalActionBlock[]>();

        protected bool Record { get; }

        protected Gui.ViewModel ViewModel { get; }

        protected AbstractAction(Gui.ViewModel viewModel , bool record)
        {
            ViewModel = viewModel;
            Record = record;
        }

        /// <summary>
        /// For each selected index still present in the file, stores cloned turning points and the
        /// Length + 1 signal action blocks starting at StartAddress. Dictionary.Add throws on a key
        /// already present, so this runs once per instance and the selection must not repeat an
        /// index.
        /// </summary>
        protected void CopyUndoSyncs()
        {
            foreach (var index in from index in SelectSyncIndex
                                  where ViewModel.TelrevanFile.Syncs.ContainsKey(index)
                                  select index)
            {
                UndoSyncs.Add(index,
                    ViewModel.TelrevanFile.Syncs[index].DataTurningPoints.Select(point => point.Clone()).ToList());
                UndoSignalActionBlocks.Add(index,
                    ViewModel.TelrevanFile.Syncs[index].SignalActionData.GetRange(Selected.StartAddress, Selected.Length + 1).ToArray());
            }
        }

        protected void CopyRedoSyncs()
        {
            foreach (var index in from index in SelectSyncIndex
                                  where ViewModel.TelrevanFile.Syncs.ContainsKey(index)
                                  select index)
            {
                RedoSyncs.Add(index,
                    ViewModel.TelrevanFile.Syncs[index].DataTurningPoints.Select(point => point.Clone()).ToList());
                RedoSignalActionBlocks.Add(index,
                    ViewModel.TelrevanFile.Syncs[index].SignalActionData.GetRange(Selected.StartAddress, Selected.Length + 1).ToArray());
            }
        }

        public virtual bool Execute(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            ViewModel.Player?.Stop();

            foreach (var index in ViewModel.SelectSyncIndexs.Value)
            {
                SelectSyncIndex.Add(index);
            }

            // The selection is copied so that Undo and Redo later touch the same range even after
            // the live selection moves.
            Selected.EndAddress = ViewModel.Selected.EndAddress;
            Selected.StartAddress = ViewModel.Selected.StartAddress;

            if (Record)
            {
                CopyUndoSyncs();
                handler?.ProgressChange(10);
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // Run reports 0 to 100 into a sub-range: 10 to 90 when recording, because 10 and 90
            // are reported around the snapshots, otherwise the full 0 to 100.
            var result = Run(cancellationToken, handler is null ? null : new RangeProgressHandler(handler, Record ? 10 : 0, Record ? 90 : 100));

            // If Run fails without cancellation, execution falls through and still reports 100
            // before returning false. If Run succeeds, the result is recorded even when
            // cancellation arrived meanwhile.
            if (!result && cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // The after-state is captured only for a successful recorded run, so after a failed
            // run Redo has nothing to apply.
            if (Record & result)
            {
                handler?.ProgressChange(90);
                CopyRedoSyncs();
                ViewModel.TelrevanFile.ChangedSyncs();
            }

            handler?.ProgressChange(100);

            return result;
        }

        public virtual void Undo()
        {
            foreach (var index in from index in SelectSyncIndex
                                  where ViewModel.TelrevanFile.Syncs.ContainsKey(index) && UndoSyncs.ContainsKey(index) && UndoSignalActionBlocks.ContainsKey(index)
                                  select index)
            {
                // Fresh clones are assigned so the stored snapshot stays intact and can be applied
                // again after a Redo.
                ViewModel.TelrevanFile.Syncs[index].DataTurningPoints = UndoSyncs[index].Select(point => point.Clone()).ToList();

                // Removing and then inserting replaces exactly the Length + 1 blocks that were
                // captured, so the list length stays the same. This needs the list to still hold
                // that range.
                ViewModel.TelrevanFile.Syncs[index].SignalActionData.RemoveRange(Selected.StartAddress, Selected.Length + 1);
                ViewModel.TelrevanFile.Syncs[index].SignalActionData.InsertRange(Selected.StartAddress, UndoSignalActionBlocks[index]);
            }

            ViewModel.TelrevanFile.ChangedSyncs();
        }
        
        public virtual void Redo()
        {
            foreach (var index in from index in SelectSyncIndex
                                  where ViewModel.TelrevanFile.Syncs.ContainsKey(index) && RedoSyncs.ContainsKey(index) && RedoSignalActionBlocks.ContainsKey(index)
                                  select index)
            {
                ViewModel.TelrevanFile.Syncs[index].DataTurningPoints = RedoSyncs[index].Select(point => point.Clone()).ToList();

                ViewModel.TelrevanFile.Syncs[index].SignalActionData.RemoveRange(Selected.StartAddress, Selected.Length + 1);
                ViewModel.TelrevanFile.Syncs[index].SignalActionData.InsertRange(Selected.StartAddress, RedoSignalActionBlocks[index]);
            }

            ViewModel.TelrevanFile.ChangedSyncs();
        }

        protected internal abstract bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null);
    }
}
