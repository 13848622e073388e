using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// 监视窗口中树节点变量类型的绘制类。
    /// The draw class of watch pad tree node variable type.
    /// </summary>
    public sealed class ItemType : NodeTextBox
    {
        protected override bool CanEdit(TreeNodeAdv node)
        {
            // The type column is read-only.
            return false;
        }

        public override object GetValue(TreeNodeAdv node)
        {
            // Rows that are not TreeViewVarNode fall back to the base value lookup.
            if (node as TreeViewVarNode != null)
            {
                return ((TreeViewVarNode)node).Content.Type;
            }
            return base.GetValue(node);
        }
    }
}
