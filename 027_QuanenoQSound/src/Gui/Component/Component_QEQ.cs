/*
 * An outer EQ panel that hosts a Component_EQPoint in its upper-left area and draws the rulers
 * around it on a gray background: decibel labels down the right edge and frequency labels along
 * the bottom. The child is sized to the client area minus the 30 px right ruler and the 20 px
 * bottom ruler. The ruler geometry repeats the child's layout, so the ticks line up with the
 * child's grid.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Collection;
using Quaneno.QSound.Service;
using System;

namespace Quaneno.QSound.Gui.Component
{
    class Component_QEQ : Panel
    {
        private Bitmap bmp_BackGround;
        private Component_EQPoint panel;
        private int heigh;
        private int width;

        private const int hRulerHeight = 20;
        private const int vRulerWidth = 30;

        public FrequencyScale ScaleMode { get; set; }
        public Component_QEQ()
        {
            ScaleMode = FrequencyScale.Log;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            this.TabStop = true;

            this.panel = new Component_EQPoint();
            this.Controls.Add(panel);

            this.Font = new Font(PropertyService.RegularFont.FontFamily, 7);
        }


        /// <summary>
        /// This runs on every resize and replaces bmp_BackGround. It skips zero-sized areas because
        /// a Bitmap can't have a zero dimension.
        /// </summary>
        private void DrawBackGound()
        {
            if (this.ClientRectangle.Width <= 0 || this.ClientRectangle.Height <= 0)
                return;
            this.bmp_BackGround = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
            Graphics graphic = Graphics.FromImage(this.bmp_BackGround);
            graphic.Clear(Color.FromArgb(0xff, 128, 128, 128));

            // The child is Height - 20 tall and its plot runs from y = 5 to 5 px above its bottom,
            // so this span of Height - 30 matches the child's top-to-down range.
            heigh = this.Height - hRulerHeight - 10;
            // This equals the child's width, so frequency ticks fall where the child draws its
            // dotted gridlines.
            width = this.Width - vRulerWidth;


            DrawVRuler(graphic);
            DrawHRuler_Linear(graphic);
        }

        private void DrawHRuler_Linear(Graphics graphic)
        {

            graphic.DrawLine(Pens.White, 0, this.Height - hRulerHeight, this.Width - vRulerWidth, this.Height - hRulerHeight);
            Font font = new Font("Aria", 10, FontStyle.Regular);

            graphic.DrawLine(Pens.White, 0, this.Height - hRulerHeight, 0, this.Height - hRulerHeight + 7);

            // The leftmost tick at x = 0 marks 16 Hz, the lower end of the child's frequency
            // mapping.
            graphic.DrawString((16).ToString(), this.Font, Brushes.White, new PointF(0, this.Height - hRulerHeight + 8));

            // The column width is built the same way as the child's unitWidth, and the tick for
            // FREQUENCY_ARRAY[i] is placed at (i + 1) columns.
            double unitWidth = width / ((double)QEQCollection.FREQUENCY_ARRAY.Length + 0.375);
            for (int i = 0; i < QEQCollection.FREQUENCY_ARRAY.Length; i++)
            {
                double x = (i + 1) * unitWidth;
                graphic.DrawLine(Pens.White, (float)x, this.Height - hRulerHeight, (float)x, this.Height - hRulerHeight + 7);
                // Invariant culture keeps the frequency labels the same whatever the user's
                // locale.
                graphic.DrawString(QEQCollection.FREQUENCY_ARRAY[i].ToString(System.Globalization.CultureInfo.InvariantCulture), this.Font, Brushes.White, new PointF((float)x, this.Height - hRulerHeight + 8));
            }
        }

        private void DrawVRuler(Graphics graphic)
        {
            graphic.DrawLine(Pens.White, this.ClientSize.Width - vRulerWidth, 0, this.ClientSize.Width - vRulerWidth, this.ClientSize.Height - hRulerHeight);
            // Each of the 16 steps matches one dotted line in the child, and the 5 px offset below
            // matches the child's top inset.
            float vStepWidth = (float)heigh / panel.VRULER_STEP;
            int db = panel.MAXDB;
            // 17 ticks run from +24 down to -24 in steps of MAXDB / 8 = 3 dB, so the middle tick
            // (i = 8) reads 0 at the child's red zero line.
            for (double i = 0; i <= 16; i++)
            {
                graphic.DrawLine(Pens.White, this.Width - vRulerWidth, (float)i * vStepWidth + 5, this.Width - vRulerWidth + 7, (float)i * vStepWidth + 5);
                // The label is moved up 6 px so its text is roughly centred on the tick.
                graphic.DrawString(db.ToString(), this.Font, Brushes.White, new PointF(this.Width - vRulerWidth + 10, (float)i * vStepWidth + 5 - 6));
                db -= panel.MAXDB / 8;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (bmp_BackGround != null)
            {
                e.Graphics.DrawImageUnscaled(bmp_BackGround, 0, 0);
            }
        }

        protected override void OnResize(System.EventArgs eventargs)
        {
            // The child is resized first, which fires its own redraw, and then this panel redraws
            // its rulers for the new size.
            panel.Size = new System.Drawing.Size(this.ClientSize.Width - vRulerWidth, this.ClientSize.Height - hRulerHeight);
            DrawBackGound();

            this.Refresh();
        }
    }
}
