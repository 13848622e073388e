/*
 * Plots one frame of dB values from an FFTSpectrum as a frequency curve, with up to three locked
 * frames drawn over it in their own pens. DrawBackGound renders the black plot, rulers and grid
 * into bmp_BackGround and sets the plot width, height and MIN_DB. DrawData clones that bitmap into
 * bmp_Data and draws the curves, and OnPaint only copies bmp_Data to the screen. The background
 * must exist before DrawData runs, and OnResize builds both in that order. ScanRange picks the
 * frame to show, ScaleType switches between linear and logarithmic frequency axes, and OnMouseMove
 * maps the pointer back to a frequency and level in CursorLocation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Quaneno.QSound.Service;
using Quaneno.QSound.Core;

namespace Quaneno.QSound.Gui.Component
{
    class Component_AverangeFrequecy : Panel
    {
        /// <summary>
        /// Slots for locked frames; lockData and penCollection share an index, so LockFrame and
        /// UnLockFrame accept 0 to 2.
        /// </summary>
        public const int LOCK_PEN_COUNT = 3; 
        FrameData[] lockData = new FrameData[LOCK_PEN_COUNT];
        Pen[] penCollection = new Pen[LOCK_PEN_COUNT];

        const int FRAME_SIZE = 1024;
        
        Bitmap bmp_BackGround;
        Bitmap bmp_Data;
        
        /// <summary>
        /// Plot area in pixels, excluding both rulers; set by DrawBackGound and read by the drawing
        /// and mouse-mapping methods.
        /// </summary>
        int heigh;
        int width;

        #region MyRegion

        const int HRULER_HEIGHT = 30;
        const int VRULER_WIDTH = 45;
        /// <summary>
        /// Lowest frequency on the log axis, in Hz; it maps to x = 0.
        /// </summary>
        const int SHIFT_FREQUENCY = 40;
        readonly Pen pen_Data = Pens.DeepSkyBlue ;

        /// <summary>
        /// Starts from a fresh copy of the background each time, so old curves disappear. Clone
        /// needs bmp_BackGround, so DrawBackGound must already have run. The current frame is drawn
        /// first, so locked frames paint over it.
        /// </summary>
        private void DrawData()
        {
            bmp_Data?.Dispose();
            bmp_Data = (Bitmap)bmp_BackGround.Clone();
            var graphic = Graphics.FromImage(bmp_Data);
            if (scale == FrequencyScale.Log)
            {
                DrawData_Log(graphic, currentFrame, pen_Data);
                for (var i = 0; i < lockData.Length; i++)
                     if(lockData[i] != null)
                         DrawData_Log(graphic, lockData[i], penCollection[i]);
            }
            else
            {
                DrawData_Linear(graphic, currentFrame, pen_Data);
                for (var i = 0; i < lockData.Length; i++)
                    if (lockData[i] != null)
                        DrawData_Linear(graphic, lockData[i], penCollection[i]);

            }
            graphic.Dispose();
        }
        /// <summary>
        /// Bin i stands for i * unit Hz, and scale converts Hz to pixels. With maxFrequency 3000,
        /// width 1001 and 512 bins, unit is about 5.86 Hz and scale is 1/3 px per Hz. Bin 256 (1500
        /// Hz) therefore lands at x = 500. A null frame draws nothing.
        /// </summary>
        private void DrawData_Linear(Graphics graphic, FrameData frame, Pen pen)
        {
            if (frame != null)
            {
                List<PointF> list = new List<PointF>();
                double scale = (double)(width - 1) / (double)maxFrequency;
                float unit = (float)maxFrequency / (float)frame.Length;
                for (int i = 0; i < frame.Length; i++)
                {
                    float x = (float)(i * unit * scale);
                    // Clamped dB (0 or below) over the ruler's 126 dB span gives a fraction of the plot
                    // height, so 0 dB is at the top; the +5 matches the ruler's first tick at y =
                    // 5.
                    float y = Math.Abs((AligmentData(frame[i]) * (heigh / 126f)));
                    list.Add(new PointF(x, y + 5));
                }
                graphic.DrawLines(pen, list.ToArray());
            }
        }
        /// <summary>
        /// x is the fraction of the log10 span from SHIFT_FREQUENCY to maxFrequency, so with
        /// maxFrequency 3000, 40 Hz lands at 0 and 3000 Hz at width - 1. Bin 0 is skipped because
        /// log10(0) is negative infinity. Bins below 40 Hz get a negative x and fall left of the
        /// plot. DrawCurve joins the points with a smooth spline.
        /// </summary>
        private void DrawData_Log(Graphics graphic, FrameData frame, Pen pen)
        {
            if (frame != null)
            {
                List<PointF> list = new List<PointF>();
                double unit = Math.Log10(maxFrequency) - Math.Log10(SHIFT_FREQUENCY);
                float frequcheck = (float)maxFrequency / (float)frame.Length;
                for (int i = 1; i < frame.Length; i++)
                {
                    float x = (float)((Math.Log10(i * frequcheck) - Math.Log10(SHIFT_FREQUENCY)) / unit * (width - 1));
                    float y = Math.Abs((AligmentData(frame[i]) * (heigh / 126f)));
                    list.Add(new PointF(x, y + 5));
                }
                graphic.DrawCurve(pen, list.ToArray());
            }
        }
        /// <summary>
        /// Floor applied by AligmentData; it starts at -126, and DrawVRuler replaces it with the
        /// value of the lowest step it reaches.
        /// </summary>
        private float MIN_DB = -126;
        /// <summary>
        /// The plot height keeps 5 pixels above the bottom ruler, so a 500 by 300 client gives
        /// width 455 and heigh 265. Both are set before the rulers are drawn because the rulers
        /// scale by them.
        /// </summary>
        private void DrawBackGound()
        {
            bmp_BackGround?.Dispose();
            bmp_BackGround = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            var graphic = Graphics.FromImage(bmp_BackGround);
            graphic.Clear(Color.Black);
            heigh = this.ClientSize.Height - HRULER_HEIGHT - 5;
            width = this.ClientSize.Width - VRULER_WIDTH;
            if (scale == FrequencyScale.Log)
                DrawHRuler_Log(graphic);
            else
                DrawHRuler_Linear(graphic);
            DrawVRuler(graphic);
            graphic.Dispose();
        }
        /// <summary>
        /// Picks the first dB step in VStepArray whose spacing exceeds 15 pixels, or 51 if none
        /// does. With heigh 265 there are about 2.10 px per dB: step 1 gives 2.1 px, 6 gives 12.6
        /// px and 12 gives 25.2 px. Ticks are therefore every 12 dB, labelled 0, -12, -24 downward
        /// from y = 5. There are three minor divisions because 25.2 / 5 exceeds 3.
        /// </summary>
        private void DrawVRuler(Graphics graphic)
        {
            graphic.FillRectangle(new SolidBrush(Color.FromArgb(255,128,128,128)), new Rectangle(ClientSize.Width - VRULER_WIDTH, 0, VRULER_WIDTH, ClientSize.Height));
            graphic.DrawLine(Pens.White, (ClientSize.Width - VRULER_WIDTH), 0, ClientSize.Width - VRULER_WIDTH, ClientSize.Height - HRULER_HEIGHT);
            float unit = (heigh) / 126f;

            int delegation = 0;
            float dieu = 0;
            foreach (int i in VStepArray)
            {
                delegation = i;
                dieu = unit * delegation;
                if (dieu > 15)
                    break;
            }

            // The spacing is zero or less only when the plot height is zero or less; returning
            // here keeps the previous MIN_DB.
            if (dieu <= 0)
                return;
            int spaceCount = (dieu / 5) > 3 ? 3 : 2;
            double spaceStep = dieu / spaceCount;

            int locY = this.Height - HRULER_HEIGHT - 1;
            int locX1 = this.ClientSize.Width - VRULER_WIDTH - 1;

            int locX2 = this.ClientSize.Width - VRULER_WIDTH + 1;
            int halflocY = (int)((this.Font.Height + 0.5f) / 2.0f);
            int dbold = 0;
            double min = 5;
            for (double i = min; i < locY; i += dieu)
            {
                // A label is drawn only if its text, centred on the line, ends above the bottom
                // ruler; dbold still counts down on every step.
                if (i + halflocY < locY)
                {
                    graphic.DrawLine(Pens.Gray, 0, (float)i, locX1, (float)i);
                    graphic.DrawLine(Pens.White, locX2, (float)i, locX2 + 7, (float)i);
                    graphic.DrawString(dbold.ToString(), this.Font, Brushes.White, new PointF(locX2 + 10, (float)(i - halflocY)));
                }
                dbold -= delegation;
                for (int j = 1; j < spaceCount; j++)
                {
                    float midy = (float)(i + j * spaceStep);
                    if (midy < locY)
                        graphic.DrawLine(Pens.White, locX2, midy, locX2 + 3, midy);
                }
            }

            // dbold was lowered once past the last step, so adding delegation back gives the value
            // of the lowest step.
            MIN_DB = dbold + delegation;
        }
        /// <summary>
        /// Chooses the first HStepArray spacing wider than 25 pixels. With width 455 and
        /// maxFrequency 3000 there are about 0.152 px per Hz: 100 Hz gives 15.2 px and 200 Hz gives
        /// 30.3 px. Major lines are therefore every 200 Hz, with one minor tick halfway, since 30.3
        /// / 5 is not above 7.
        /// </summary>
        private void DrawHRuler_Linear(Graphics graphic)
        {
            graphic.FillRectangle(new SolidBrush(Color.FromArgb(255,128,128,128)), new Rectangle(0, this.ClientSize.Height - HRULER_HEIGHT, this.ClientSize.Width, HRULER_HEIGHT));

            graphic.DrawLine(Pens.White, 0, (ClientSize.Height - HRULER_HEIGHT)
                , ClientSize.Width - VRULER_WIDTH, (ClientSize.Height - HRULER_HEIGHT));
            double scale = (double)width / (double)maxFrequency;

            int delegation = 1;
            double xold = width;
            foreach (int i in HStepArray)
            {
                delegation = i;
                xold = scale * delegation;
                if (xold > 25)
                    break;
            }

            if (xold <= 0)
                return;
            int spaceCount = (xold / 5) > 7 ? 5 : 2;
            double spaceStep = xold / spaceCount;

            int locY = this.ClientSize.Height - HRULER_HEIGHT - 1;
            int locY1 = this.ClientSize.Height - HRULER_HEIGHT + 1;
            int hertz = 0;
            for (double i = 0; i < this.Width - HRULER_HEIGHT; i += xold)
            {

                // The line at x = 0 is the left edge of the plot, so the 0 Hz label is skipped
                // while hertz still advances.
                if (i > 0)
                {

                    graphic.DrawLine(Pens.Gray, (float)i, 0, (float)i, locY);
                    graphic.DrawLine(Pens.White, (float)i, locY1, (float)i, locY1 + 7);
                    graphic.DrawString(GetFrenguencyString(hertz), this.Font, Brushes.White, new PointF((float)i - 6, locY1 + 11));
                }

                hertz += delegation;
                for (int j = 1; j < spaceCount; j++)
                {
                    float midx = (float)(i + j * spaceStep);
                    if (midx < width)
                        graphic.DrawLine(Pens.White, midx, locY1, midx, locY1 + 3);
                }
            }
        }
        /// <summary>
        /// Finds the first LogArray decade above maxFrequency, then walks down by decades until 10
        /// Hz. For maxFrequency 3000 it starts at 10000, which lies beyond the axis, so only that
        /// decade's in-range sub-ticks are drawn. Next, 1000 gets a labelled line "1k" with
        /// sub-ticks from 900 down to 200. Then 100 gets its line with sub-ticks from 90 down to
        /// 40.
        /// </summary>
        private void DrawHRuler_Log(Graphics graphic)
        {
            graphic.FillRectangle(new SolidBrush(Color.FromArgb(255,128,128,128)), new Rectangle(0, this.ClientSize.Height - HRULER_HEIGHT, this.ClientSize.Width, HRULER_HEIGHT));
            graphic.DrawLine(Pens.White, 0, (ClientSize.Height - HRULER_HEIGHT)
                , ClientSize.Width - VRULER_WIDTH, (ClientSize.Height - HRULER_HEIGHT));

            double unit = Math.Log10(maxFrequency) - Math.Log10(SHIFT_FREQUENCY);
            int hertz = 1;
            foreach (int i in LogArray)
            {
                hertz = i;
                if (i > maxFrequency)
                    break;
            }
            int locY = this.ClientSize.Height - HRULER_HEIGHT - 1;
            int locY1 = this.ClientSize.Height - HRULER_HEIGHT + 1;


            for (; hertz > 10; hertz /= 10)
            {
                const int step = 10;
                if (hertz < maxFrequency)
                {
                    double locX = (Math.Log10(hertz) - Math.Log10(SHIFT_FREQUENCY)) / unit * width;
                    graphic.DrawLine(new Pen(Color.Gray, 1), (float)locX, 0, (float)locX, locY);
                    graphic.DrawLine(Pens.White, (float)locX, locY1, (float)locX, locY1 + 7);
                    graphic.DrawString(GetFrenguencyString(hertz), this.Font, Brushes.White, new PointF((float)locX - 6, locY1 + 11));
                    DrawHRuler_LogStep(graphic, hertz, hertz / step, hertz / step, unit, locX, locY1);
                }
                else
                {
                    DrawHRuler_LogStep(graphic, hertz, hertz / step, hertz / step, unit, width, locY1);
                }
            }
        }

        /// <summary>
        /// Draws sub-ticks from max - increase down to just above min, e.g. 900 to 200 for max
        /// 1000, and skips values outside SHIFT_FREQUENCY to maxFrequency. locX is the x of the
        /// decade line. A value is labelled only when it lies more than 20 pixels left of the last
        /// label, so crowded ticks next to the decade stay unlabelled. locY is the top of the ruler
        /// tick; the local locY1 is the bottom of the grid line.
        /// </summary>
        private void DrawHRuler_LogStep(Graphics graphic, int max, int min, int increase, double unit, double locX, double locY)
        {
            double previousX = locX;
            int locY1 = this.ClientSize.Height - HRULER_HEIGHT - 1;
            for (int j = max - increase; j > min; j -= increase)
            {
                if (j < maxFrequency && j >= SHIFT_FREQUENCY)
                {
                    double locx = (Math.Log10(j) - Math.Log10(SHIFT_FREQUENCY)) / unit * width;
                    if (locx > 0)
                    {
                        graphic.DrawLine(new Pen(Color.FromArgb(50, 50, 50), 0.1f), (float)locx, 0, (float)locx, locY1);
                        graphic.DrawLine(new Pen(Color.White, 1), (float)locx, (float)locY, (float)locx, (float)locY + 7);
                        if (previousX - locx > 20)
                        {
                            float textlocx = (float)locx - 6;
                            if (textlocx > 0)
                                graphic.DrawString(GetFrenguencyString(j), this.Font, Brushes.White, new PointF(textlocx, (float)locY + 11));
                            previousX = locx;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Top of the frequency axis in Hz; the parameterless constructor sets 3000, and ScanRange
        /// can change it.
        /// </summary>
        int maxFrequency;
        /// <summary>
        /// Candidate linear major spacings in Hz, tried in ascending order.
        /// </summary>
        readonly int[] HStepArray = { 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000 };
        /// <summary>
        /// Starting decades for the log ruler, tried in ascending order.
        /// </summary>
        readonly int[] LogArray = { 10, 100, 1000, 10000, 100000, 1000000, 1000000 };
        /// <summary>
        /// Candidate dB spacings for the level ruler, tried in ascending order.
        /// </summary>
        readonly int[] VStepArray = { 1, 6, 12, 24, 51 };


        public Component_AverangeFrequecy() : this(3000)
        {
          
        }
        /// <summary>
        /// Double-buffered user painting avoids flicker from the bitmap copy, ResizeRedraw repaints
        /// on size change, and Selectable with TabStop lets the plot take focus.
        /// </summary>
        public Component_AverangeFrequecy(int maxFrequency)
        {
            
            this.maxFrequency = maxFrequency;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
           
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.Selectable, true);

            this.TabStop = true;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Font = new Font(PropertyService.RegularFont.FontFamily, 7);
        }

        /// <summary>
        /// Stores a reference to the frame shown now. When ScanRange later assigns another frame to
        /// currentFrame, this slot keeps the one locked here.
        /// </summary>
        public void LockFrame(int index,Pen pen)
        {
            this.penCollection[index] = pen;
            this.lockData[index] = currentFrame;
            DrawData();
            this.Refresh();
        }
        public void UnLockFrame(int index)
        {
            this.lockData[index] = null;
            DrawData();
            this.Refresh();
        }

        FrequencyScale scale;
        /// <summary>
        /// Setting the same value does nothing. A change redraws the background first, because the
        /// horizontal ruler differs, and then the curves.
        /// </summary>
        public FrequencyScale ScaleType
        {
            get { return scale; }
            set
            {
                if (scale != value)
                {
                    scale = value;
                    DrawBackGound();
                    DrawData();
                    this.Refresh();
                }
            }
        }

        FFTSpectrum data;
        FrameData currentFrame;

        public PointF CursorLocation { get; private set; }

        /// <summary>
        /// The background is redrawn only when a frame is selected and the maximum frequency has
        /// changed, since the rulers depend on it. A null spectrum clears data, so the call below
        /// draws nothing.
        /// </summary>
        public void ScanRange(FFTSpectrum spectrum, int maxFrequency,int index, int length,FrameData frameData = null)
        {
            this.data = spectrum;
            if (data != null)
            {
                if (index > -1 && maxFrequency != this.maxFrequency)
                {
                    this.maxFrequency = maxFrequency;
                    DrawBackGound();
                }
            }
           
            ScanRange(index, length,frameData);
        }
        /// <summary>
        /// index -1 means no selection and leaves the plot unchanged. A supplied frameData is shown
        /// as given; otherwise the frame is read from the spectrum.
        /// </summary>
        public void ScanRange(int index, int length,FrameData frameData = null)
        {

            if (data != null)
            {
                if (index > -1)
                {
                    this.currentFrame = frameData != null ? frameData :    GetFrameData(index, length);
                    DrawData();
                    this.Refresh();
                }
            }
        }
        /// <summary>
        /// base.OnPaint is not called because the bitmap covers the whole client area. bmp_Data is
        /// built right after bmp_BackGround in OnResize.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (bmp_BackGround != null)
                e.Graphics.DrawImageUnscaled(bmp_Data, 0, 0);
        }
        /// <summary>
        /// A zero-size client, as when minimized, is skipped because a Bitmap cannot have zero
        /// width or height.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            if (this.ClientSize.Width > 0 && this.ClientSize.Height > 0)
            {
                DrawBackGound();
                DrawData();
            }

            base.OnResize(eventargs);
        }
        /// <summary>
        /// Maps the pointer's x back to a frequency and stores it with the clamped level; nothing
        /// is redrawn. In linear mode with width 455 and maxFrequency 3000, x = 227 gives about
        /// 1497 Hz, which is bin 255, reported as 1494 Hz. Log mode inverts the axis formula, so x
        /// = 0 gives 40 Hz, and the bin is rounded up. Out-of-range bins read as 0 through the
        /// FrameData indexer.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.X <= width && currentFrame != null)
            {
                FrameData frame = currentFrame;
                float unit = (float)maxFrequency / (float)frame.Length;
                if (scale == FrequencyScale.Linear)
                {
                    double scale = (double)width / (double)maxFrequency;
                    int i = (int)(e.X / scale / unit);
                    
                    this.CursorLocation = new PointF(i * unit, AligmentData(frame[i]));
                }
                else
                {
                    double tungBernoulli = Math.Log10(maxFrequency) - Math.Log10(SHIFT_FREQUENCY);
                    int x = (int)(Math.Pow(10, e.X * tungBernoulli / width + Math.Log10(SHIFT_FREQUENCY)));
                    this.CursorLocation = new PointF(x,
                          AligmentData(frame[(int)Math.Ceiling(x / unit)]));
                }
            }
            base.OnMouseMove(e);
        }
        #region Private Method
        /// <summary>
        /// A positive length takes length entries starting at index. A negative length takes
        /// |length| - 1 entries ending before index, so index 10 with length -4 gives entries 6 to
        /// 8. begin is clamped to 0 after end is computed, so index 2 with length -4 gives only
        /// entry 0. A zero length uses the single entry at index, and null data returns null.
        /// </summary>
        private FrameData GetFrameData(int index, int length)
        {
            if (data == null)
                return null;
            if (length != 0)
            {
                int begin = 0;
                int end = 0;
                if (length > 0)
                {
                    begin = index;
                    end = begin + length;
                }
                if (length < 0)
                {
                    begin = index + length;
                    end = begin + Math.Abs(length) - 1;
                }
                if (begin < 0)
                    begin = 0;


                return new FrameData(data.GetRange(begin, end - begin));
            }
            else
            {
                return new FrameData(data[index]);
            }
        }

        /// <summary>
        /// 获取频率字符串
        /// </summary>
        /// <param name="frequency">频率值</param>
        /// <returns>频率字符串</returns>
        private string GetFrenguencyString(int frequency)
        {
            // For example, 1500 becomes "1.5k" and 2000 becomes "2k"; values below 1000 are
            // printed as plain integers.
            if (frequency >= 1000)
            {
                var retur = frequency / 1000f;
                return  string.Format("{0}k", retur);
            }
            else
            {
                return frequency.ToString();
            }
        }
        /// <summary>
        /// 对齐数据
        /// </summary>
        /// <param name="value">源数据</param>
        /// <returns>目标数据</returns>
        private float AligmentData(float value)
        {
            // A level such as -200 dB, or negative infinity from a silent bin, is raised to the
            // lowest ruler value.
            if (value < MIN_DB)
                return MIN_DB;
            else
                return value;
        }
       
        #endregion
    }
    /// <summary>
    /// Wraps a float array of levels; a default instance holds 512 zeros.
    /// </summary>
    class FrameData
    {
        /// <summary>
        /// 分析帧数据
        /// </summary>
        public float[] Data { get; set; }  = new float[512];

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrameData() { }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data"></param>
        public FrameData(float[] data)
        {
            Data = data;
        }

        public float this[int index]
        {
            get
            {
                // Reads that are out of range or hit a null array return 0, and such writes are
                // ignored, so callers can index past the end without exceptions.
                if (Data != null && index > -1 && index < Data.Length)
                {
                    return Data[index];
                }
                return 0;
            }
            set
            {
                if (Data != null && index > -1 && index < Data.Length)
                {
                    Data[index] = value;
                }
            }
        }
        public int Length
        {
            get { return Data != null ? Data.Length : 0; }
        }
    }
}
