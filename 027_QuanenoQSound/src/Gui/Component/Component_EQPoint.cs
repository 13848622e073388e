using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Collection;
using Quaneno.QSound.Service;
using System.Collections.Generic;
using System;

namespace Quaneno.QSound.Gui.Component
{
    /// <summary>
    /// An EQ graph surface that draws a black grid, a yellow response curve and one marker per EQ
    /// point, and lets the user drag markers to change each point's frequency and gain. On resize
    /// it first renders the static grid into bmp_BackGround. It then clones that into bmp_Data and
    /// draws the curve and markers on the copy, and OnPaint blits the copy. Each marker's hit
    /// rectangle is kept in the same order as QEQCollection.Items, so a mouse hit maps to the point
    /// at the same index. Pixel positions convert to hertz and decibels through a column layout
    /// with one column per entry of FREQUENCY_ARRAY plus a short tail column.
    /// </summary>
    class Component_EQPoint : Panel
    {
        private Bitmap bmp_BackGround;
        private Bitmap bmp_Data;

        /// <summary>
        /// The y pixel of 0 dB, set to half of the client height.
        /// </summary>
        private float zero;

        /// <summary>
        /// Plot limits for the ±MAXDB range: 5 px inset from the top and the bottom.
        /// </summary>
        private float top;
        private float down;

        private float right;
        private float left;

        /// <summary>
        /// The point picked by the last left-button press, or null when the press missed every
        /// marker. Drag and double-click act on it.
        /// </summary>
        private EQPoint activePoint = null;
        /// <summary>
        /// The pixel width of one frequency column. The gridline for FREQUENCY_ARRAY[i] sits at (i
        /// + 1) * unitWidth.
        /// </summary>
        private double unitWidth;

        public FrequencyScale ScaleMode { get; set; }

        public readonly int MAXDB = 24;
        public readonly int VRULER_STEP = 16;

        /// <summary>
        /// Hit boxes parallel to QEQCollection.Items, rebuilt on every DrawEQPoints call.
        /// </summary>
        private List<RectangleF> rectangleCollection = new List<RectangleF>();

        /// <summary>
        /// Every point in QEQCollection.Items is subscribed here and unsubscribed in Dispose. Each
        /// property change redraws the data bitmap and repaints.
        /// </summary>
        public Component_EQPoint()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            this.TabStop = true;
            this.Font = new Font(PropertyService.RegularFont.FontFamily, 7);

            foreach (EQPoint point in QEQCollection.Items)
            {
                point.OnEQPointEnabledChanged += new EQPointEnablesEventHandle(eq_OnEQPointEnabled);
                point.OnEQPointFrequencyChanged += new EQPointProertyEventHandle(eq_OnEQPointFrequencyChanged);
                point.OnEQPointGainChanged += new EQPointProertyEventHandle(eq_OnEQPointGainChanged);
                point.OnEQPointQChanged += new EQPointProertyEventHandle(eq_OnEQPointQChanged);
                point.OnEQPointMoved += new EQPointMoveEventHandle(eq_OnEQPointMoved);
            }

            QEQCollection.OnQEQPresetLoad += new Quaneno.QSound.Collection.LoadQEQPresetEventHandle(QEQService_OnQEQPresetLoad);
        }

        void QEQService_OnQEQPresetLoad()
        {
            DrawEQPoints();
            this.Refresh();
        }

        private void eq_OnEQPointQChanged(object sender, float value)
        {
            DrawEQPoints();
            this.Refresh();
        }

        private void eq_OnEQPointGainChanged(object sender, float value)
        {
            DrawEQPoints();
            this.Refresh();
        }

        private void eq_OnEQPointFrequencyChanged(object sender, float value)
        {
            DrawEQPoints();
            this.Refresh();
        }

        private void eq_OnEQPointEnabled(object sender, bool enabled)
        {
            DrawEQPoints();
            this.Refresh();
        }

        private void eq_OnEQPointMoved(EQPoint eq, float x, float y)
        {
            MoveEQ(eq, x, y);
        }

        /// <summary>
        /// Needs bmp_BackGround from DrawBackGound, because the data layer starts as a clone of it.
        /// The previous clone is disposed first so that each redraw does not keep an extra bitmap
        /// alive.
        /// </summary>
        private void DrawEQPoints()
        {

            if (this.bmp_Data != null)
            {
                this.bmp_Data.Dispose();
            }
            this.bmp_Data = (Bitmap)this.bmp_BackGround.Clone();
            Graphics graphic = Graphics.FromImage(bmp_Data);

            QEQCollection.InitailizeEQDataArray();
            List<PointF> eqArray = new List<PointF>();
            // Only the entries from index 16 onward are plotted. Each frequency and gain goes
            // through the same pixel mapping used for the markers, so the curve and the markers
            // line up.
            for (int i = 16; i < QEQCollection.EQDataArray.Length; i++)
            {
                float x = ConvertToX(QEQCollection.EQDataArray[i].Frequency);

                eqArray.Add(new PointF(x, ConverTodY(QEQCollection.EQDataArray[i].Gain)));
            }
            graphic.DrawCurve(Pens.Yellow, eqArray.ToArray());
            // A new list is built rather than cleared, and it is filled in Items order, which
            // OnMouseDown relies on to map a rectangle back to its point.
            rectangleCollection = new List<RectangleF>();

            foreach (EQPoint point in QEQCollection.Items)
            {
                rectangleCollection.Add(point.DrawLabel(graphic, this.Font, ConvertToX, ConverTodY));
            }
            graphic.Dispose();
        }

