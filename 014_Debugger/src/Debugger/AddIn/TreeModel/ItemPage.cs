/*
 * Text column that shows and edits each watch node's Content.Page string.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// 监视窗口中树节点变量所在页的绘制类。
    /// The draw class of watch pad tree node variable page.
    /// </summary>
    public sealed class ItemPage : NodeTextBox
    {
        protected override bool CanEdit(TreeNodeAdv node)
        {
            // Editing is refused only when the shown page text is exactly "--"; every other value,
            // empty included, can be edited.
            return GetValue(node).ToString() != "--";
        }
        
        public override object GetValue(TreeNodeAdv node)
        {
            TreeViewVarNode t = node as TreeViewVarNode;
            if (t != null)
            {
                return t.Content.Page;
            }
            return base.GetValue(node);
        }

        public override void SetValue(TreeNodeAdv node, object value)
        {
            TreeViewVarNode t = node as TreeViewVarNode;
            if (t != null)
            {
                // Nodes that are not TreeViewVarNode are ignored, so the edit is dropped.
                t.Content.Page = value.ToString();
            }
        }
    }
}
