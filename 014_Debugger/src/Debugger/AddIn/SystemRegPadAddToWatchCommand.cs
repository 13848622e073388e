/*
 * Adds the register name from the selected row of the system register pad to the watch pad as a
 * new watch, unless a watch with exactly that name already exists. Either half of the register
 * list can supply the selection, and the upper half is checked first. With no selection in either
 * half, a message box is shown. As in AddWatchCommand, the watch goes into Watches and the tree
 * root together.
 */
using System;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Debugger.AddIn.TreeModel;
using Miviria.Core;
using Miviria.ValneBex;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Gui.Pads;

namespace Debugger.AddIn
{
	/// <summary>
	/// Adds the selected system register to the watch pad.
	/// </summary>
	public class SystemRegPadAddToWatchCommand : AbstractMenuCommand
	{
        public override void Run ()
        {
            SystemRegisterPad regPad = Owner as SystemRegisterPad;
            if (regPad != null)
            {
                // The message appears only when both halves are empty; a selection in either half
                // is enough.
                if (0 >= regPad.UppreHalfRegList.SelectedCells.Count &&
                    0 >= regPad.LowerHalfRegList.SelectedCells.Count)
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

                    // When both halves have selections, the upper half is used.
                    var selectedCellCollection = regPad.UppreHalfRegList.SelectedCells;
                    if (0 >= selectedCellCollection.Count)
                    {
                        selectedCellCollection = regPad.LowerHalfRegList.SelectedCells;
                        if (0 >= selectedCellCollection.Count)
                        {
                            return;
                        }
                    }
                    // The watch name comes from the first column of the selected cell's row,
                    // whichever column was clicked.
                    var selectedString = selectedCellCollection[0].OwningRow.Cells[0];

                    // Unlike AddWatchCommand, this comparison is case-sensitive and does not strip
                    // an "Address: " prefix.
                    foreach (TextNode node in watchPad.Watches)
                    {
                        if (node.Name == selectedString.Value.ToString ())
                        {
                            tree.EndUpdate ();
                            return;
                        }
                    }

                    var textNode = new TextNode (selectedString.Value.ToString (), "");
                    var viewNode = new TreeViewVarNode (watchPad.Process, tree, textNode);
                    watchPad.Watches.Add (textNode);
                    tree.Root.Children.Add (viewNode);
                    tree.EndUpdate ();
                    // The pad is refreshed only when a watch was actually added.
                    watchPad.RefreshPad ();
                }
            }
        }
	}
}