        private void DrawBackGound()
        {
            this.bmp_BackGround = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
            Graphics graphic = Graphics.FromImage(this.bmp_BackGround);
            graphic.Clear(Color.Black);

            zero = this.ClientRectangle.Height / 2f;
            top = 5;
            down = this.ClientSize.Height - 5;
            left = 0;
            right = this.ClientSize.Width;

            // The width holds one full column per array entry plus a tail of 0.37875 of a column,
            // which runs from the last array frequency up to 22060 Hz. ConvertToFrequency uses the
            // same fraction for that last span.
            unitWidth = (right - left) / ((double)QEQCollection.FREQUENCY_ARRAY.Length + 0.37875);

            DrawVRuler(graphic);

            DrawHRuler(graphic);
        }

        private void DrawHRuler(Graphics graphic)
        {
            Pen pen = new Pen(Brushes.Blue) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot };
            for (int i = 0; i < QEQCollection.FREQUENCY_ARRAY.Length; i++)
            {
                double x = (i + 1) * unitWidth;
                graphic.DrawLine(pen, (float)x, top, (float)x, down);
            }
        }

        private void DrawVRuler(Graphics graphic)
        {
            // The 16 steps cover the plot height, 8 above and 8 below zero, so the outermost lines
            // fall on top and down. With MAXDB = 24, each dotted line marks 3 dB.
            float vStepWidth = (down - top) / VRULER_STEP;

            graphic.DrawLine(Pens.Red, 0, zero, this.ClientSize.Width, zero);
            Pen pen = new Pen(Brushes.Blue) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot };
            for (double i = 1; i <= VRULER_STEP / 2; i++)
            {
                graphic.DrawLine(pen, 0, zero + (float)i * vStepWidth, this.ClientSize.Width, zero + (float)i * vStepWidth);
                graphic.DrawLine(pen, 0, zero - (float)i * vStepWidth, this.ClientSize.Width, zero - (float)i * vStepWidth);
            }
        }

        private void MoveEQ(EQPoint eq, float x, float y)
        {
            // The pointer is clamped to the plot so that the converted gain stays within ±MAXDB
            // and the frequency within the 16–22060 Hz ends of ConvertToFrequency.
            y = y < down ? y : down;
            y = y > top ? y : top;
            x = x < left ? left : x;
            x = x < right ? x : right;

            // The frequency and gain handlers are detached while both properties are set, so that
            // one move triggers a single redraw instead of one per property. They are attached
            // again before the repaint.
            eq.OnEQPointFrequencyChanged -= new EQPointProertyEventHandle(eq_OnEQPointFrequencyChanged);
            eq.OnEQPointGainChanged -= new EQPointProertyEventHandle(eq_OnEQPointGainChanged);
            eq.Frequency = ConvertToFrequency(x);
            eq.Gain = ConverTodB(y);
            this.DrawEQPoints();
            eq.OnEQPointFrequencyChanged += new EQPointProertyEventHandle(eq_OnEQPointFrequencyChanged);
            eq.OnEQPointGainChanged += new EQPointProertyEventHandle(eq_OnEQPointGainChanged);
            this.Refresh();
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                activePoint = null;
                // The loop does not stop at the first hit, so where markers overlap, the last
                // matching rectangle wins.
                foreach (RectangleF rectangle in rectangleCollection)
                {
                    if (rectangle.Contains(e.X, e.Y))
                    {
                        activePoint = QEQCollection.Items[rectangleCollection.IndexOf(rectangle)];
                    }
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && activePoint != null)
            {
                // Dragging a marker also turns it on, which raises the enabled event and a redraw
                // before the move is applied.
                activePoint.Enabled = true; ;
                MoveEQ(activePoint, e.X, e.Y);
            }
            base.OnMouseMove(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            if (activePoint != null)
            {
                // A double-click follows a mouse-down, so this toggles the point that the first
                // press picked.
                activePoint.Enabled = !activePoint.Enabled;
            }

            base.OnDoubleClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (bmp_BackGround != null)
            {
                e.Graphics.DrawImageUnscaled(this.bmp_Data, 0, 0);
            }
        }

        protected override void OnResize(System.EventArgs eventargs)
        {
            // A zero-sized client area can't back a Bitmap, so minimized or collapsed layouts skip
            // the redraw and keep the old bitmaps.
            if (this.ClientRectangle.Width <= 0 || this.ClientRectangle.Height <= 0)
            {
                return;
            }
            this.DrawBackGound();
            this.DrawEQPoints();
            this.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            foreach (EQPoint point in QEQCollection.Items)
            {
                point.OnEQPointEnabledChanged -= new EQPointEnablesEventHandle(eq_OnEQPointEnabled);
                point.OnEQPointFrequencyChanged -= new EQPointProertyEventHandle(eq_OnEQPointFrequencyChanged);
                point.OnEQPointGainChanged -= new EQPointProertyEventHandle(eq_OnEQPointGainChanged);
                point.OnEQPointQChanged -= new EQPointProertyEventHandle(eq_OnEQPointQChanged);
                point.OnEQPointMoved -= new EQPointMoveEventHandle(eq_OnEQPointMoved);
            }

            QEQCollection.OnQEQPresetLoad -= new Quaneno.QSound.Collection.LoadQEQPresetEventHandle(QEQService_OnQEQPresetLoad);
            base.Dispose(disposing);
        }

        private float ConvertToFrequency(float x)
        {

            if (x <= this.left)
            {
                return 16f;
            }
            else if (x >= this.right)
            {
                return 22060f;
            }
            // key is the column index and rate is the offset inside it. Column k runs from
            // gridline k (FREQUENCY_ARRAY[k-1], or 16 Hz for k = 0) to gridline k+1
            // (FREQUENCY_ARRAY[k], or 22060 Hz past the end). For example, x = 2.5 * unitWidth
            // gives key 2 and rate 0.5 * unitWidth, which returns the value halfway between
            // FREQUENCY_ARRAY[1] and FREQUENCY_ARRAY[2].
            int key = (int)(x / this.unitWidth);
            double rate = x % this.unitWidth;
            if (rate <= 0)
            {
                return QEQCollection.FREQUENCY_ARRAY[key];
            }

            float max = key < QEQCollection.FREQUENCY_ARRAY.Length ? QEQCollection.FREQUENCY_ARRAY[key] : 22060f;
            float min = key > 0 ? QEQCollection.FREQUENCY_ARRAY[key - 1] : 16f;

            // The tail column is only 0.37875 of a unit wide, so the offset inside it is scaled
            // against that shorter width.
            double unit = max < 22060f ? this.unitWidth : this.unitWidth * 0.37875;
            return (float)(min + (max - min) / unit * rate);
        }

        /// <summary>
        /// This is the inverse of ConvertToFrequency and is used for the curve and the markers. It
        /// walks the ascending array, keeping the last entry at or below the frequency as min
        /// together with its gridline x, and stops at the first larger entry as max. It then
        /// interpolates linearly within that column. An exact array match returns its gridline
        /// directly.
        /// </summary>
        private float ConvertToX(float frequency)
        {
            if (frequency <= 16)
            {
                return 0;
            }
            else if (frequency >= 22060)
            {
                return right - left;
            }

            float min = 16;
            float max = 32000;
            double x = 0;

            for (int i = 0; i < QEQCollection.FREQUENCY_ARRAY.Length; i++)
            {
                if (Math.Abs(QEQCollection.FREQUENCY_ARRAY[i] - frequency) < 1e-07)
                {
                    return (float)((i + 1) * this.unitWidth);
                }
                else if (QEQCollection.FREQUENCY_ARRAY[i] > frequency)
                {
                    max = QEQCollection.FREQUENCY_ARRAY[i];
                    break;
                }
                else
                {
                    min = QEQCollection.FREQUENCY_ARRAY[i];
                    x = this.unitWidth * (i + 1);
                }
            }

            // Below the first array entry, min stays 16 and x stays 0, so frequencies between 16
            // Hz and FREQUENCY_ARRAY[0] spread over the first column.
            x += this.unitWidth / (max - min) * (frequency - min);
            return (float)x;
        }

        /// <summary>
        /// For a client height of 210, zero = 105 and down = 205. A y of 55 then gives (105 - 55) /
        /// 100 * 24 = 12 dB, and y = top gives +24.
        /// </summary>
        private float ConverTodB(float y)
        {
            float valueRange = down - zero;
            return (zero - y) / valueRange * MAXDB;
        }

        /// <summary>
        /// This is the inverse of ConverTodB. With zero = 105 and top = 5, a gain of 12 maps to 105
        /// - 100 * 0.5 = 55, and -24 maps to 205, which is down.
        /// </summary>
        private float ConverTodY(float gain)
        {
            float valueRange = zero - top;
            float db = valueRange * (gain / MAXDB);
            return zero - db;
        }
    }


}
