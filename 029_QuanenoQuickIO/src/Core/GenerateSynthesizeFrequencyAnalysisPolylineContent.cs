/*
 * Builds a clipped canvas holding one yellow polyline that plots a float spectrum against a
 * horizontal frequency ruler and a vertical level ruler. Convert takes four bound values: the
 * spectrum, the control size, a linear flag and the sample rate. It picks the linear or the
 * logarithmic horizontal ruler given at construction, maps each bin to pixels and returns a new
 * canvas. Invalid inputs, a control with no room left inside the ruler margins, or an exception
 * while drawing return the default canvas given to the base constructor.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Util;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 生成有合成的频谱坐标图
    /// </summary>
    internal class GenerateSynthesizeFrequencyAnalysisPolylineContent : AbstractCanvasContent
    {
        /// <summary>
        /// 数据
        /// </summary>
        protected float[] Collection { get; private set; }

        /// <summary>
        /// 大小
        /// </summary>
        protected Size Size { get; private set; }

        /// <summary>
        /// 是否是线性
        /// </summary>
        protected bool LinearView { get; private set; }

        /// <summary>
        /// 水平标尺属性
        /// </summary>
        protected NonLinear_RulerProperties HRulerProperties { get; private set; }

        /// <summary>
        /// 线性水平标尺属性
        /// </summary>
        protected NonLinear_RulerProperties HRulerLinearProperties { get; }

        /// <summary>
        /// 非线性水平标尺属性
        /// </summary>
        protected NonLinear_RulerProperties HRulerLogProperties { get; }

        /// <summary>
        /// 垂直标尺属性
        /// </summary>
        protected NonLinear_RulerProperties VRulerProperties { get; }

        /// <summary>
        /// 采样率
        /// </summary>
        protected int SampleRate { get; private set; }

        /// <summary>
        /// 创建 <see cref="GenerateSynthesizeFrequencyAnalysisPolylineContent" /> 的新实例
        /// </summary>
        /// <param name="hRulerLinearProperties"></param>
        /// <param name="hRulerLogProperties"></param>
        /// <param name="vRulerProperties"></param>
        public GenerateSynthesizeFrequencyAnalysisPolylineContent(NonLinear_RulerProperties hRulerLinearProperties, NonLinear_RulerProperties hRulerLogProperties, NonLinear_RulerProperties vRulerProperties)
            : base(4, new QuanenoCanvas())
        {
            HRulerLinearProperties = hRulerLinearProperties;
            HRulerLogProperties = hRulerLogProperties;
            VRulerProperties = vRulerProperties;
            return;
        }

        /// <summary>
        /// [IMultiValueConverters]获取转变后的值
        /// </summary>
        /// <param name="values">来源数据，IEnumerable<Single>和需要控件的Size值和是否线性值和采样率</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Every type test is exact, so the spectrum must be a float array and not another
            // float sequence, and the sample rate must be a boxed int.
            if (!VerifyValues(values) || values[0].GetType() != typeof(float[]) || values[1].GetType() != typeof(Size) || values[2].GetType() != typeof(bool) || values[3].GetType() != typeof(int))
            {
                return DefaultValue;
            }

            Collection = (float[])values[0];
            Size = (Size)values[1];
            LinearView = (bool)values[2];
            SampleRate = (int)values[3];

            //是否是线性
            HRulerProperties = LinearView ? HRulerLinearProperties : HRulerLogProperties;

            // Rejects a width or height that does not exceed the ruler margins, compared after
            // rounding to four decimals, so the drawable span used as a numerator in the mappings
            // below stays positive.
            if (Size.IsEmpty || Math.Round(HRulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0 || Math.Round(VRulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0)
            {
                return DefaultValue;
            }

            // Any exception while building the shapes falls back to the default canvas instead of
            // reaching the binding.
            try
            {
                //坐标图容器控件
                QuanenoCanvas canvas = new();
                //设置一个矩形为Clip，限定绘图的范围
                canvas.SetValue(UIElement.ClipProperty, new RectangleGeometry(new Rect(new Point(HRulerProperties.StartOffset, VRulerProperties.EndOffset), new Point(Size.Width - HRulerProperties.EndOffset, Size.Height - VRulerProperties.StartOffset))));

                //生成多个点
                PointCollection points = [];
                for (int i = 0; i < Collection.Length; i++)
                {
                    //当前点的横坐标
                    double horizonX;
                    // In the log branch, bin i is read as frequency i / (Length - 1) * SampleRate
                    // / 2, so bins run from 0 up to half the sample rate; with 1025 bins at 48000,
                    // bin 512 is 12000. Frequencies at or above Minimum are placed by their log10
                    // distance from Minimum, where the divisions by 10 cancel in each difference.
                    // With Minimum 20, Maximum 20000 and 600 px of span there are 3 decades of 200
                    // px each, so 200 Hz lands 200 px right of StartOffset.
                    if (!LinearView)
                    {
                        //坐标是对数制
                        horizonX = (double)i / (Collection.Length - 1) * SampleRate / 2;

                        // Bins below the ruler minimum collapse onto the left edge. Frequencies
                        // rise with i, so every earlier point is also one of these bins, and
                        // removing the first point before adding the new one keeps only the latest
                        // sub-minimum bin, pinned at StartOffset, as the start of the line.
                        if (horizonX < HRulerProperties.Minimum)
                        {
                            if (points.Count != 0)
                            {
                                points.RemoveAt(0);
                            }

                            horizonX = HRulerProperties.StartOffset;
                        }
                        else
                        {
                            //对数制坐标横轴尺寸除以（最大值和最小值的10为底的对数相减）
                            horizonX = HRulerProperties.StartOffset + (Size.Width - HRulerProperties.TotalOffset) / (Math.Log10(HRulerProperties.Maximum / 10) - Math.Log10(HRulerProperties.Minimum / 10)) * (Math.Log10(horizonX / 10) - Math.Log10(HRulerProperties.Minimum / 10));
                        }
                    }
                    else
                    {
                        //坐标是线性的
                        horizonX = (double)(i * HRulerProperties.Maximum) / Collection.Length;

                        //筛选掉那些超出偏移的数据
                        if (horizonX < HRulerProperties.Minimum)
                        {
                            // In the linear branch, bin i is read as i * Maximum / Length. Bins
                            // below Minimum are dropped here instead of being pinned, and the
                            // remaining bins are scaled linearly between Minimum and Maximum.
                            continue;
                        }
                        //横坐标尺寸除以（最大值和最小值相减）
                        horizonX = HRulerProperties.StartOffset + (Size.Width - HRulerProperties.TotalOffset) / (HRulerProperties.Maximum - HRulerProperties.Minimum) * (horizonX - HRulerProperties.Minimum);
                    }

                    //避免画出边线画出一半线条
                    if (i == Collection.Length - 1)
                    {
                        // The last bin is placed on the right edge of the plot area whatever its
                        // computed position, so the line always reaches the end of the ruler.
                        horizonX = Size.Width - HRulerProperties.EndOffset;
                    }
                    //当前点的纵坐标
                    double verticalY = VRulerProperties.EndOffset + (Size.Height - VRulerProperties.TotalOffset) / (VRulerProperties.Maximum - VRulerProperties.Minimum) * (VRulerProperties.Maximum - Collection[i]);
                    // Levels map from top to bottom, with Maximum at EndOffset and Minimum at the
                    // bottom margin. With a level range of 0 to -100 and 400 px of span, a bin at
                    // -25 lies 100 px below EndOffset. Levels outside the range fall outside the
                    // clip rectangle and are cut off.
                    points.Add(new Point(horizonX, verticalY));
                }

                // The one-pixel aliased stroke draws without anti-aliased edges. The point
                // collection is assigned only after it is fully built, and the polyline is the
                // canvas's only child.
                var polyline = new System.Windows.Shapes.Polyline();
                polyline.SetValue(System.Windows.Shapes.Shape.StrokeProperty, Brushes.Yellow);
                polyline.SetValue(System.Windows.Shapes.Shape.StrokeThicknessProperty, 1.0);
                polyline.SetValue(System.Windows.Shapes.Shape.StrokeMiterLimitProperty, 1.0);
                polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                polyline.SetValue(System.Windows.Shapes.Polyline.PointsProperty, points);

                canvas.Children.Add(polyline);
                return canvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
