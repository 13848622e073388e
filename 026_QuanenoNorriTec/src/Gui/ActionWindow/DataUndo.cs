/*
 * Undo records for edits in the action window, each keeping enough state to replay one edit
 * through an ActionWindowControl. Undo reverses the edit, Redo reapplies it, and most records then
 * reselect the affected channel and node. The add, remove and insert records act only when their
 * stored index is not -1, and they work through RemoveNodeAt and InsertNodeAt at that index. The
 * range records either write a stored node list over a range in one channel or rebuild assignments
 * over a range across channels. Node and channel lists are kept by reference, so later changes the
 * caller makes to them show up on undo and redo.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow {

    using System.Collections.Generic;
    using Quaneno.Action.Core;
    using Quaneno.Action.Gui.ActionComponent;
    using Quaneno.Undo;
    
    /// <summary>
    /// Base for every record here; it only makes Undo and Redo abstract.
    /// </summary>
    abstract class AbstractDataUndo : IUndoable {

        #region IUndo Members
        public abstract void Undo();

        public abstract void Redo();
        #endregion
    }

    /// <summary>
    /// Records one node added to a channel at a given position.
    /// </summary>
    class AddDataUndo : AbstractDataUndo {
        private readonly ActionWindowControl actionWindow;
        /// <summary>
        /// Must hold exactly one node, the added one; any other count makes Undo and Redo do
        /// nothing.
        /// </summary>
        private readonly List<INode> changedNodes;
        private readonly string selectedChannelName = "";
        /// <summary>
        /// -1 marks a record that does nothing on Undo or Redo.
        /// </summary>
        private readonly int index = -1;
        /// <summary>
        /// Node to select after Undo; stays -1 when the four-argument constructor is used.
        /// </summary>
        private readonly int selectedNodeIndex = -1;

        public AddDataUndo(ActionWindowControl ActionWindow, string SelectedChannelName, int Index, List<INode> ChangedNodes) {
            this.actionWindow = ActionWindow;
            this.selectedChannelName = SelectedChannelName;
            this.index = Index;            
            this.changedNodes = ChangedNodes;
        }
        public AddDataUndo(ActionWindowControl ActionWindow, string SelectedChannelName, int Index, List<INode> ChangedNodes, int SelectedNodeIndex) {
            this.actionWindow = ActionWindow;
            this.selectedChannelName = SelectedChannelName;
            this.index = Index;
            this.changedNodes = ChangedNodes;
            this.selectedNodeIndex = SelectedNodeIndex;
        }

        #region IUndo Members
        /// <summary>
        /// Undo removes the node at index and restores selectedNodeIndex. Redo inserts the stored
        /// node back at index and selects it, so with index 4 the node returns to position 4 and
        /// becomes the selection.
        /// </summary>
        public override void Undo() {            
            if (this.index != -1 && this.changedNodes.Count == 1) {
                this.actionWindow.RemoveNodeAt(this.selectedChannelName, this.index);
                this.actionWindow.SetSelectedChannels(this.selectedChannelName);
                this.actionWindow.SetSelectedNode(this.selectedChannelName, this.selectedNodeIndex);
            }
        }

        public override void Redo() {
            if (this.index != -1 && this.changedNodes.Count == 1) {
                if (this.changedNodes.Count > 0) {
                    this.actionWindow.InsertNodeAt(this.selectedChannelName, this.index, this.changedNodes[0]);
                }
                this.actionWindow.SetSelectedChannels(this.selectedChannelName);
                this.actionWindow.SetSelectedNode(this.selectedChannelName, this.index);
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds no state beyond the window and the dictionary, and hands the whole dictionary to the
    /// window's DataUndo or DataRedo. A null window or dictionary turns both calls into no-ops.
    /// </summary>
    class ChangeDataUndo : AbstractDataUndo {

        private readonly ActionWindowControl actionWinCtrl;
        private readonly Dictionary<string, BeforeAfter> changeDics;

        internal ChangeDataUndo(ActionWindowControl actionWindowControl, Dictionary<string, BeforeAfter> ChangeDics) {
            this.actionWinCtrl = actionWindowControl;
            this.changeDics = ChangeDics;            
        }

        #region IUndoable Members

        public override void Undo() {
            if (this.actionWinCtrl != null && this.changeDics != null) {
                this.actionWinCtrl.DataUndo(this.changeDics);
            }
        }

        public override void Redo() {
            if (this.actionWinCtrl != null && this.changeDics != null) {
                this.actionWinCtrl.DataRedo(this.changeDics);
            }
        }

        #endregion
    }

    /// <summary>
    /// Records a drag inside one channel: Undo writes originalNodes back over selectedRange and
    /// Redo writes dragedNodes over that same range.
    /// </summary>
    class DragNodesUndo : AbstractDataUndo {
        private readonly ActionWindowControl actionWindow;      
        private readonly Range selectedRange;
        private readonly List<INode> originalNodes;
        private readonly List<INode> dragedNodes;        
        private readonly string selectedChannelName = "";
        private int index = -1;
        private readonly int selectedNodeIndex = -1;

        public DragNodesUndo(ActionWindowControl ActionWindow, string SelectedChannelName, Range SelectedRange,
            List<INode> OriginalNodes, List<INode> DragedNodes, int SelectedNodeIndex, int Index) {
            this.actionWindow = ActionWindow;
            this.selectedChannelName = SelectedChannelName;
            this.selectedRange = SelectedRange;
            this.originalNodes = OriginalNodes;
            this.dragedNodes = DragedNodes;
            this.selectedNodeIndex = SelectedNodeIndex;
            this.index = Index;
        }

        #region IUndo Members
        public override void Undo() {            
            this.actionWindow.ReplaceDragNodes(this.selectedChannelName, this.selectedRange, this.originalNodes);
            this.actionWindow.SetSelectedChannels(this.selectedChannelName);           
            // Both directions reselect the same selectedNodeIndex, and both skip selection when it
            // is -1.
            if (this.selectedNodeIndex != -1) {
                this.actionWindow.SetSelectedNode(this.selectedChannelName, this.selectedNodeIndex);
            }
        }

        public override void Redo() {            
            this.actionWindow.ReplaceDragNodes(this.selectedChannelName, this.selectedRange, this.dragedNodes);
            this.actionWindow.SetSelectedChannels(this.selectedChannelName);            
            if (this.selectedNodeIndex != -1) {
                this.actionWindow.SetSelectedNode(this.selectedChannelName, this.selectedNodeIndex);
            }
        }
        #endregion
    }

    /// <summary>
    /// Records the node at index being swapped for another; either list may be empty, which turns
    /// the swap into a plain insert or removal.
    /// </summary>
    class InsertDataUndo : AbstractDataUndo {
        private readonly ActionWindowControl actionWindow;        
        private readonly List<INode> oldNodes;
        private readonly List<INode> newNodes;
        private readonly string selectedChannelName = "";
        private readonly int index = -1;
        /// <summary>
        /// Read only by Undo; -1 unless the six-argument constructor supplies it.
        /// </summary>
        private readonly int selectedNodeIndex = -1;

        public InsertDataUndo(ActionWindowControl ActionWindow, string SelectedChannelName, int Index,
            List<INode> OldNodes, List<INode> NewNodes) {
            this.actionWindow = ActionWindow;
            this.selectedChannelName = SelectedChannelName;
            this.index = Index;
            this.oldNodes = OldNodes;
            this.newNodes = NewNodes;
        }
        public InsertDataUndo(ActionWindowControl ActionWindow, string SelectedChannelName, int Index,
            List<INode> OldNodes, List<INode> NewNodes, int SelectedNodeIndex) {
            this.actionWindow = ActionWindow;
            this.selectedChannelName = SelectedChannelName;
            this.index = Index;
            this.oldNodes = OldNodes;
            this.newNodes = NewNodes;
            this.selectedNodeIndex = SelectedNodeIndex;
        }

        #region IUndo Members

        /// <summary>
        /// Undo removes the new node if there was one and puts back a single old node. For old [A]
        /// and new [B] at index 2, B is removed from 2 and A inserted at 2; an old list of two or
        /// more nodes is not reinserted.
        /// </summary>
        public override void Undo() {
            if (this.index != -1) {
                if (this.newNodes.Count > 0) {
                    this.actionWindow.RemoveNodeAt(this.selectedChannelName, this.index);
                }
                if (this.oldNodes.Count == 1) {
                    this.actionWindow.InsertNodeAt(this.selectedChannelName, this.index, this.oldNodes[0]);
                }
                this.actionWindow.SetSelectedChannels(this.selectedChannelName);
                this.actionWindow.SetSelectedNode(this.selectedChannelName, this.selectedNodeIndex);
            }
        }

        /// <summary>
        /// Mirrors Undo with the lists swapped, then selects index instead of selectedNodeIndex.
        /// </summary>
        public override void Redo() {
            if (this.index != -1) {
                if (this.oldNodes.Count > 0) {
                    this.actionWindow.RemoveNodeAt(this.selectedChannelName, this.index);
                }
                if (this.newNodes.Count == 1) {
                    this.actionWindow.InsertNodeAt(this.selectedChannelName, this.index, this.newNodes[0]);
                }
                this.actionWindow.SetSelectedChannels(this.selectedChannelName);
                this.actionWindow.SetSelectedNode(this.selectedChannelName, this.index);
            }
        }
        #endregion        

    }

    /// <summary>
    /// Inverse of AddDataUndo: Undo reinserts the one removed node at index and Redo removes it
    /// again, selecting index each time.
    /// </summary>
    class RemoveDataUndo : AbstractDataUndo {
        private readonly ActionWindowControl actionWindow;        
        private readonly List<INode> changedNodes;
        private readonly string selectedChannelName = "";
        private readonly int index = -1;

        public RemoveDataUndo(ActionWindowControl ActionWindow, string SelectedChannelName, int Index, List<INode> ChangedNodes) {
            this.actionWindow = ActionWindow;
            this.selectedChannelName = SelectedChannelName;
            this.index = Index;            
            this.changedNodes = ChangedNodes;
        }
        #region IUndo Members
        public override void Undo() {
            if (this.index != -1 && this.changedNodes.Count == 1) {
                this.actionWindow.InsertNodeAt(this.selectedChannelName, this.index, this.changedNodes[0]);                               
                this.actionWindow.SetSelectedChannels(this.selectedChannelName);
                this.actionWindow.SetSelectedNode(this.selectedChannelName, this.index);
            }
        }

        public override void Redo() {
            if (this.index != -1 && this.changedNodes.Count == 1) {
                this.actionWindow.RemoveNodeAt(this.selectedChannelName, this.index);           
                this.actionWindow.SetSelectedChannels(this.selectedChannelName);
                this.actionWindow.SetSelectedNode(this.selectedChannelName, this.index);
            }
        }
        #endregion
    }

    /// <summary>
    /// Replaces contents over a range in one of two shapes, chosen by the constructor used: node
    /// lists for one channel, or channel lists across channels.
    /// </summary>
    class ReplaceDataUndo : AbstractDataUndo {
        private readonly ActionWindowControl actionWindow;
        #region range nodes mode
        private readonly Range selectedRange;
        private List<INode> originalNodes;
        #endregion
        #region range channels mode
        private SelectedMode mode;       
        private readonly List<IChannel> originalChannels;
        
        #endregion        
        #region serialize
        /// <summary>
        /// ChangedNodes is read only on the nodes path of Redo, and ChangedChannels only on the
        /// channel path of Undo and Redo.
        /// </summary>
        public List<INode> ChangedNodes { get; set; }
        public List<IChannel> ChangedChannels { get; set; }
        #endregion
        #region range nodes mode
        /// <summary>
        /// The channel name is only set by the nodes constructor and is used by Undo and Redo in that mode.
        /// </summary>
        private string selectedChannelName = "";
        #endregion

        #region range nodes mode
        public ReplaceDataUndo(ActionWindowControl ActionWindow, string SelectedChannelName, Range SelectedRange,
            List<INode> OriginalNodes, List<INode> ChangedNodes) {
            this.actionWindow = ActionWindow;
            this.selectedChannelName = SelectedChannelName;
            this.selectedRange = SelectedRange;
            this.originalNodes = OriginalNodes;
            this.ChangedNodes = ChangedNodes;
        }
        #endregion
        #region insert mode and remove mode
        public ReplaceDataUndo(ActionWindowControl ActionWindow, SelectedMode Mode, Range SelectedRange,
            List<IChannel> OriginalChannels, List<IChannel> ChangedChannels) {
            this.actionWindow = ActionWindow;
            this.mode = Mode;
            this.selectedRange = SelectedRange;
            this.originalChannels = OriginalChannels;
            this.ChangedChannels = ChangedChannels;
        }
        #endregion
        #region range channels mode
        /// <summary>
        /// A non-null OriginalChannels sends Undo and Redo down the channel path;
        /// selectedChannelName stays empty here.
        /// </summary>
        public ReplaceDataUndo(ActionWindowControl ActionWindow, Range SelectedRange,
            List<IChannel> OriginalChannels, List<IChannel> ChangedChannels) {
            this.actionWindow = ActionWindow;
            this.selectedRange = SelectedRange;
            this.originalChannels = OriginalChannels;
            this.ChangedChannels = ChangedChannels;
        }
        #endregion

        #region IUndo Members

        public override void Undo() {
            // Undo and Redo rely on the channel lists. A record built with the nodes constructor
            // leaves both lists null and replaces the range with its stored node lists instead.
            if (this.originalChannels == null) {
                this.actionWindow.ReplaceDragNodes(this.selectedChannelName, this.selectedRange, this.originalNodes);
                this.actionWindow.SetSelectedChannels(this.selectedChannelName);
                return;
            }
            // Order matters: the range is first cleared using ChangedChannels, then the original
            // assignments are added and optimized, and only then are the range, focused channel
            // and selected channels restored.
            this.actionWindow.RemoveAssignRange(this.selectedRange, this.ChangedChannels);
            this.actionWindow.AddAssignNodes(this.originalChannels); 
            this.actionWindow.OptimizeNodes(this.originalChannels);            
            this.actionWindow.SetSelectedRange(this.selectedRange.Start, this.selectedRange.End);
            // Focus goes to the first original channel; with an empty list the focus call is
            // skipped.
            if (this.originalChannels.Count > 0) {
                this.actionWindow.SetFocusedChannel(this.originalChannels[0].Name);
            }
            this.actionWindow.SetSelectedChannels(this.originalChannels);
        }

        public override void Redo() {
            // A null originalChannels selects the nodes path, which writes ChangedNodes over the
            // range.
            if (this.originalChannels == null) {
                this.actionWindow.ReplaceDragNodes(this.selectedChannelName, this.selectedRange, this.ChangedNodes);
                this.actionWindow.SetSelectedChannels(this.selectedChannelName);
                return;
            }
            // Mirror of Undo: the range is cleared using originalChannels and rebuilt from
            // ChangedChannels, whose first channel, if any, takes focus.
            this.actionWindow.RemoveAssignRange(this.selectedRange, this.originalChannels);
            this.actionWindow.AddAssignNodes(this.ChangedChannels); 
            this.actionWindow.OptimizeNodes(this.ChangedChannels);            
            this.actionWindow.SetSelectedRange(this.selectedRange.Start, this.selectedRange.End);
            if (this.ChangedChannels.Count > 0) {
                this.actionWindow.SetFocusedChannel(this.ChangedChannels[0].Name);
            }
            this.actionWindow.SetSelectedChannels(this.ChangedChannels);
        }
        #endregion
    }
}
