/*
 * Base for the action-window nodes: it holds the centre point, the editable and selected flags, a
 * caller Tag and three settable brushes that subclasses use in Paint, while each subclass supplies
 * its own Hit and Paint.
 */
using System.Drawing;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    internal abstract class DrawNode : IDrawNode
    {
        public Brush ReadOnlyNodeColor { get; set; } = new SolidBrush(SystemColors.Control);
        public Brush EditableNodeColor { get; set; } = new SolidBrush(Color.Orange);
        public Brush SelectedNodeColor { get; set; } = new SolidBrush(Color.Lime);

        public PointF Location { get; set; }
        public float  X => Location.X;
        public float  Y => Location.Y;

        public abstract bool Hit(Point Pt);
        public abstract void Paint(Graphics g);
        public          bool IsEditable { get; set; }
        public          bool IsSelected { get; set; }
        public          object Tag { get; set; }
    }
}
