using System;
using Aga.Controls.Tree;
using Debugger.AddIn.TreeModel;
using Miviria.Core;
using Miviria.ValneBex;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Gui.Pads;
using Miviria.ValneBex.Debugging;
using Miviria.Core.WinForms;

namespace Debugger.AddIn
{
	/// <summary>
	/// Adds the selected register to the watch pad.
	/// </summary>
	public class AddToWatchCommand : AbstractMenuCommand
	{
        /// <summary>
        /// Adds the register selected in the register pad to the watch pad, named after the
        /// register. A name already watched is not added again.
        /// </summary>
        public override void Run ()
        {
            RegisterPad regPad = Owner as RegisterPad;
            if (regPad != null)
            {
                // With nothing selected, message M0052 is shown and no watch is added.
                if (0 >= regPad.TreeViewList.SelectedNodes.Count)
                {
                    System.Windows.Forms.MessageBox.Show (MessageService.GetMessageString ("M0052"));
                    return;
                }

                PadDescriptor descriptor = WorkbenchSingleton.Workbench.GetPad (typeof (WatchPad));
                if (descriptor != null)
                {
                    WatchPad watchPad = (WatchPad)descriptor.PadContent;
                    var tree = (TreeViewAdv)watchPad.WatchList;
                    tree.BeginUpdate ();

                    // We need type conversion before using raw data
                    var isSelectedNode = regPad.TreeViewList.SelectedNode as TreeViewVarNode;
                    if (isSelectedNode == null)
                    {
                        return;
                    }
                    var selectedNode = isSelectedNode.Content;

                    foreach (TextNode node in watchPad.Watches)
                    {
                        // Names are compared exactly, case included, unlike the input-box watch
                        // command.
                        if (node.Name == selectedNode.Name)
                        {
                            tree.EndUpdate ();
                            return;
                        }
                    }

                    var textNode = new TextNode (selectedNode.Name, "");
                    var viewNode = new TreeViewVarNode (watchPad.Process, tree, textNode);
                    // Watches and the tree root's children are appended together, so their indices
                    // stay aligned. Watch removal relies on this.
                    watchPad.Watches.Add (textNode);
                    tree.Root.Children.Add (viewNode);
                    tree.EndUpdate ();
                    watchPad.RefreshPad ();
                }
            }
        }
	}
}
