/*
 * Check-box column bound to each watch node's Content.IsEnable flag. Toggling the box stores the
 * new flag and raises CheckBoxChecked with the affected node. It then lets the base class raise
 * its own check-state change.
 */
using System;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// 监视窗口中树节点变量是否可用的绘制类。
    /// The draw class of watch pad tree node variable enable.
    /// </summary>
    public sealed class ItemEnableCheckBox : NodeCheckBox
    {
        public override object GetValue(TreeNodeAdv node)
        {
            if (node as TreeViewVarNode != null)
            {
                return ((TreeViewVarNode)node).Content.IsEnable;
            }
            return base.GetValue(node);
        }
        
        protected override void SetCheckState(TreeNodeAdv node, CheckState value)
        {
            // Any state other than Unchecked, including Indeterminate, is stored as true.
            this.SetValue(node, value != CheckState.Unchecked);
            base.OnCheckStateChanged(node);
        }

        public override void SetValue(TreeNodeAdv node, object value)
        {
            if (node as TreeViewVarNode != null)
            {
                ((TreeViewVarNode)node).Content.IsEnable = (bool)value;
            }
            // Raised after the flag is stored, so handlers reading Node.Content.IsEnable see the
            // new value.
            this.OnCheckBoxChecked((TreeViewVarNode)node);
        }

        public event EventHandler<EnableCheckBoxCheckedEventArgs> CheckBoxChecked;
        protected void OnCheckBoxChecked(TreeViewVarNode node)
        {
            if (this.CheckBoxChecked != null)
            {
                this.CheckBoxChecked(this, new EnableCheckBoxCheckedEventArgs(node));
            }
        }
    }

    /// <summary>
    /// 监视窗口中选中是否可用复选框事件类。
    /// The watch pad click available checkbox event class.
    /// </summary>
    public class EnableCheckBoxCheckedEventArgs : EventArgs
    {
        /// <summary>
        /// The node whose enable box changed; set once in the constructor and exposed read-only.
        /// </summary>
        private TreeViewVarNode _node;
        public EnableCheckBoxCheckedEventArgs(TreeViewVarNode node)
        {
            _node = node;
        }
        
        public TreeViewVarNode Node
        {
            get { return _node; }
        }
    }
}
