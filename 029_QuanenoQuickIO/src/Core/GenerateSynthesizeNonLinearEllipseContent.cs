/*
 * Builds a canvas of 8-pixel white dots, one for each node in the bound collection. Each dot is
 * placed by its node's Sample against the horizontal ruler and its Level against the vertical
 * ruler. Each dot carries its node in Tag and forwards mouse enter, move and leave to the shared
 * EllipseAction, which has Clear called on it before any dot is built. Invalid inputs, or a size
 * too small for the ruler margins, return the default canvas.
 */
using System;
using Quaneno.Audio.Telrevan;
using System.Windows;
using Quaneno.Quick_IO.Gui;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using Quaneno.Quick_IO.Util;
using System.Collections.ObjectModel;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 生成使用非线性方式显示的Bezier控制点
    /// </summary>
    internal class GenerateSynthesizeNonLinearEllipseContent : AbstractCanvasContent
    {
        /// <summary>
        /// 信息集合
        /// </summary>
        protected ObservableCollection<TelrevanNode> Collection { get; private set; }

        /// <summary>
        /// 大小
        /// </summary>
        protected Size Size { get; private set; }

        /// <summary>
        /// 垂直标尺属性
        /// </summary>
        protected Linear_RulerProperties VRulerProperties { get; }

        /// <summary>
        /// 水平标尺属性
        /// </summary>
        protected Linear_RulerProperties HRulerProperties { get; }

        /// <summary>
        /// 椭圆动作
        /// </summary>
        protected EllipseAction EllipseAction { get; }

        /// <summary>
        /// 创建 <see cref="GenerateSynthesizeNonLinearEllipseContent" /> 的新实例
        /// </summary>
        /// <param name="ellipseAction">椭圆动作</param>
        /// <param name="hRulerProperties">水平尺</param>
        /// <param name="vRulerProperties">垂直尺</param>
        public GenerateSynthesizeNonLinearEllipseContent(EllipseAction ellipseAction,Linear_RulerProperties hRulerProperties, Linear_RulerProperties vRulerProperties)
            : base(2, new QuanenoCanvas())
        {
            HRulerProperties = hRulerProperties;
            VRulerProperties = vRulerProperties;
            EllipseAction = ellipseAction;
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
            // Needs exactly an ObservableCollection<TelrevanNode> and a Size; a derived collection type
            // fails the exact type test.
            if (!VerifyValues(values) || values[0].GetType() != typeof(ObservableCollection<TelrevanNode>) || values[1].GetType() != typeof(Size))
            {
                return DefaultValue;
            }

            Collection = (ObservableCollection<TelrevanNode>)values[0];
            Size = (Size)values[1];
            // A control no larger than the ruler margins, compared to four decimals, has no
            // drawable span, so it returns before anything is placed.
            if (Size.IsEmpty || Math.Round(HRulerProperties.TotalOffset - Size.Width, 4, MidpointRounding.AwayFromZero) >= 0 || Math.Round(VRulerProperties.TotalOffset - Size.Height, 4, MidpointRounding.AwayFromZero) >= 0)
            {
                return DefaultValue;
            }

            // Clear is called only after the inputs pass validation, so a rejected update leaves
            // the EllipseAction as the previous call left it.
            EllipseAction.Clear();

            QuanenoCanvas canvas = new();

            // 生成控制点
            foreach (TelrevanNode node in Collection)
            {
                // 求得当前的椭圆的横坐标
                double left = HRulerProperties.StartOffset + (Size.Width - HRulerProperties.TotalOffset) / (HRulerProperties.Maximum - HRulerProperties.Minimum) * (node.Sample - HRulerProperties.Minimum);
                // 求得当前的椭圆的纵坐标
                double top = VRulerProperties.EndOffset + (Size.Height - VRulerProperties.TotalOffset) / (VRulerProperties.Maximum - VRulerProperties.Minimum) * (VRulerProperties.Maximum - node.Level);

                // Positions use the same linear mapping as the rulers. With a Sample range of 0 to
                // 100 over 500 px, Sample 20 lies 100 px right of StartOffset, and the Level
                // Maximum sits at EndOffset at the top.
                Ellipse nonLinearEllipse = new()
                {
                    Width = 8,
                    Height = 8,
                    Fill = Brushes.White,
                };
                // 设置当前的椭圆的Margin属性
                nonLinearEllipse.SetValue(Canvas.LeftProperty, left - nonLinearEllipse.Width / 2);
                // Subtracting half the width and half the height centres the dot on the mapped
                // point, so a point at (150, 80) gives Left 146 and Top 76.
                nonLinearEllipse.SetValue(Canvas.TopProperty, top - nonLinearEllipse.Height / 2);

                //使指定元素在进行图形呈现时在一个平面中显式呈现其边缘。
                nonLinearEllipse.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

                //设置对应的节点
                nonLinearEllipse.SetValue(FrameworkElement.TagProperty, node);
                // Each handler closes over its own dot, so the EllipseAction receives the exact
                // element under the mouse, and through its Tag the node. Enter and move both
                // report focus.
                nonLinearEllipse.MouseMove += (sender, args) => EllipseAction.MouseFocus(nonLinearEllipse);
                nonLinearEllipse.MouseEnter += (sender, args) => EllipseAction.MouseFocus(nonLinearEllipse);
                nonLinearEllipse.MouseLeave += (sender, args) => EllipseAction.MouseLeave(nonLinearEllipse);

                canvas.Children.Add(nonLinearEllipse);
            }

            // A new canvas with new dots is returned on every successful call, and dots from
            // earlier calls are not reused.
            return canvas;
        }
    }
}
