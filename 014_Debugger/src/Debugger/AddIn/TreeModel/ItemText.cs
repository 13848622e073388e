/*
 * Editable text column for each watch node's value, taken from Content.Text. Edits are committed
 * through the content's ISetText implementation when it allows them. Text colour reflects error
 * and change state, and a right click on content that implements IContextMenu opens that menu.
 */
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// 监视窗口中树节点变量值的绘制类。
    /// The draw class of watch pad tree node variable value.
    /// </summary>
    public sealed class ItemText : NodeTextBox
    {
        public ItemText()
        {
            // Clicking the cell starts editing directly; CanEdit still limits this to content that
            // accepts text.
            this.EditEnabled = true;
            this.EditOnClick = true;
        }
        
        protected override bool CanEdit(TreeNodeAdv node)
        {
            AbstractNode cont = ((TreeViewVarNode)node).Content;
            return cont is ISetText && ((ISetText)cont).CanSetText;
        }
        
        public override object GetValue(TreeNodeAdv node)
        {
            if (node as TreeViewVarNode != null)
            {
                return ((TreeViewVarNode)node).Content.Text;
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
            // Colour is chosen in priority order: gray for error nodes, blue when the tree node is
            // flagged changed, and red when only the content is flagged changed. Otherwise the
            // text is white on a selected row of a focused tree and black elsewhere.
            AbstractNode cont = ((TreeViewVarNode)args.Node).Content;
            if (cont is ErrorNode)
            {
                args.TextColor = Color.Gray;
            }
            else if (((TreeViewVarNode)args.Node).TextChanged)
            {
                args.TextColor = Color.Blue;
            }
            else if (cont.TextChanged)
            {
                args.TextColor = Color.Red;
            }
            else
            {
                args.TextColor =  args.Node.IsSelected == true && args.Node.Tree.Focused == true ?  Color.White : Color.Black;
            }
            base.OnDrawText(args);
        }

        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            AbstractNode cont = ((TreeViewVarNode)args.Node).Content;
            if (cont is IContextMenu && args.Button == MouseButtons.Right)
            {
                ContextMenuStrip menu = ((IContextMenu)cont).GetContextMenu();
                // With no menu the click is swallowed without reaching the base handler.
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
