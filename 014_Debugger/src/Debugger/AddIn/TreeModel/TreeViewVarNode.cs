using Aga.Controls.Tree;

namespace Debugger.AddIn.TreeModel
{
    /// <summary>
    /// A row of the debugger pads' tree lists: it shows one node of the tree model, with a row for
    /// each of the node's child nodes below it.
    /// </summary>
    public class TreeViewVarNode : TreeNodeAdv
    {
        public TreeViewVarNode(Process process, TreeViewAdv tree, AbstractNode content)
            : base(tree, content)
        {
            Process = process;
            Content = content;
            if (content.ChildNodes != null)
            {
                foreach (AbstractNode child in content.ChildNodes)
                {
                    Children.Add(new TreeViewVarNode(process, tree, child));
                }
            }
        }

        public Process Process { get; private set; }

        public AbstractNode Content { get; private set; }

        /// <summary>
        /// Whether the row's value changed with the last refresh of its pad.
        /// </summary>
        public bool TextChanged { get; set; }
    }
}
