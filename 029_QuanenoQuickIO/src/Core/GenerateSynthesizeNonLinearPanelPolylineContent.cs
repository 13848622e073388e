/*
 * Draws one yellow polyline through the nodes of a bound collection, mapped to pixels with linear
 * rulers and optionally smoothed. Convert takes two node collections, the control size and a
 * NonLinearType, and the EllipseAction's IsNullMove flag picks which collection is drawn. The
 * mapped points then go through cubic Bezier smoothing, through cubic spline smoothing with
 * clamping to the plot area, or are used as they are. Invalid inputs, or a control too small for
 * the ruler margins, return the default canvas.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Telrevan;
using System.Windows;
using Quaneno.Quick_IO.Gui;
using System.Windows.Shapes;
using System.Windows.Media;
using Quaneno.Quick_IO.Util;
using System.Collections.ObjectModel;
using Quaneno.Core;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 生成使用非线性方式显示的控制点外接线
    /// </summary>
    internal class GenerateSynthesizeNonLinearPanelPolylineContent : AbstractCanvasContent
    {
        /// <summary>
        /// 椭圆动作
        /// </summary>
        protected EllipseAction EllipseAction { get; }
        /// <summary>
        /// 信息
        /// </summary>
        protected ObservableCollection<TelrevanNode> Collection { get; private set; }

        /// <summary>
        /// 大小
        /// </summary>
        protected Size Size { get; private set; }

        /// <summary>
        /// 非线性类型
        /// </summary>
        protected NonLinearType NonLinearType { get; private set; }

        /// <summary>
        /// 水平标尺属性
        /// </summary>
        protected Linear_RulerProperties HRulerProperties { get; }

        /// <summary>
        /// 垂直标尺属性
        /// </summary>
        protected Linear_RulerProperties VRulerProperties { get; }

        /// <summary>
        /// 创建 <see cref="GenerateSynthesizeNonLinearPanelPolylineContent" /> 的新实例
        /// </summary>
        /// <param name="ellipseAction">椭圆动作</param>
        /// <param name="hRulerProperties">水平尺</param>
        /// <param name="vRulerProperties">垂直尺</param>
        public GenerateSynthesizeNonLinearPanelPolylineContent(EllipseAction ellipseAction, Linear_RulerProperties hRulerProperties, Linear_RulerProperties vRulerProperties) : base(4, new QuanenoCanvas())
        {
            EllipseAction = ellipseAction;
            HRulerProperties = hRulerProperties;
            VRulerProperties = vRulerProperties;
        }

        /// <summary>
        /// [IMultiValueConverters]获取转变后的值
        /// </summary>
        /// <param name="values">来源数据，IEnumerable<TelrevanNode>和需要控件的Size值、背景图</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The third value only has to be some enum type before it is cast to NonLinearType.
            // Both collections must be exactly ObservableCollection<TelrevanNode>, even the one
            // that is not drawn.
            if (!VerifyValues(values) || values[0].GetType() != typeof(ObservableCollection<TelrevanNode>) || values[1].GetType() != typeof(Size) || !values[2].GetType().IsEnum || values[3].GetType() != typeof(ObservableCollection<TelrevanNode>))
            {
                return DefaultValue;
            }

            // When IsNullMove is true the first collection is drawn, otherwise the fourth; both
            // are validated either way.
            Collection = (ObservableCollection<TelrevanNode>)(EllipseAction.IsNullMove ? values[0] : values[3]);
            Size = (Size)values[1];
            NonLinearType = (NonLinearType)values[2];

            // The size must exceed the ruler offsets after rounding to four decimals, which keeps
            // the drawable span used in the mapping below positive.
            if (Size.IsEmpty || Math.Round(HRulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0 || Math.Round(VRulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0)
            {
                return DefaultValue;
            }

            QuanenoCanvas canvas = new();

            // 生成这些点（Bezier控制点）
            PointCollection points = [];
            // The mapping places the Sample Minimum at StartOffset and the Level Maximum at
            // EndOffset. With a level range of 0 to 1 over 300 px, Level 0.5 lands 150 px below
            // EndOffset.
            foreach (TelrevanNode node in Collection)
            {
                // 求得当前的控制点的横坐标
                double horizonX = HRulerProperties.StartOffset + (Size.Width - HRulerProperties.TotalOffset) / (HRulerProperties.Maximum - HRulerProperties.Minimum) * (node.Sample - HRulerProperties.Minimum);
                // 求得当前的椭圆的纵坐标
                double verticalY = VRulerProperties.EndOffset + (Size.Height - VRulerProperties.TotalOffset) / (VRulerProperties.Maximum - VRulerProperties.Minimum) * (VRulerProperties.Maximum - node.Level);
                // 求得当前的控制点，点于点的间隔相等
                points.Add(new Point(horizonX, verticalY));
            }

            // The two smoothing branches read points[0] and the last point, so an empty collection
            // returns the default value before reaching them; this method has no catch block.
            if (points.Count == 0 && (NonLinearType == NonLinearType.CubicBezier || NonLinearType == NonLinearType.CubicSpline))
            {
                return DefaultValue;
            }
            // For a type other than the two smoothed ones, an empty collection is not rejected and
            // produces a polyline with no points.
            PointCollection results;
            // The Bezier output from GuiCalculateUtil is bracketed by the original first and last
            // mapped points, so the curve starts and ends exactly on the end nodes.
            if (NonLinearType == NonLinearType.CubicBezier)
            {
                // 修改为三次贝塞尔插值，计算贝塞尔点的平滑位置
                results = GuiCalculateUtil.SynthesizeBezierPoint(points);
                // 保证第一个点均在坐标系范围内
                results.Insert(0, points[0]);
                // 保证最后一个点均在坐标系范围内
                results.Add(points[points.Count - 1]);
            }
            else if (NonLinearType == NonLinearType.CubicSpline)
            {
                // 修改为三次样条插值，计算贝塞尔点的平滑位置
                results = GuiCalculateUtil.SynthesizeCubicPoint(points);
                //1.首先找出所有合成点的集合。
                //2.根据集合中的X最小值和X最大值对点变化集合进行上下限控制
                //3.确保该合成点的集合没有超出绘图的区域

                PointCollection collection = [];
                // 保证第一个点均在坐标系范围内
                collection.Insert(0, points[0]);
                // Each spline point is limited to the plot rectangle, so overshoot between nodes
                // flattens against the border. In a 400 px high control with a vertical EndOffset
                // of 20 and StartOffset of 30, a Y of 5 becomes 20 and a Y of 390 becomes 370.
                foreach (Point result in results)
                {
                    double horizonX = result.X;
                    double verticalY = result.Y;

                    //关键步骤，作为闭合曲线的计算
                    if (horizonX < HRulerProperties.StartOffset)
                    {
                        horizonX = HRulerProperties.StartOffset;
                    }
                    if (horizonX > Size.Width - HRulerProperties.EndOffset)
                    {
                        horizonX = Size.Width - HRulerProperties.EndOffset;
                    }
                    //关键步骤，作为折线的计算
                    if (verticalY < VRulerProperties.EndOffset)
                    {
                        verticalY = VRulerProperties.EndOffset;
                    }
                    if (verticalY > Size.Height - VRulerProperties.StartOffset)
                    {
                        verticalY = Size.Height - VRulerProperties.StartOffset;
                    }

                    collection.Add(new Point(horizonX, verticalY));
                }
                // 保证最后一个点均在坐标系范围内
                collection.Add(points[points.Count - 1]);
                // The original end points are added without clamping, as in the Bezier branch, so
                // the line still starts and ends on the first and last nodes.
                results = collection;
            }
            else
            {
                // 保持原有
                results = points;
            }

            // The canvas gets no clip geometry, and only the spline branch limits its points to
            // the plot area.
            var polyline = new Polyline();
            polyline.SetValue(Shape.StrokeProperty, Brushes.Yellow);
            polyline.SetValue(Shape.StrokeThicknessProperty, 1.0);
            polyline.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
            polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            polyline.SetValue(Polyline.PointsProperty, results);

            canvas.Children.Add(polyline);
            return canvas;
        }
    }
}
