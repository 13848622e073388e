/*
 * Computes tick positions and labels for the horizontal time ruler and the vertical amplitude
 * ruler. Setting HorizontalScale or HorizontalMode re-runs Initialize_Horizontal. That method
 * walks the table for the current mode and picks the first step whose major ticks are at least a
 * minimum pixel distance apart, then derives the major spacing, minor subdivisions and label
 * precision. Calculate_Horizontal then lays the ticks out for a scroll offset and width from those
 * cached values. Second and Time modes read Format.SampleRate, so Format must be set before scale
 * or mode changes in those modes. Vertical ticks are computed fresh on each call from the scale
 * and height, mirrored around the centre line.
 */
using Quaneno.QSound.Properties;
using Quaneno.QSound.Util;
using System;
using System.Collections.Generic;

namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    class RulerStorage
    {
        #region Fields
        //WTableSample
        private static readonly int[] table_Sample =
        {
            1,      2,   5,    10,     20,     50, 
            100,    200, 500,  1000,   2000,   5000, 
            10000,  20000, 50000, 100000, 200000, 500000, 
            1000000, 2000000, 5000000, 10000000, 20000000, 50000000 
        };
        //WTableSec
        private static readonly double[] table_Sec =
        {
            0.0001,0.0002,0.0005, 0.001,   0.002,  0.005,   0.01,   0.02,   
            0.05,  0.1,   0.2,    0.5,   1,    2,    5,      10,       
            20,  50,  100,   200,  500,  1000,   2000, 5000
        };
        //WTableTime
        private static readonly double[] table_Time =
        {
            0.0005,0.001,  0.002,  0.005,   0.01,
            0.02,  0.05,   0.1,    0.2,     0.5, 
            1,     2,      5,      10,      20,
            60,    120,    300,    600,     1200,   3600
        };
        //WTablePercent
        private static readonly double[] table_Percent =
        {
            10, 5, 2, 1
        };
        /// <summary>
        /// Samples per pixel. Sample mode divides a step in samples by it to get a pixel distance.
        /// </summary>
        double scale_Horizontal = 0.078125;
        /// <summary>
        /// Pixel distance between major ticks; set by the Initilize_ methods.
        /// </summary>
        float mainScale_Horizontal = 10000;
        /// <summary>
        /// Pixel distance between minor ticks, equal to mainScale_Horizontal divided by
        /// subCount_Horizontal.
        /// </summary>
        float subScale_Horizontal = 10000;
        /// <summary>
        /// Ruler value between major ticks, in samples or seconds depending on the mode; major
        /// label n shows step times n.
        /// </summary>
        float step_Horizontal = 10000;
        /// <summary>
        /// Number of minor intervals per major interval: 1, 2 or 5.
        /// </summary>
        int subCount_Horizontal;
        int stringCount;//时间模式下返回的字符长度
        HorizontalRulerMode Hmode;
        VerticalRulerMode Vmode;
        /// <summary>
        /// For horizontal graduations, X is the pixel position and Y the size value (0.4 major, 0.2
        /// minor). Vertical graduations swap the two: X holds the size and Y the offset from the
        /// centre.
        /// </summary>
        public List<VisualGraduation> Graduations_Horizontal { get; private set; } = new List<VisualGraduation>();
        public List<VisualGraduation> Graduations_Vertical { get; private set; } = new List<VisualGraduation>();
        #endregion
        #region
        /// <summary>
        /// 获取或设置横向比例尺的比例
        /// </summary>
        public double HorizontalScale
        {
            get { return scale_Horizontal; }
            set
            {
                //转换值和当前值差值大于10-5
                if (Math.Abs(scale_Horizontal - value) > 0.00001)
                {
                    scale_Horizontal = value;
                    Initialize_Horizontal();
                }
            }
        }
        
        public NAudio.Wave.WaveFormat Format { get; set; }
        /// <summary>
        /// 获取或设置横向比例尺的模式
        /// </summary>
        public HorizontalRulerMode HorizontalMode
        {
            get { return Hmode; }
            set
            {
                if (Hmode != value)
                {
                    Hmode = value;
                    Initialize_Horizontal();
                }
            }
        }
        /// <summary>
        /// 获取或设置纵向比例尺的模式
        /// </summary>
        public VerticalRulerMode VerticalMode
        {
            get { return this.Vmode; }
            set
            {
                // Changing the vertical mode only stores it; nothing is recomputed until the next
                // Calculate_Vertical call.
                if (!Equals(Vmode, value))
                {
                    Vmode = value;
                }
            }
        }
        #endregion
        public void Calculate_Vertical(double scale, int height)
        {
            // Every mode other than Percentage draws the dB ruler.
            if (Vmode == VerticalRulerMode.Percentage)
            {
                this.Calculate_Vertical_Percentage(scale, height);
            }
            else
            {
                this.Calculate_Vertical_DB(scale, height);
            }
        }

        void Calculate_Vertical_DB(double scale, int height)
        {
            // A new list is assigned rather than cleared, so a list a caller obtained earlier
            // keeps its old contents.
            Graduations_Vertical = new List<VisualGraduation>();
            //获取导引数量
            int count = GetStep_Percent(20, height, scale);
            // Pixel distance per division from the centre to the edge. Example: height 200 at
            // scale 1 gives a half height of 100; GetStep_Percent returns 5, so divisions are 20
            // px apart.
            float scaleSize = (float)(height * scale / 2 / count);
            for (int e = 0; e < count; e++)
            {
                float value = scaleSize * e;
                if(e == 0)
                {
                    // The centre line is labelled once with "-Inf." and is not mirrored.
                    Graduations_Vertical.Add(new VisualGraduation(0.2f,value, "-Inf."));
                }
                else
                {
                    // Division e stands for the linear level e/count, for example 0.4 when e is 2
                    // of 5, converted by NYMath.ConvertDB. The label below the centre uses the
                    // negated number.
                    float df = NYMath.ConvertDB((1f / count) * e);
                    Graduations_Vertical.Add(new VisualGraduation(0.2f, value, df.ToString("N1")));
                    df = -df;
                    Graduations_Vertical.Add(new VisualGraduation(0.2f, -value, df.ToString("N1")));
                }
            }
        }
        void Calculate_Vertical_Percentage(double scale, int height)
        {
            Graduations_Vertical = new List<VisualGraduation>();
            //获取导引数量
            int count = GetStep_Percent(20, height, scale);
            float scaleSize = (float)(height * scale / 2 / count);
            //子导引数量
            int xScaleCount = 20 <= scaleSize ? 5 : 2;
            for (int e = 0; e < count; e++)
            {
                float value = scaleSize * e;
                // Since count is 10, 5, 2 or 1, 100/count is exact. With count 5 the labels are 0,
                // 20, 40, 60 and 80; 100 is never reached because e stops before count.
                int intvalue = (100 / count) * e;
                Graduations_Vertical.Add(new VisualGraduation(0.2f, value, intvalue.ToString()));
                for (float xScale = 1; xScale < xScaleCount; xScale++)
                {
                    Graduations_Vertical.Add(new VisualGraduation(0.1f, value + xScale * (scaleSize / xScaleCount), string.Empty));
                }
                // Zero gets a single label, but minor ticks below the centre are still added for e
                // = 0.
                if (e > 0)
                {
                    intvalue = -intvalue;
                    Graduations_Vertical.Add(new VisualGraduation(0.2f, -value, intvalue.ToString()));
                }
                for (float xScale = 1; xScale < xScaleCount; xScale++)
                {
                    Graduations_Vertical.Add(new VisualGraduation(0.1f, -value - xScale * (scaleSize / xScaleCount), string.Empty));
                }
            }
        }
        /// <summary>
        /// 计算比例尺
        /// </summary>
        /// <param name="startPixel"></param>
        /// <param name="width"></param>
        public void Calculate_Horizontal(int startPixel, int width)
        {
            // Works from the cached spacing: it finds where the first visible major tick lands,
            // fills minor ticks to its left, then steps right one major interval at a time until
            // the width is passed.
            Graduations_Horizontal = new List<VisualGraduation>();
            //设置初始大刻度值
            float initValue = 0;
            //获取大刻度数量
            int mainScaleCount = 0;
            if (startPixel > 0)
            {
                // Example: major spacing 100 and startPixel 250 give initValue (100 - 50) % 100 =
                // 50 and mainScaleCount ceil(2.5) = 3. The first visible major tick is therefore
                // at x 50 and labelled step times 3. When startPixel is 300, initValue is 0 and
                // the count is 3.
                initValue = (mainScale_Horizontal - startPixel % mainScale_Horizontal) % mainScale_Horizontal;
                mainScaleCount = (int)Math.Ceiling((double)(startPixel / mainScale_Horizontal));
            }
            //循环创建小刻度
            if (initValue > 0 && initValue >= subScale_Horizontal)
            {
                float scaleSize = initValue - subScale_Horizontal;
                while (scaleSize >= 0)
                {
                    Graduations_Horizontal.Add(new VisualGraduation(scaleSize, 0.2f, string.Empty));
                    scaleSize -= subScale_Horizontal;
                }
            }
            //创建默认数量的刻度
            while (initValue < width)
            {
                float tempScaleSize = step_Horizontal * mainScaleCount;
                Graduations_Horizontal.Add(new VisualGraduation(initValue, 0.4f, GetString_Horizontal(tempScaleSize)));

                mainScaleCount++;

                // When subCount is 1 the two spacings are equal and no minor ticks are drawn.
                if (Math.Abs(subScale_Horizontal - mainScale_Horizontal) >= 0.000001)
                {
                    // Starting at 1 keeps a minor tick from sitting on the major tick.
                    for (float subScale = 1; subScale < subCount_Horizontal; subScale++)
                    {
                        Graduations_Horizontal.Add(new VisualGraduation(initValue + subScale * subScale_Horizontal, 0.2f, string.Empty));
                    }
                }
                initValue += mainScale_Horizontal;
            }
        }
        /// <summary>
        /// 设置标尺位置
        /// </summary>
        public void Initialize_Horizontal()
        {
            // Any mode other than Sample or Second is treated as Time.
            if (Hmode == HorizontalRulerMode.Sample)
            {
                this.Initilize_Sample();
            }
            else if (Hmode == HorizontalRulerMode.Second)
            {
                this.Initilize_Second();
            }
            else
            {
                this.Initilize_Time();
            }
        }
        /// <summary>
        /// 采样数模式初始化
        /// </summary>
        void Initilize_Sample()
        {
            // Takes the first step giving at least 40 px between major ticks; if none does, the
            // last entry stays. Example at 100 samples per pixel: 5000/100 = 50 ≥ 40, so the step
            // is 5000, the major spacing 50 px, the subdivisions 5 and the minor spacing 10 px.
            foreach (int entryStep in table_Sample)
            {
                step_Horizontal = entryStep;
                if ((entryStep / scale_Horizontal) >= 40)
                {
                    break;
                }
            }
            mainScale_Horizontal = (float)(step_Horizontal / scale_Horizontal);
            // Steps of 1 or 2 samples get one or two subdivisions so minor ticks never fall
            // between samples; five subdivisions also need at least 30 px.
            subCount_Horizontal = step_Horizontal > 2 && 30 <= mainScale_Horizontal ? 5 : step_Horizontal > 1 ? 2 : 1;
            subScale_Horizontal = mainScale_Horizontal / subCount_Horizontal;
        }
        /// <summary>
        /// 秒模式初始化
        /// </summary>
        private void Initilize_Second()
        {
            // sizeScale is pixels per second and sizeStep the number of seconds covered by 32 px.
            // At 44100 Hz and 100 samples per pixel this is 441 px/s and 0.0726 s, so 0.1 s is
            // chosen with 44.1 px between major ticks.
            float sizeScale = (float)(this.Format.SampleRate / scale_Horizontal);
            double sizeStep = 32f / sizeScale;
            foreach (double step in table_Sec)
            {
                step_Horizontal = (float)step;
                if (step >= sizeStep)
                {
                    break;
                }
            }
            mainScale_Horizontal = sizeScale * step_Horizontal;
            subCount_Horizontal = 30 <= mainScale_Horizontal ? 5 : 2;
            subScale_Horizontal = mainScale_Horizontal / subCount_Horizontal;
            // Only Second mode sets the decimal count; Time labels are formatted by
            // NYMath.ConvertTime instead.
            stringCount = NYMath.GetPointCount(step_Horizontal);
        }
        private void Initilize_Time()
        {
            float sizeScale = (float)(this.Format.SampleRate / scale_Horizontal);
            // Time mode needs 50 px per major tick, and beyond 20 its table steps by 60, 120, 300,
            // 600, 1200 and 3600.
            double sizeStep = 50f / sizeScale;
            foreach (double step in table_Time)
            {
                step_Horizontal = (float)step;
                if (step >= sizeStep)
                {
                    break;
                }
            }
            mainScale_Horizontal = sizeScale * step_Horizontal;
            subCount_Horizontal = 30 <= mainScale_Horizontal ? 5 : 2;
            subScale_Horizontal = mainScale_Horizontal / subCount_Horizontal;
        }
        /// <summary>
        /// 将值转为字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        string GetString_Horizontal(float value)
        {
            if (Hmode == HorizontalRulerMode.Time)
            {
                // Time labels are built by NYMath.ConvertTime from the value and the current step.
                // Second labels use the decimal count from Initilize_Second. Sample labels are
                // whole numbers.
                return NYMath.ConvertTime(value, step_Horizontal);
            }
            else if (Hmode == HorizontalRulerMode.Second)
            {
                return value.ToString("F" + stringCount.ToString());
            }
            return value.ToString("F0");
        }
        /// <summary>
        /// 获取当前纵向刻度的大刻度
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        int GetStep_Percent(int min, int height, double scale)
        {
            // Returns the first of 10, 5, 2, 1 that leaves at least min pixels per division in
            // half the height, falling back to 1. The result is used as the number of divisions.
            foreach (double entryStep in table_Percent)
            {
                if ((height * scale / 2 / entryStep) >= min)
                {
                    return (int)entryStep;
                }
            }
            return 1;
        }
    }
    class VisualGraduation
    {
        /// <summary>
        /// An immutable record of one tick; see Graduations_Horizontal for how X and Y are read in
        /// each direction.
        /// </summary>
        public VisualGraduation(float x, float y, string text)
        {
            X = x;
            Y = y;
            Text = text;
        }

        public float X { get; }
        public float Y { get; }
        public string Text { get; }
    }
}
