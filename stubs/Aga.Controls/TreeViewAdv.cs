// Stand-in for Aga.Controls' tree list (Aga.Controls.Tree.TreeViewAdv): a Windows Forms control that
// draws the expanded rows of its node tree, one row per node, with the node controls in their columns
// under a header; a click selects a row and is handed to the node control under it, a click on the
// +/- box of the first column expands or collapses the row.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public class TreeViewAdv : Control
    {
        private const int IndentWidth = 16;

        private readonly TreeNodeAdv root;
        private readonly VScrollBar scrollBar = new VScrollBar { Dock = DockStyle.Right };
        private TreeNodeAdv selectedNode;
        private int updateCount;
        private TextBox editBox;

        public TreeViewAdv()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.Selectable | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
            root = new TreeNodeAdv(this, null);
            root.IsExpanded = true;
            Columns = new ColumnCollection(this);
            NodeControls = new NodeControlCollection(this);
            scrollBar.ValueChanged += (sender, e) => Invalidate();
            Controls.Add(scrollBar);
        }

        public TreeNodeAdv Root
        {
            get { return root; }
        }

        public Collection<TreeColumn> Columns { get; private set; }

        public Collection<NodeControl> NodeControls { get; private set; }

        public bool UseColumns { get; set; }

        public TreeSelectionMode SelectionMode { get; set; }

        /// <summary>
        /// Kept for the callers; the stand-in holds every child node from the start.
        /// </summary>
        public bool LoadOnDemand { get; set; }

        /// <summary>
        /// Kept for the callers; every row is one line of the tree's font high.
        /// </summary>
        public bool AutoRowHeight { get; set; }

        public bool HideSelection { get; set; }

        public GridLineStyle GridLineStyle { get; set; }

        /// <summary>
        /// The selected row; null when none is selected or it left the tree.
        /// </summary>
        public TreeNodeAdv SelectedNode
        {
            get { return IsInTree(selectedNode) ? selectedNode : null; }
            set
            {
                selectedNode = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Holds at most the one SelectedNode, whatever SelectionMode says, while the Aga.Controls
        /// list can hold several nodes in its Multi and MultiSameParent modes.
        /// </summary>
        public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
        {
            get
            {
                TreeNodeAdv node = SelectedNode;
                return new ReadOnlyCollection<TreeNodeAdv>(node == null ? new TreeNodeAdv[0] : new[] { node });
            }
        }

        /// <summary>
        /// The number of rows shown (the expanded part of the tree).
        /// </summary>
        public int ItemCount
        {
            get { return GetVisibleNodes().Count; }
        }

        private int RowHeight
        {
            get { return Font.Height + 4; }
        }

        private int HeaderHeight
        {
            get { return UseColumns ? Font.Height + 6 : 0; }
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0)
            {
                updateCount--;
            }
            if (updateCount == 0)
            {
                Invalidate();
            }
        }

        public void ExpandAll()
        {
            ExpandAll(root);
            Invalidate();
        }

        /// <summary>
        /// The node controls of the node's row with the bounds they are drawn in.
        /// </summary>
        public IEnumerable<NodeControlInfo> GetNodeControls(TreeNodeAdv node)
        {
            List<TreeNodeAdv> rows = GetVisibleNodes();
            int rowIndex = rows.IndexOf(node);
            int y = HeaderHeight + (rowIndex - scrollBar.Value) * RowHeight;
            using (Graphics graphics = CreateGraphics())
            {
                return LayoutRow(node, y, graphics);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (updateCount > 0)
            {
                return;
            }
            List<TreeNodeAdv> rows = GetVisibleNodes();
            int visibleRows = Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight);
            scrollBar.Maximum = Math.Max(0, rows.Count - 1);
            scrollBar.LargeChange = visibleRows;
            scrollBar.Visible = rows.Count > visibleRows;
            if (scrollBar.Value > Math.Max(0, rows.Count - visibleRows))
            {
                scrollBar.Value = Math.Max(0, rows.Count - visibleRows);
            }

            Graphics graphics = e.Graphics;
            if (UseColumns)
            {
                int x = 0;
                foreach (TreeColumn column in Columns)
                {
                    var header = new Rectangle(x, 0, column.Width, HeaderHeight);
                    ControlPaint.DrawButton(graphics, header, ButtonState.Flat);
                    TextRenderer.DrawText(graphics, column.Header, Font, header, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                    x += column.Width;
                }
            }

            for (int i = scrollBar.Value; i < rows.Count; i++)
            {
                int y = HeaderHeight + (i - scrollBar.Value) * RowHeight;
                if (y > ClientSize.Height)
                {
                    break;
                }
                TreeNodeAdv node = rows[i];
                DrawSelectionMode selection = DrawSelectionMode.None;
                if (node == SelectedNode)
                {
                    selection = Focused ? DrawSelectionMode.Active : (HideSelection ? DrawSelectionMode.None : DrawSelectionMode.Inactive);
                }
                if (node.Children.Count > 0)
                {
                    var box = new Rectangle(node.Level * IndentWidth + 4, y + (RowHeight - 9) / 2, 8, 8);
                    graphics.DrawRectangle(SystemPens.GrayText, box);
                    graphics.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
                    if (!node.IsExpanded)
                    {
                        graphics.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                    }
                }
                foreach (NodeControlInfo info in LayoutRow(node, y, graphics))
                {
                    var context = new DrawContext
                    {
                        Graphics = graphics,
                        Bounds = info.Bounds,
                        Font = Font,
                        DrawSelection = selection
                    };
                    info.Control.Draw(node, context);
                }
                // Only horizontal lines are drawn here: Vertical and the vertical part of
                // HorizontalAndVertical draw nothing, unlike Aga.Controls, which draws lines
                // between the columns for them.
                if (GridLineStyle == GridLineStyle.Horizontal || GridLineStyle == GridLineStyle.HorizontalAndVertical)
                {
                    graphics.DrawLine(SystemPens.InactiveBorder, 0, y + RowHeight - 1, ClientSize.Width, y + RowHeight - 1);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            EndEdit(true);
            TreeNodeAdv node = GetNodeAt(e.Y);
            if (node == null)
            {
                return;
            }
            SelectedNode = node;
            if (node.Children.Count > 0 && e.X < (node.Level + 1) * IndentWidth && e.X >= node.Level * IndentWidth)
            {
                node.IsExpanded = !node.IsExpanded;
                return;
            }
            foreach (NodeControlInfo info in GetNodeControls(node))
            {
                if (info.Bounds.Contains(e.Location))
                {
                    info.Control.MouseDown(new TreeNodeAdvMouseEventArgs(e, node, info.Control, info.Bounds));
                    break;
                }
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            int value = scrollBar.Value - Math.Sign(e.Delta) * 3;
            scrollBar.Value = Math.Max(scrollBar.Minimum, Math.Min(Math.Max(0, scrollBar.Maximum - scrollBar.LargeChange + 1), value));
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <summary>
        /// Opens a text box over a text cell.
        /// </summary>
        internal void BeginEdit(NodeTextBox control, TreeNodeAdv node, Rectangle bounds)
        {
            EndEdit(true);
            object value = control.GetValue(node);
            editBox = new TextBox { Bounds = bounds, Text = value == null ? string.Empty : value.ToString(), Font = Font };
            TextBox box = editBox;
            box.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    EndEdit(true);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    EndEdit(false);
                    e.Handled = true;
                }
            };
            box.Leave += (sender, e) => EndEdit(true);
            box.Tag = new KeyValuePair<NodeTextBox, TreeNodeAdv>(control, node);
            Controls.Add(box);
            box.Focus();
            box.SelectAll();
        }

        private void EndEdit(bool apply)
        {
            TextBox box = editBox;
            if (box == null)
            {
                return;
            }
            editBox = null;
            Controls.Remove(box);
            var target = (KeyValuePair<NodeTextBox, TreeNodeAdv>)box.Tag;
            string text = box.Text;
            box.Dispose();
            if (apply)
            {
                target.Key.ApplyEdit(target.Value, text);
            }
            Invalidate();
        }

        private TreeNodeAdv GetNodeAt(int y)
        {
            if (y < HeaderHeight)
            {
                return null;
            }
            List<TreeNodeAdv> rows = GetVisibleNodes();
            int index = (y - HeaderHeight) / RowHeight + scrollBar.Value;
            return index < rows.Count ? rows[index] : null;
        }

        /// <summary>
        /// Lays the node controls out on a row: each in its parent column (the whole width without
        /// columns), after one another; a control of no fixed width takes the rest of its column.
        /// The first column is indented by the node's depth.
        /// </summary>
        private List<NodeControlInfo> LayoutRow(TreeNodeAdv node, int y, Graphics graphics)
        {
            var result = new List<NodeControlInfo>();
            var columnStart = new Dictionary<TreeColumn, int>();
            var columnEnd = new Dictionary<TreeColumn, int>();
            int x = 0;
            foreach (TreeColumn column in Columns)
            {
                columnStart[column] = x;
                columnEnd[column] = x + column.Width;
                x += column.Width;
            }
            TreeColumn firstColumn = Columns.Count > 0 ? Columns[0] : null;
            var next = new Dictionary<TreeColumn, int>();
            int wholeRowNext = (node.Level + 1) * IndentWidth;
            foreach (NodeControl control in NodeControls)
            {
                TreeColumn column = UseColumns ? control.ParentColumn : null;
                int left;
                int right;
                if (column != null && columnStart.ContainsKey(column))
                {
                    if (!next.TryGetValue(column, out left))
                    {
                        left = columnStart[column] + (column == firstColumn ? (node.Level + 1) * IndentWidth : 2);
                    }
                    right = columnEnd[column];
                }
                else
                {
                    left = wholeRowNext;
                    right = ClientSize.Width - (scrollBar.Visible ? scrollBar.Width : 0);
                }
                int width = control.GetWidth(node, graphics, Font);
                if (width == 0)
                {
                    width = Math.Max(0, right - left);
                }
                result.Add(new NodeControlInfo(control, new Rectangle(left, y, width, RowHeight)));
                if (column != null && columnStart.ContainsKey(column))
                {
                    next[column] = left + width;
                }
                else
                {
                    wholeRowNext = left + width;
                }
            }
            return result;
        }

        private List<TreeNodeAdv> GetVisibleNodes()
        {
            var rows = new List<TreeNodeAdv>();
            AddVisible(root, rows);
            return rows;
        }

        private void AddVisible(TreeNodeAdv parent, List<TreeNodeAdv> rows)
        {
            foreach (TreeNodeAdv node in parent.Children)
            {
                node.Tree = this;
                rows.Add(node);
                if (node.IsExpanded)
                {
                    AddVisible(node, rows);
                }
            }
        }

        private bool IsInTree(TreeNodeAdv node)
        {
            while (node != null && node != root)
            {
                node = node.Parent;
            }
            return node == root;
        }

        private static void ExpandAll(TreeNodeAdv parent)
        {
            foreach (TreeNodeAdv node in parent.Children)
            {
                node.IsExpanded = true;
                ExpandAll(node);
            }
        }

        private sealed class ColumnCollection : Collection<TreeColumn>
        {
            private readonly TreeViewAdv tree;

            public ColumnCollection(TreeViewAdv tree)
            {
                this.tree = tree;
            }

            protected override void InsertItem(int index, TreeColumn item)
            {
                item.WidthChanged += (sender, e) => tree.Invalidate();
                base.InsertItem(index, item);
                tree.Invalidate();
            }
        }

        private sealed class NodeControlCollection : Collection<NodeControl>
        {
            private readonly TreeViewAdv tree;

            public NodeControlCollection(TreeViewAdv tree)
            {
                this.tree = tree;
            }

            protected override void InsertItem(int index, NodeControl item)
            {
                item.Parent = tree;
                base.InsertItem(index, item);
                tree.Invalidate();
            }
        }
    }
}
