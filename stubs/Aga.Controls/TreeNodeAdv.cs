// Stand-in for Aga.Controls' tree model (Aga.Controls.Tree): a node with its children, the columns of
// the tree list, and the arguments its node controls are drawn and clicked with.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public enum TreeSelectionMode
    {
        Single,
        Multi,
    }

    public enum GridLineStyle
    {
        None,
        Horizontal,
        Vertical,
        HorizontalAndVertical,
    }

    public enum DrawSelectionMode
    {
        None,
        Active,
        Inactive,
    }

    /// <summary>
    /// One row of the tree; Tag is the object it shows.
    /// </summary>
    public class TreeNodeAdv
    {
        private bool isExpanded;

        public TreeNodeAdv(TreeViewAdv tree, object tag)
        {
            Tree = tree;
            Tag = tag;
            Children = new NodeCollection(this);
        }

        public TreeViewAdv Tree { get; internal set; }

        public object Tag { get; private set; }

        public TreeNodeAdv Parent { get; internal set; }

        public Collection<TreeNodeAdv> Children { get; private set; }

        /// <summary>
        /// The node's position among its parent's children, -1 without a parent.
        /// </summary>
        public int Index
        {
            get { return Parent == null ? -1 : Parent.Children.IndexOf(this); }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                Invalidate();
            }
        }

        public bool IsSelected
        {
            get { return Tree != null && Tree.SelectedNode == this; }
        }

        /// <summary>
        /// 0 for the children of the tree's root.
        /// </summary>
        internal int Level
        {
            get
            {
                int level = -1;
                for (TreeNodeAdv node = Parent; node != null; node = node.Parent)
                {
                    level++;
                }
                return level;
            }
        }

        public void Expand()
        {
            IsExpanded = true;
        }

        public void Collapse()
        {
            IsExpanded = false;
        }

        internal void Invalidate()
        {
            if (Tree != null)
            {
                Tree.Invalidate();
            }
        }

        private sealed class NodeCollection : Collection<TreeNodeAdv>
        {
            private readonly TreeNodeAdv owner;

            public NodeCollection(TreeNodeAdv owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, TreeNodeAdv item)
            {
                item.Parent = owner;
                if (owner.Tree != null)
                {
                    item.Tree = owner.Tree;
                }
                base.InsertItem(index, item);
                owner.Invalidate();
            }

            protected override void SetItem(int index, TreeNodeAdv item)
            {
                this[index].Parent = null;
                item.Parent = owner;
                base.SetItem(index, item);
                owner.Invalidate();
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
                owner.Invalidate();
            }

            protected override void ClearItems()
            {
                foreach (TreeNodeAdv node in this)
                {
                    node.Parent = null;
                }
                base.ClearItems();
                owner.Invalidate();
            }
        }
    }

    /// <summary>
    /// A column of the tree list; node controls are drawn in their parent column.
    /// </summary>
    public class TreeColumn
    {
        private int width = 50;

        public event EventHandler WidthChanged;

        public string Header { get; set; }

        public int Width
        {
            get { return width; }
            set
            {
                if (width == value)
                {
                    return;
                }
                width = Math.Max(0, value);
                EventHandler handler = WidthChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Where a node control is drawn on a row and how the row is selected.
    /// </summary>
    public class DrawContext
    {
        public Graphics Graphics { get; set; }

        public Rectangle Bounds { get; set; }

        public Font Font { get; set; }

        public DrawSelectionMode DrawSelection { get; set; }
    }

    /// <summary>
    /// A node control of a row with the bounds it is drawn in.
    /// </summary>
    public struct NodeControlInfo
    {
        public NodeControlInfo(NodeControl control, Rectangle bounds)
            : this()
        {
            Control = control;
            Bounds = bounds;
        }

        public NodeControl Control { get; private set; }

        public Rectangle Bounds { get; private set; }
    }

    /// <summary>
    /// A mouse press on a node control; Location is in the tree's coordinates. A control that
    /// handles the press sets Handled.
    /// </summary>
    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        public TreeNodeAdvMouseEventArgs(MouseEventArgs args, TreeNodeAdv node, NodeControl control, Rectangle controlBounds)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
        {
            Node = node;
            Control = control;
            ControlBounds = controlBounds;
        }

        public TreeNodeAdv Node { get; private set; }

        public NodeControl Control { get; private set; }

        public Rectangle ControlBounds { get; private set; }

        public bool Handled { get; set; }
    }
}

namespace Aga.Controls.Tree
{
    /// <summary>
    /// A tree of items given by a model: the children of an item (of the root for null).
    /// </summary>
    public interface ITreeModel
    {
        System.Collections.IEnumerable GetChildren(object parent);

        bool HasChildren(object parent);
    }
}
