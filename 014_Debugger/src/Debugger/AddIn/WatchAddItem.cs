/*
 * Asks the user for an expression and appends it as a new watch, keeping the pad's Watches list
 * and the tree's root children in step.
 */
using System;
using Aga.Controls.Tree;
using Debugger.AddIn.TreeModel;
using Miviria.Core;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
    /// <summary>
    /// 监视窗口右键菜单添加功能。
    /// The add function of the context menu in the watch pad.
    /// </summary>
    public class WatchAddItem : AbstractMenuCommand
    {
        public override void Run()
        {
            if (!(this.Owner is WatchPad)) return;
            
            WatchPad watchpad = (WatchPad)this.Owner;
            TreeViewAdv watchlist = (TreeViewAdv)watchpad.WatchList;
            
            string wat = MessageService.ShowInputBox(MessageService.GetMessageString("M0038"), MessageService.GetMessageString("M0039"), "");
            if (!String.IsNullOrEmpty(wat))
            {
                watchlist.BeginUpdate();

                var node = new TextNode(wat, "");
                
                // The duplicate check ignores case and an "Address: " prefix on existing names, so
                // entering "x" while "Address: X" is watched adds nothing.
                foreach (var n in watchpad.Watches)
                {
                    string currentName = node.Name.ToUpper();
                    string checkingName = n.Name.Replace("Address: ", "").ToUpper();
                    if (currentName == checkingName)
                    {
                        // Closes the update batch opened above before leaving early.
                        watchlist.EndUpdate();
                        return;
                    }
                }

                TreeViewVarNode newNode = new TreeViewVarNode(watchpad.Process, (TreeViewAdv)watchpad.WatchList, node);
                // The watch and its tree node are appended together, so positions in Watches match
                // root child indexes.
                watchpad.Watches.Add(node);
                ((TreeViewAdv)watchlist).Root.Children.Add((TreeNodeAdv)newNode);

                watchlist.EndUpdate();
            }
            // Runs even when the input was empty or cancelled.
            watchpad.RefreshPad();
        }        
    }
}
