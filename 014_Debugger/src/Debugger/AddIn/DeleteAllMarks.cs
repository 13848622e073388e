/*
 * Menu commands that remove breakpoint bookmarks shown in the breakpoints pad. One deletes every
 * value node under the pad's folder nodes, and the other deletes only the selected value node.
 * Both do nothing while the debugger is working and the ICE device is not disconnected, and both
 * repaint the main form afterwards. Removal goes through a shared base method that clears a mark
 * from its document's bookmark manager when it has a document, then from the global
 * BookmarkManager.
 */
using System.Collections.Generic;
using System.Linq;
using Aga.Controls.Tree;
using Miviria.Core;
using Miviria.ValneBex;
using Miviria.ValneBex.Bookmarks;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Gui.Pads;
using Miviria.TextEditor.Actions;
using Debugger.AddIn.TreeModel;
using Miviria.TextEditor.Document;
using Quaneno.USBClassLibrary;
using DeviceService = Miviria.ValneBex.Device.DeviceService;

namespace Debugger.AddIn
{
    /// <summary>
    /// Base class of the commands that delete bookmarks.
    /// </summary>
    public abstract class AbstractDeleteMarkClass : AbstractMenuCommand
    {
        #region Member Functions of AbstractDeleteMarkClass

        /// <summary>
        /// Deleting unique bookmark
        /// </summary>
        /// <param name="mark">Bookmark</param>
        protected void DeleteBookMark (SDBookmark mark)
        {
            // A mark with no document is removed from the global manager only.
            if (mark.Document != null)
            {
                mark.Document.BookmarkManager.RemoveMark (mark);
            }
            BookmarkManager.RemoveMark (mark);
        }

        #endregion
    }

    /// <summary>
    /// Deleting all bookmarks
    /// </summary>
    public class DeleteAllMarks : AbstractDeleteMarkClass
    {
        #region AbstractMenuCommand overrides

        public override void Run ()
        {
            // Deletion is blocked only when both conditions hold: an idle debugger or a
            // disconnected device is enough to allow it.
            if (DebuggerService.IsDebuggerWorking && DeviceService.GetIceCondition () != DeviceStatus.Disconnection)
            {
                // Don't delete the breakpoint Pad when soft is working.
                return;
            }

            BreakPointsPad pad = Owner as BreakPointsPad;
            if (pad != null)
            {
                // Each top-level node's content is cast to BreakpointFolderNode, so the loop
                // assumes the pad lists only folder nodes at this level.
                foreach (TreeViewVarNode node in pad.ListAllNodes)
                {
                    BreakpointFolderNode folderNode = (BreakpointFolderNode)node.Content;
                    if (folderNode.IsFolderNode)
                    {
                        // The children are copied with ToList before any bookmark is deleted, so
                        // the loop does not walk the live child collection during removals.
                        List<AbstractNode> childNodes = folderNode.ChildNodes.ToList ();
                        if (childNodes.Any ())
                        {
                            // Remove all child nodes before remove root node
                            foreach (AbstractNode childNode in childNodes)
                            {
                                // Only BreakpointValueNode children carry a bookmark to delete;
                                // other child types are skipped.
                                var breakpointValueNode = childNode as BreakpointValueNode;
                                if (breakpointValueNode != null)
                                {
                                    DeleteBookMark (breakpointValueNode.Bookmark);
                                }
                            }
                        }
                    }
                }
            }
            // The repaint runs even when the owner was not the breakpoints pad or nothing was
            // removed.
            WorkbenchSingleton.MainForm.Refresh ();
        }

        #endregion
    }

    /// <summary>
    /// Deleting unique bookmark
    /// </summary>
    public class DeleteMark : AbstractDeleteMarkClass
    {
        #region Member Functions of DeleteMark

        public override void Run ()
        {
            // Same gate as DeleteAllMarks: an idle debugger or a disconnected device allows
            // deletion.
            if (DebuggerService.IsDebuggerWorking && DeviceService.GetIceCondition () != DeviceStatus.Disconnection)
            {
                // Don't delete the breakpoint Pad when soft is working.
                return;
            }

            BreakPointsPad pad = Owner as BreakPointsPad;
            if (pad != null)
            {
                // Only a selected value node is deleted. Selecting a folder node or nothing leaves
                // every bookmark in place.
                var treeNode = pad.TreeViewList.SelectedNode as TreeViewVarNode;
                if (treeNode != null)
                {
                    var childNode = treeNode.Content as BreakpointValueNode;
                    if (childNode != null)
                    {
                        DeleteBookMark (childNode.Bookmark);
                    }
                }
            }
            WorkbenchSingleton.MainForm.Refresh ();
        }

        #endregion
    }
}
