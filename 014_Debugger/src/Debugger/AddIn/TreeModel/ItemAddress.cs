/*
 * Tree column control that shows each watch node's Address string and colours it by node state.
 * Reads and writes go through the node's Content. A right click on content that implements
 * IContextMenu opens that menu instead of the default handling.
 */
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// 监视窗口中树节点变量地址的绘制类。
    /// The draw class of watch pad tree node variable address.
    /// </summary>
    public sealed class ItemAddress : NodeTextBox
    {
        public ItemAddress()
        {
            // Editing is off at construction, so CanEdit below only matters if EditEnabled is
            // switched on later.
            this.EditEnabled = false;
            this.EditOnClick = false;
        }
        
        protected override bool CanEdit(TreeNodeAdv node)
        {
            AbstractNode cont = ((TreeViewVarNode)node).Content;
            return  cont is ISetText && ((ISetText)cont).CanSetText;
        }
        
        public override object GetValue(TreeNodeAdv node)
        {
            if (node as TreeViewVarNode != null)
            {
                return ((TreeViewVarNode)node).Content.Address;
            }
            return base.GetValue(node);
        }

        public override void SetValue(TreeNodeAdv node, object value)
        {
            ISetText cont = (ISetText)((TreeViewVarNode)node).Content;
            if (cont.CanSetText)
            {
                cont.SetText(value.ToString());
            }
        }
        
        protected override void OnDrawText(DrawEventArgs args)
        {
            // Error nodes take precedence and draw red. Otherwise a node flagged TextChanged draws
            // blue, and anything else keeps the default colour.
            if (((TreeViewVarNode)args.Node).Content is ErrorNode)
            {
                args.TextColor = Color.Red;
            }
            else if (((TreeViewVarNode)args.Node).TextChanged)
            {
                args.TextColor = Color.Blue;
            }
            base.OnDrawText(args);
        }

        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            AbstractNode cont = ((TreeViewVarNode)args.Node).Content;
            if (cont is IContextMenu && args.Button == MouseButtons.Right)
            {
                ContextMenuStrip menu = ((IContextMenu)cont).GetContextMenu();
                // A null menu leaves the click unhandled, and it is not passed to the base handler
                // either.
                if (menu != null)
                {
                    menu.Show(args.Node.Tree, args.Location);
                    args.Handled = true;
                }
            }
            else
            {
                base.MouseDown(args);
            }
        }
    }
}
