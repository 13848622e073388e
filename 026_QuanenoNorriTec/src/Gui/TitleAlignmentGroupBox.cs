/*
 * Draws a group box title itself, so it can be placed near, centered or far along the top edge in
 * a chosen color. The hiding Text property keeps the base caption empty, so GroupBox draws only
 * its frame, and OnPaint then covers the frame line under the title with the back color before
 * drawing the string.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui
{
    public class TitleAlignmentGroupBox : GroupBox
    {
        public TitleAlignmentGroupBox() : base()
        {
            this.DoubleBuffered = true;
            this.Font = new Font("Arial", 10, FontStyle.Bold);
            this.TitleColor = Color.FromArgb(0, 70, 213);
        }

        public StringAlignment TextAlignment
        {
            get;
            set;
        } = StringAlignment.Center;


        private string text;
        private Brush strBackBrush = null;

        private RectangleF strBackRec;
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            StringFormat drawFormat = new StringFormat();
            drawFormat.Alignment = this.TextAlignment;

            // The background rectangle matches the measured title: for width 200 and title width
            // 60, Center puts it at x 70, Near at 6 and Far at 128.
            SizeF size = e.Graphics.MeasureString(this.Text, this.Font);

            switch (TextAlignment)
            {
                case StringAlignment.Near:
                    strBackRec = new RectangleF(6, 0, size.Width, size.Height);
                    break;
                case StringAlignment.Center:
                    strBackRec = new RectangleF((this.Width - size.Width) / 2, 0, size.Width, size.Height);
                    break;
                case StringAlignment.Far:
                    strBackRec = new RectangleF(this.Width - 12 - size.Width, 0, size.Width, size.Height);
                    break;
                default:
                    break;
            }

            strBackBrush = new SolidBrush(this.BackColor);
            e.Graphics.FillRectangle(strBackBrush, strBackRec);
            strBackBrush.Dispose();

            // The string is laid out in a band 6 pixels in from each side, and drawFormat aligns
            // it within that band.
            RectangleF region = new RectangleF(6, 0, this.Width - 12, size.Height);

            Brush fBrush = new SolidBrush(TitleColor);

            e.Graphics.DrawString(this.Text, this.Font, fBrush, region, drawFormat);
            fBrush.Dispose();
        }


        new public string Text
        {
            get
            {
                return text;
            }
            set
            {
                base.Text = string.Empty;
                text = value;
                this.Invalidate();
            }
        }
        public Color TitleColor { get; set; }
    }
}
