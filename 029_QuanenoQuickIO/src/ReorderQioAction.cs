/*
 * Undoable action that rewrites syncs in place so that position i takes the contents of the sync
 * found at position ActionIndex[i]. Execute records which positions actually move and snapshots
 * those positions before and after the rewrite. Undo and Redo replay one of the two snapshots
 * through Chnage. Each snapshot pairs a cloned sync with an array copy of its signal action list.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Undo;
using Quaneno.Quick_IO.Gui;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Quaneno.Quick_IO
{
    internal class ReorderQioAction : IUndoable
    {
        protected ViewModel ViewModel { get; }

        protected List<int> ActionIndex { get; }

        /// <summary>
        /// Maps each destination position to its source position, holding only pairs that move and
        /// whose two keys both exist in the file.
        /// </summary>
        protected Dictionary<int, int> SelectSyncIndex { get; } = new Dictionary<int, int>();

        protected Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> RedoSyncs = new Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>>();

        protected Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> UndoSyncs = new Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>>();

        internal ReorderQioAction(ViewModel viewModel, List<int> actionIndex)
        {
            this.ViewModel = viewModel;
            this.ActionIndex = actionIndex;
        }

        public bool Execute(CancellationToken cancellationToken = default)
        {
            // Example: ActionIndex [1, 0, 2] yields {0→1, 1→0}, and position 2 is skipped because
            // it maps to itself. Entries are added with Add, which throws on a repeated key, so
            // Execute must run once per instance.
            for (var i = 0; i < this.ActionIndex.Count; i++)
            {
                if (i != this.ActionIndex[i] && this.ViewModel.TelrevanFile.Syncs.ContainsKey(i) && this.ViewModel.TelrevanFile.Syncs.ContainsKey(this.ActionIndex[i]))
                {
                    this.SelectSyncIndex.Add(i, this.ActionIndex[i]);
                }
            }

            // The undo snapshot is taken before Chnage writes. Every source sync is also cloned
            // into syncs before any write, so a swap such as 0↔1 reads both old values rather than
            // one already overwritten.
            this.SetUndoValue();
            var syncs = new Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>>();
            foreach (var indexPair in this.SelectSyncIndex)
            {
                syncs.Add(indexPair.Key, Tuple.Create(this.ViewModel.TelrevanFile.Syncs[indexPair.Value].Clone(), this.ViewModel.TelrevanFile.Syncs[indexPair.Value].SignalActionData.ToArray()));
            }

            this.Chnage(syncs);
            this.SetRedoValue();
            this.ViewModel.TelrevanFile.ChangedSyncs();

            return true;
        }

        protected void SetUndoValue()
        {
            foreach (var indexPair in SelectSyncIndex)
            {
                this.UndoSyncs.Add(indexPair.Key, Tuple.Create(this.ViewModel.TelrevanFile.Syncs[indexPair.Key].Clone(), this.ViewModel.TelrevanFile.Syncs[indexPair.Key].SignalActionData.ToArray()));
            }
        }

        protected void SetRedoValue()
        {
            foreach (var indexPair in SelectSyncIndex)
            {
                this.RedoSyncs.Add(indexPair.Key, Tuple.Create(this.ViewModel.TelrevanFile.Syncs[indexPair.Key].Clone(), this.ViewModel.TelrevanFile.Syncs[indexPair.Key].SignalActionData.ToArray()));
            }
            this.ViewModel.Editing.Value = true;
        }

        public void Undo()
        {
            this.Chnage(this.UndoSyncs);
        }

        public void Redo()
        {
            this.Chnage(this.RedoSyncs);
        }

        public void Chnage(Dictionary<int, Tuple<TelrevanSync, ISignalActionBlock[]>> syncs)
        {
            // The selection becomes the moved positions, or position 0 when nothing moved, so it
            // is never left empty.
            var selectSyncIndexs = new ObservableCollection<int>(SelectSyncIndex.Select(index => index.Key));
            if (selectSyncIndexs.Count == 0)
            {
                selectSyncIndexs.Add(0);
            }

            this.ViewModel.SelectSyncIndexs.Value = selectSyncIndexs;

            foreach (var sync in syncs)
            {
                // Fields are copied onto the existing sync objects rather than replacing them in
                // the dictionary. Turning points and gamma are cloned on each call, so the live
                // sync does not take the snapshot's own turning point or gamma objects.
                this.ViewModel.TelrevanFile.Syncs[sync.Key].DataTurningPoints = sync.Value.Item1.DataTurningPoints.Select(point => point.Clone()).ToList();
                this.ViewModel.TelrevanFile.Syncs[sync.Key].Rate = sync.Value.Item1.Rate;
                this.ViewModel.TelrevanFile.Syncs[sync.Key].InvertFlag = sync.Value.Item1.InvertFlag;
                this.ViewModel.TelrevanFile.Syncs[sync.Key].Gamma = sync.Value.Item1.Gamma.Clone();
                // The signal action list is cleared and refilled from the stored array, which
                // keeps the same list instance on the sync.
                this.ViewModel.TelrevanFile.Syncs[sync.Key].SignalActionData.Clear();
                this.ViewModel.TelrevanFile.Syncs[sync.Key].SignalActionData.AddRange(sync.Value.Item2);
                this.ViewModel.TelrevanFile.Syncs[sync.Key].Color = sync.Value.Item1.Color;
                this.ViewModel.TelrevanFile.Syncs[sync.Key].Group = sync.Value.Item1.Group;
            }

            this.ViewModel.TelrevanFile.ChangedSyncs();
        }
    }
}
