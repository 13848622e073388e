using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// 监视窗口中树节点变量条件的绘制类。
    /// The draw class of watch pad tree node variable breakpoint condition.
    /// </summary>
    public sealed class ItemCondition : NodeTextBox
    {
        protected override bool CanEdit(TreeNodeAdv node)
        {
            // The condition column is read-only.
            return false;
        }

        public override object GetValue(TreeNodeAdv node)
        {
            // Rows that are not TreeViewVarNode fall back to the base value lookup.
            if (node as TreeViewVarNode != null)
            {
                return ((TreeViewVarNode)node).Content.Condition;
            }
            return base.GetValue(node);
        }
    }
}
