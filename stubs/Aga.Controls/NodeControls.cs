// Stand-in for Aga.Controls' node controls (Aga.Controls.Tree.NodeControls): the parts a row is drawn
// with, each in its parent column: a text cell (editable in place), a check box and an icon. The value
// of a cell comes from GetValue, which the tree list's users override.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Aga.Controls.Tree.NodeControls
{
    public abstract class NodeControl
    {
        public TreeColumn ParentColumn { get; set; }

        /// <summary>
        /// The tree list the control was added to.
        /// </summary>
        public TreeViewAdv Parent { get; internal set; }

        /// <summary>
        /// The width the control takes on a row; 0 means the rest of its column.
        /// </summary>
        internal virtual int GetWidth(TreeNodeAdv node, Graphics graphics, Font font)
        {
            return 0;
        }

        public abstract void Draw(TreeNodeAdv node, DrawContext context);

        public virtual void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
        }

        protected Rectangle GetBounds(TreeNodeAdv node, DrawContext context)
        {
            return context.Bounds;
        }
    }

    public abstract class BindableControl : NodeControl
    {
        public virtual object GetValue(TreeNodeAdv node)
        {
            return null;
        }

        public virtual void SetValue(TreeNodeAdv node, object value)
        {
        }
    }

    public abstract class EditableControl : BindableControl
    {
        public bool EditEnabled { get; set; }

        public bool EditOnClick { get; set; }

        protected virtual bool CanEdit(TreeNodeAdv node)
        {
            return EditEnabled;
        }

        internal bool IsEditable(TreeNodeAdv node)
        {
            return EditEnabled && CanEdit(node);
        }
    }

    /// <summary>
    /// The colour a text cell is drawn in, which OnDrawText may change.
    /// </summary>
    public class DrawEventArgs : EventArgs
    {
        public DrawEventArgs(TreeNodeAdv node, DrawContext context, string text)
        {
            Node = node;
            Context = context;
            Text = text;
        }

        public TreeNodeAdv Node { get; private set; }

        public DrawContext Context { get; private set; }

        public string Text { get; set; }

        public Color TextColor { get; set; }
    }

    public abstract class BaseTextControl : EditableControl
    {
        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            object value = GetValue(node);
            var args = new DrawEventArgs(node, context, value == null ? string.Empty : value.ToString());
            args.TextColor = context.DrawSelection == DrawSelectionMode.Active ? SystemColors.HighlightText : SystemColors.ControlText;
            OnDrawText(args);
            Rectangle bounds = GetBounds(node, context);
            if (context.DrawSelection == DrawSelectionMode.Active)
            {
                context.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
            }
            else if (context.DrawSelection == DrawSelectionMode.Inactive)
            {
                context.Graphics.FillRectangle(SystemBrushes.InactiveBorder, bounds);
            }
            TextRenderer.DrawText(context.Graphics, args.Text, context.Font, bounds, args.TextColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        protected virtual void OnDrawText(DrawEventArgs args)
        {
        }
    }

    /// <summary>
    /// A text cell. With EditOnClick a click on an editable cell opens a text box over it; Enter or
    /// leaving the box stores the text through SetValue and raises LabelChanged, Escape drops it.
    /// </summary>
    public class NodeTextBox : BaseTextControl
    {
        public event EventHandler LabelChanged;

        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            if (args.Button == MouseButtons.Left && EditOnClick && IsEditable(args.Node) && Parent != null)
            {
                Parent.BeginEdit(this, args.Node, args.ControlBounds);
                args.Handled = true;
            }
        }

        internal void ApplyEdit(TreeNodeAdv node, string text)
        {
            SetValue(node, text);
            EventHandler handler = LabelChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A check box; a click on it sets the opposite state through SetCheckState.
    /// </summary>
    public class NodeCheckBox : EditableControl
    {
        private const int Size = 16;

        internal override int GetWidth(TreeNodeAdv node, Graphics graphics, Font font)
        {
            return Size;
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            Rectangle bounds = GetBounds(node, context);
            var box = new Rectangle(bounds.X + 1, bounds.Y + (bounds.Height - 13) / 2, 13, 13);
            ControlPaint.DrawCheckBox(context.Graphics, box, GetCheckState(node) == CheckState.Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
        }

        public override void MouseDown(TreeNodeAdvMouseEventArgs args)
        {
            if (args.Button == MouseButtons.Left && IsEditable(args.Node))
            {
                SetCheckState(args.Node, GetCheckState(args.Node) == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked);
                args.Handled = true;
            }
        }

        protected CheckState GetCheckState(TreeNodeAdv node)
        {
            object value = GetValue(node);
            if (value is CheckState)
            {
                return (CheckState)value;
            }
            return value is bool && (bool)value ? CheckState.Checked : CheckState.Unchecked;
        }

        protected virtual void SetCheckState(TreeNodeAdv node, CheckState value)
        {
            SetValue(node, value == CheckState.Checked);
            OnCheckStateChanged(node);
        }

        /// <summary>
        /// Draws the row again after its state was set.
        /// </summary>
        protected void OnCheckStateChanged(TreeNodeAdv node)
        {
            node.Invalidate();
        }
    }

    /// <summary>
    /// An icon of 16 by 16 pixels; a null image draws nothing.
    /// </summary>
    public class NodeIcon : BindableControl
    {
        private const int Size = 16;

        internal override int GetWidth(TreeNodeAdv node, Graphics graphics, Font font)
        {
            return Size;
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            Image image = GetIcon(node);
            if (image != null)
            {
                Rectangle bounds = GetBounds(node, context);
                context.Graphics.DrawImage(image, new Rectangle(bounds.X, bounds.Y + (bounds.Height - Size) / 2, Size, Size));
            }
        }

        protected virtual Image GetIcon(TreeNodeAdv node)
        {
            return GetValue(node) as Image;
        }
    }
}
