/*
 * Resets every sync track of the open file to its default state and records enough per-track data
 * to undo and redo the reset. Run first snapshots each sync's turning points, signal blocks,
 * gamma, rate and invert flag, plus the colour and group of the matching settings entry where one
 * exists. It then calls Default on each sync, sets the colour to red and the group to "-", and
 * clears the selection. Finally it snapshots the same data again for redo. Undo and Redo both go
 * through UnRedoAction, which writes one snapshot back into the existing sync objects and raises
 * ChangedSyncs.
 */
using Quaneno.Quick_IO.Gui;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Telrevan;
using System.Threading;
using Quaneno.Core;
using System.Windows.Media;

namespace Quaneno.Quick_IO
{
    /// <summary>
    /// New作成操作を記録する
    /// </summary>
    class NewAction : AbstractAction
    {
        /// <summary>
        /// Per-track snapshots keyed by the track index in TelrevanFile.Syncs; each Undo dictionary is
        /// filled before the reset and each Redo dictionary after it, both inside Run.
        /// </summary>
        protected Dictionary<int, Gamma> UndoGamma { get; } = new Dictionary<int, Gamma>();

        protected Dictionary<int, Gamma> RedoGamma { get; } = new Dictionary<int, Gamma>();

        protected Dictionary<int, int> UndoRate { get; } = new Dictionary<int, int>();

        protected Dictionary<int, int> RedoRate { get; } = new Dictionary<int, int>();

        protected Dictionary<int, bool> UndoInvertFlag { get; } = new Dictionary<int, bool>();

        protected Dictionary<int, bool> RedoInvertFlag { get; } = new Dictionary<int, bool>();

        protected Dictionary<int, SolidColorBrush> UndoColor { get; } = new Dictionary<int, SolidColorBrush>();

        protected Dictionary<int, SolidColorBrush> RedoColor { get; } = new Dictionary<int, SolidColorBrush>();

        protected Dictionary<int, string> UndoGroup { get; } = new Dictionary<int, string>();

        protected Dictionary<int, string> RedoGroup { get; } = new Dictionary<int, string>();

        internal NewAction(ViewModel viewModel) : base(viewModel, false)
        { }

        protected internal override bool Run(CancellationToken cancellationToken = default, IProgressHandler handler = null)
        {
            foreach (KeyValuePair<int, TelrevanSync> undoSync in ViewModel.TelrevanFile.Syncs)
            {
                // Clones keep the snapshot apart from the nodes that the reset and later edits
                // work on.
                UndoSyncs.Add(undoSync.Key, undoSync.Value.DataTurningPoints.Select(node => node.Clone()).ToList());
                UndoSignalActionBlocks.Add(undoSync.Key, undoSync.Value.SignalActionData.ToArray());
                UndoGamma.Add(undoSync.Key, undoSync.Value.Gamma.Clone());
                UndoRate.Add(undoSync.Key, undoSync.Value.Rate);
                UndoInvertFlag.Add(undoSync.Key, undoSync.Value.InvertFlag);
                // Settings hold colour and group by list position; a sync whose key is beyond the
                // list has none recorded.
                if (ViewModel.SettingsViewModel.Syncs.Count > undoSync.Key)
                {
                    UndoColor.Add(undoSync.Key, ViewModel.SettingsViewModel.Syncs[undoSync.Key].Color.Value);
                    UndoGroup.Add(undoSync.Key, ViewModel.SettingsViewModel.Syncs[undoSync.Key].Group.Value);
                }
            }

            foreach (KeyValuePair<int, TelrevanSync> sync in ViewModel.TelrevanFile.Syncs)
            {
                // Default receives the sample rate and 0 as its arguments.
                sync.Value.Default(ViewModel.TelrevanFile.Format.SamplesPerSecond, 0);
                if (ViewModel.SettingsViewModel.Syncs.Count > sync.Key)
                {
                    ViewModel.SettingsViewModel.Syncs[sync.Key].Color.Value = Brushes.Red;
                    ViewModel.SettingsViewModel.Syncs[sync.Key].Group.Value = "-";
                }
            }
            ViewModel.Selected.Clear();
            ViewModel.TelrevanFile.ChangedSyncs();

            // Taken after the reset, so Redo reproduces the reset state from these values without
            // calling Default again.
            foreach (KeyValuePair<int, TelrevanSync> sync in ViewModel.TelrevanFile.Syncs)
            {
                RedoSyncs.Add(sync.Key, sync.Value.DataTurningPoints.Select(node => node.Clone()).ToList());
                RedoSignalActionBlocks.Add(sync.Key, sync.Value.SignalActionData.ToArray());
                RedoGamma.Add(sync.Key, sync.Value.Gamma.Clone());
                RedoRate.Add(sync.Key, sync.Value.Rate);
                RedoInvertFlag.Add(sync.Key, sync.Value.InvertFlag);
                if (ViewModel.SettingsViewModel.Syncs.Count > sync.Key)
                {
                    RedoColor.Add(sync.Key, ViewModel.SettingsViewModel.Syncs[sync.Key].Color.Value);
                    RedoGroup.Add(sync.Key, ViewModel.SettingsViewModel.Syncs[sync.Key].Group.Value);
                }
            }

            ViewModel.Editing.Value = true;
            ViewModel.TelrevanFile.ChangedSyncs();

            return true;
        }

