/*
 * Owner-draws combo box items so their text is vertically centred and aligned left, centre or
 * right within each item's bounds, following HorizontalAlignment, with highlight text for the
 * selected item.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Gui.Forms
{
    public class QuanenoComboBox : ComboBox
    {
        public QuanenoComboBox()
        {
            // OwnerDrawFixed makes the control call OnDrawItem; without it the alignment setting
            // has no effect.
            DrawMode = DrawMode.OwnerDrawFixed;
            HorizontalAlignment = HorizontalAlignment.Left;
        }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            e.DrawBackground();

            // A negative index means there is no item to draw, so only the background is painted.
            if (e.Index < 0)
            {
                return;
            }

            var stringFormat = new StringFormat()
            {
                LineAlignment = StringAlignment.Center
            };

            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    stringFormat.Alignment = StringAlignment.Near;
                    break;
                case HorizontalAlignment.Center:
                    stringFormat.Alignment = StringAlignment.Center;
                    break;
                case HorizontalAlignment.Right:
                    stringFormat.Alignment = StringAlignment.Far;
                    break;
            }

            Brush brush = new SolidBrush(ForeColor);
            // A selected item uses the system highlight-text brush, which matches the highlight
            // background painted by DrawBackground.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                brush = SystemBrushes.HighlightText;
            }
            e.Graphics.DrawString(Items[e.Index].ToString(), Font, brush, e.Bounds, stringFormat);
        }
    }
}
