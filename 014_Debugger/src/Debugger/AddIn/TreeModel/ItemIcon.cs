/*
 * Icon column that draws the Image stored on each watch node's Content.
 */
using System.Drawing;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Debugger.AddIn.TreeModel
{
    public sealed class ItemIcon : NodeIcon
    {
        protected override Image GetIcon(TreeNodeAdv node)
        {
            return ((TreeViewVarNode)node).Content.Image;
        }
    }
}
