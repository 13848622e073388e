/*
 * Asks the user for an expression and adds it to the watch pad, keeping pad.Watches and the tree
 * root's children in step. A duplicate is skipped, using a case-insensitive comparison that
 * ignores an "Address: " prefix on existing watches. The pad is refreshed after an empty input,
 * but not after a skipped duplicate.
 */
using System;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Debugger.AddIn.TreeModel;
using Miviria.Core;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
    /// <summary>
    /// Adds a watch expression entered by the user.
    /// </summary>
    public class AddWatchCommand : AbstractMenuCommand
    {
        public override void Run ()
        {
            WatchPad pad = Owner as WatchPad;

            if (pad != null)
            {
                var tree = (TreeViewAdv)pad.WatchList;

                string inputStr = MessageService.ShowInputBox (MessageService.GetMessageString ("M0038"), MessageService.GetMessageString ("M0039"), "");

                if (!String.IsNullOrEmpty (inputStr))
                {
                    tree.BeginUpdate ();

                    TextNode node = new TextNode (inputStr, "");

                    // For example, input "r1" matches an existing "Address: R1". The tree update
                    // is ended before the early return so the view is not left suspended.
                    foreach (TextNode otherNode in pad.Watches)
                    {
                        string incomingString = node.Name.ToUpper ();
                        string retrievedString = otherNode.Name.Replace ("Address: ", "").ToUpper ();
                        if (incomingString == retrievedString)
                        {
                            tree.EndUpdate ();
                            return;
                        }
                    }
                    // The watch goes into the list and the tree root together so their indexes
                    // line up, which RemoveWatchCommand depends on.
                    TreeNodeAdv regNode = new TreeViewVarNode (pad.Process, (TreeViewAdv)pad.WatchList, node);
                    pad.Watches.Add (node);
                    tree.Root.Children.Add (regNode);
                    tree.EndUpdate ();
                }
                pad.RefreshPad ();
            }
        }

    }
}
