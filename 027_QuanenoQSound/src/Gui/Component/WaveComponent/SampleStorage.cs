/*
 * Reduces a list of 16-bit samples to per-pixel drawing data and converts between sample indices
 * and pixels, with scale meaning samples per pixel. CalculateMaxScale must run first with the
 * window width, because it sets MaxScale, which Calculate, the zoom helpers and SampleToPixel
 * compare against. Calculate then sets Remain, the samples left over at an integer max scale,
 * which are spread one per pixel over the leftmost pixels so the whole file fits. PixelToSample
 * and SampleToPixel both apply that same layout. Above one sample per pixel each entry holds the
 * min and max of its block; at or below one, each sample becomes one entry.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    class SampleStorage
    {
        private float _maxScale;
        private int Remain { get; set; }
        #region Properties
        public float MaxScale 
        { 
            get 
            {
                return _maxScale;
            }
            private set 
            {
                if (_maxScale != value)
                {
                    _maxScale = value;
                }
            }
        }

        public float MinScale
        {
            get
            {
                // The smallest scale, one sample per 64 pixels.
                return 1 / 64f;
            }
        }
        public List<VisualSample> SampleList { get; } = new List<VisualSample>();
        public List<short> Samples { get; set; }
        #endregion
        /// <summary>
        /// Divisor that normalises samples to about -1 to 1; -32768 maps to exactly -1.
        /// </summary>
        public int MaxmumAmplitue { get; set; } = 32768;
        /// <summary>
        /// 计算采样数与像素值
        /// </summary>
        /// <param name="width"></param>
        /// <param name="scale"></param>
        /// <param name="startPixel"></param>
        public void Calculate(int width, double scale, int startPixel)
        {
            //清空原有计算结果
            this.SampleList.Clear();
            //验证样本数据数量大于2
            if (this.Samples == null || this.Samples.Count < 2)
            {
                return;
            }
            //当样本数小于窗口宽度不能填充整个窗口时
            this.Remain = (this.Samples.Count < width || scale < this.MaxScale) ? 0
                : (int)((this.Samples.Count - (width - 1) * scale));
            //表示以点的方式进行均匀分布
            int index = this.PixelToSample(startPixel, scale);//计算开始点像素值
            int pixel = 0;
            //当比例在1(含)和最大比例之间
            if (scale > 1)
            {
                #region 绘制图形
                int remain = this.Remain;//剩余
                // Each pass takes (int)scale samples, plus one more while remain lasts. With scale
                // 10 and remain 50, the first 50 blocks hold 11 samples and the rest hold 10.
                while (pixel < width - 1)
                {
                    pixel = this.SampleToPixel(index, scale) - startPixel;
                    int num2_now = (int)scale;
                    if (remain > 0)
                    {
                        num2_now++;
                        remain--;
                    }
                    List<short> c;
                    // Near the end the block is taken from the last num2_now samples, so GetRange
                    // never runs past the list.
                    if ((index + num2_now) > this.Samples.Count)
                    {
                        c = this.Samples.GetRange(this.Samples.Count - num2_now, num2_now);
                    }
                    else
                    {
                        c = this.Samples.GetRange(index, num2_now);
                    }
                    // GetRange returns a new list, so sorting it leaves Samples in order. After
                    // sorting, the first element is the block minimum and the last the maximum.
                    c.Sort();
                    this.SampleList.Add(new VisualSample() { Min = (float)c[0] / this.MaxmumAmplitue,
                        Max = (float)c[c.Count - 1] / this.MaxmumAmplitue,
                        Position = pixel, Index = index });
                    index += num2_now;
                }
                #endregion
            }
            else
            {
                #region 以点的方式绘制
                int index1 = index;
                // At scales of 1 or less one entry is emitted per sample; if the samples do not
                // reach the window edge, the loop stops at the end of the list.
                while (pixel < width - 1 && index1 < this.Samples.Count)
                {
                    float value = (float)this.Samples[index1] / (float)this.MaxmumAmplitue;
                    pixel = this.SampleToPixel(index1, scale) - startPixel;
                    this.SampleList.Add(new VisualSample() { Min = value, Max = value, Position = pixel, Index = index1 });
                    index1++;
                }
                #endregion
            }
        }
        /// <summary>
        /// 计算下一个缩放比例(缩小)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double CalculateScale_ZoomIn(double value)
        {
            // Normally halves the scale. At MaxScale, when the truncated value fails
            // NYMath.Check2, it returns NYMath.Celling of the value instead.
            if (value == this.MaxScale)
            { 
                if (!Util.NYMath.Check2((int)value))
                {
                    return Util.NYMath.Celling(value);
                }
            }
            return value / 2;
        }
        /// <summary>
        /// 计算下一个缩放比例(放大)
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double CalculateScale_ZoomOut(double value)
        {
            // Doubles the scale, capped at MaxScale: with MaxScale 10, 8 becomes 16 and is
            // returned as 10.
            value *= 2;
            //转换后的值是否大于最大比例
            if (value >= this.MaxScale)
            {
                return this.MaxScale;
            }
            return value;
        }
        /// <summary>
        /// 获取比例计算结果
        /// </summary>
        /// <returns></returns>
        public double CalculateScale(double value)
        {
            //当参数大于最大比例时，返回最大比例
            if (value >= this.MaxScale)
            {
                return this.MaxScale;
            }
            else if(value > 1)
            {
                value = Util.NYMath.Celling(value);
                if (!Util.NYMath.Check2((int)value))
                {
                    value = Util.NYMath.Celling(value);
                }
            }
            if (value >= this.MaxScale)
            { 
                return this.MaxScale;
            }
            return value;
        }
        /// <summary>
        /// 获取最大比例尺
        /// </summary>
        /// <param name="width">当前窗口宽度</param>
        /// <returns>得到的最大比例尺</returns>
        public float CalculateMaxScale(int width)
        {
            //X = Z / (Y -1) 求出当前窗体需要最大比例尺
            float value = (float)this.Samples.Count / (float)(width - 1);
            //验证最大比例尺是否小于1，即当前窗口大于音频长度
            if (value < 1f)
            {
                float n = 1;
                // Halves from 1 until reaching the value, giving the largest power-of-two fraction
                // not above it: 0.3 gives 1, 0.5, 0.25, so 0.25. It is then floored at MinScale.
                for (; n > value; n /= 2)
                {
                }
                //以1/64为最小，即当前窗口超过64倍音频长度后不再显示
                n = n >= MinScale ? n : MinScale;
                this.MaxScale = n;

            }
            else
            {
                // Truncation drops the fraction, as in 10.05 becoming 10; the samples this leaves
                // over become Remain in Calculate.
                this.MaxScale = (int)value;
            }
            return this.MaxScale;
        }
        /// <summary>
        /// 获取给定像素的样本值
        /// </summary>
        /// <param name="pixel"></param>
        /// <returns></returns>
        public int PixelToSample(int pixel,double scale)
        {
            // Adds one extra sample per pixel for the first Remain pixels. With scale 10 and
            // Remain 50, pixel 20 gives 200 + 20 = 220 and pixel 100 gives 1000 + 50 = 1050. The
            // result is clamped to the last index.
            int sampleIndex = (int)((double)pixel * scale);
            if (this.Remain > 0)
            {
                if (pixel < this.Remain)
                {
                    sampleIndex += pixel;
                }
                else
                {
                    sampleIndex += this.Remain;
                }
            }
            if (sampleIndex < this.Samples.Count)
            {
                return sampleIndex;
            }
            return this.Samples.Count - 1;
        }
        /// <summary>
        /// 获取给定样本索引的像素值
        /// </summary>
        /// <param name="sampleIndex"></param>
        /// <returns></returns>
        public int SampleToPixel(int sampleIndex, double scale)
        {
            // A non-positive scale or missing samples map every index to pixel 0.
            if (scale <= 0 || this.Samples == null)
            {
                return 0;
            }
            //验证比例尺是否是最大比例
            if (scale == this.MaxScale && Remain > 0)
            {
                //采样点索引大于等于采样总量-1
                if (sampleIndex >= this.Samples.Count - 1)
                {
                    // The last sample is pushed one pixel right. In the 10050-sample example,
                    // index 10049 gives 999 + 1 = 1000, which is the last pixel of a 1001-wide
                    // window.
                    return (int)((sampleIndex - (double)this.Remain) / scale) + 1;
                }
                int index = this.Remain * (int)scale + this.Remain;
                if (sampleIndex < index)
                {
                    return (int)(sampleIndex / (scale + 1));
                }
                return (int)((sampleIndex - (double)this.Remain) / scale);
            }
            // At other scales above 1 the last sample is rounded up so it gets its own pixel.
            if (scale > 1 && sampleIndex >= this.Samples.Count - 1)
            {
                return (int)Math.Ceiling(sampleIndex / scale);
            }

            return (int)(sampleIndex / scale);
        }
        /// <summary>
        /// 获取给定比例下窗口的最大像素点
        /// </summary>
        /// <param name="scale">比例尺</param>
        /// <returns></returns>
        public int GetMaxPixel(double scale)
        {
            // Computes the pixel of the last sample. Above scale 1 it is rounded up, with one
            // added at MaxScale; at or below 1 it is truncated. Example: 1001 samples at scale 0.5
            // give 2000.
            double value = (this.Samples.Count - 1) / scale;
            double e = value;
            if (scale > 1)
            {
                value = Math.Ceiling(value);
                if (MaxScale == scale)
                    value += 1;
                return (int)value;
            }
            return (int)e;
        }
    }
    class VisualSample
    {
        /// <summary>
        /// Each access creates a new instance with Max and Min at -2 and Position and Index at -1.
        /// </summary>
        public static VisualSample Empty { get { return new VisualSample();} }
        /// &lt;summary&gt; 
        /// 返回对象哈希值。 
        /// &lt;/summary&gt; 
        /// &lt;returns&gt; 
        /// 对象的哈希值。 
        /// &lt;/returns&gt; 
        /// &lt;filterpriority&gt;2&lt;/filterpriority&gt; 
        public override int GetHashCode()
        {
            // The hash is the product Max × Min × Position × 1000, truncated to an int.
            return (int)(Max * Min * Position * 1000);
        }
        /// &lt;summary&gt; 
        /// 确定指定的 &lt;see cref="T:System.Object"/&gt; 是否等于当前的 &lt;see cref="T:System.Object"/&gt;。 
        /// &lt;/summary&gt; 
        /// &lt;param name="obj"&gt;要与当前 &lt;see cref="T:System.Object"/&gt; 进行比较的 &lt;see cref="T:System.Object"/&gt;。&lt;/param&gt;
        /// &lt;returns&gt; 
        /// 如果指定的 &lt;see cref="T:System.Object"/&gt; 等于当前的 &lt;see cref="T:System.Object"/&gt;，则为 true；否则为 false。 
        /// &lt;/returns&gt; 
        /// &lt;filterpriority&gt;2&lt;/filterpriority&gt; 
        public override bool Equals(object obj)
        {
            // Equality compares the hash first, then Max within 1e-7, Min within 1e-6 and Position
            // exactly. Index is not compared.
            if (null == obj || obj.GetType() != GetType())
            {
                return false;
            }
            VisualSample s2 = (VisualSample)obj;
            //验证哈希值
            if (GetHashCode() != s2.GetHashCode())
            {
                return false;
            }
            //验证值
            if (Math.Abs(Max - s2.Max) > 0.0000001 || Math.Abs(Min - s2.Min) > 0.000001 || Position != s2.Position)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取或设置最大值或起始值
        /// </summary>
        public float Max { get; set; } = -2;
        /// <summary>
        /// 获取或设置最小值或结束值
        /// </summary>
        public float Min { get; set; } = -2;
        /// <summary>
        /// 获取或设置 X 坐标位置
        /// </summary>
        public int Position { get; set; } = -1;
        /// <summary>
        /// 获取或设置采样索引
        /// </summary>
        public int Index { get; set; } = -1;
    }
}