        public override void Undo()
        {
            UnRedoAction(UndoSyncs, UndoSignalActionBlocks, UndoGamma, UndoRate, UndoInvertFlag, UndoColor, UndoGroup);
        }

        public override void Redo()
        {
            UnRedoAction(RedoSyncs, RedoSignalActionBlocks, RedoGamma, RedoRate, RedoInvertFlag, RedoColor, RedoGroup);
        }

        private void UnRedoAction(IDictionary<int, List<TelrevanNode>> syncs, 
                                  IDictionary<int, ISignalActionBlock[]> signalActionBlocks, 
                                  IDictionary<int, Gamma> gamma, 
                                  IDictionary<int, int> rate, 
                                  IDictionary<int, bool> invertFlag, 
                                  IDictionary<int, SolidColorBrush> color, 
                                  IDictionary<int, string> group)
        {
            // Only syncs with entries in all four of the node, block, gamma and rate snapshots are
            // restored; invertFlag is read without a check, and Run fills it in the same loop as
            // the other four.
            foreach (var sync in ViewModel.TelrevanFile.Syncs.Where(sync => syncs.ContainsKey(sync.Key) && signalActionBlocks.ContainsKey(sync.Key) && gamma.ContainsKey(sync.Key) && rate.ContainsKey(sync.Key)))
            {
                // Nodes are cloned again so the snapshot stays intact across repeated undo and
                // redo.
                sync.Value.DataTurningPoints = syncs[sync.Key].Select(node => node.Clone()).ToList();
                sync.Value.SignalActionData = signalActionBlocks[sync.Key].ToList();
                sync.Value.Gamma = gamma[sync.Key];
                sync.Value.Rate = rate[sync.Key];
                sync.Value.InvertFlag = invertFlag[sync.Key];
                // Colour and group are restored only where both a settings entry and a stored
                // value exist, matching the entries Run recorded.
                if (ViewModel.SettingsViewModel.Syncs.Count > sync.Key && color.ContainsKey(sync.Key))
                {
                    ViewModel.SettingsViewModel.Syncs[sync.Key].Color.Value = color[sync.Key];
                }
                if (ViewModel.SettingsViewModel.Syncs.Count > sync.Key && group.ContainsKey(sync.Key))
                {
                    ViewModel.SettingsViewModel.Syncs[sync.Key].Group.Value = group[sync.Key];
                }
            }

            ViewModel.TelrevanFile.ChangedSyncs();
        }
    }
}
