/*
 * Converts color points, a selected address range and a control size into a horizontal
 * LinearGradientBrush. Each color point becomes a gradient stop at its position within the
 * selection. Invalid input, an empty size or any exception yields the default transparent brush.
 */
using Quaneno.Quick_IO.Core;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// 轮编辑背景转换器
    /// </summary>
    internal class TakeTurnEditBackgroundConverter : IMultiValueConverters<SolidColorBrush>
    {
        /// <summary>
        /// 色标点集合
        /// </summary>
        protected ObservableCollection<ColorPoint> ColorPoints { get; private set; }
        /// <summary>
        /// 选中区域对象
        /// </summary>
        protected Selected Selected { get; private set; }
        /// <summary>
        /// 控件大小
        /// </summary>
        protected Size Size { get; private set; }


        /// <summary>
        /// 轮编辑背景转换器
        /// </summary>
        public TakeTurnEditBackgroundConverter() : base(3, Brushes.Transparent)
        {
        }
        /// <summary>
        /// Expects exactly three values, in this order: the color point collection, the Selected
        /// range and the Size. Each is checked for its exact runtime type before any cast.
        /// </summary>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if(!VerifyValues(values)||values[0].GetType()!=typeof(ObservableCollection<ColorPoint>)||values[1].GetType()!=typeof(Selected)||values[2].GetType()!=typeof(Size))
                {
                    return DefaultValue;
                }
                ColorPoints=(ObservableCollection<ColorPoint>)values[0];
                Selected=(Selected)values[1];
                Size=(Size)values[2];
                // An empty size means the layout has not measured the control yet.
                if(Size.IsEmpty)
                {
                    return DefaultValue;
                }
                //线性渐变画笔
                LinearGradientBrush linearGradientBrush=new LinearGradientBrush();
                //设置渐变的起始点和结束点(相对整个控件)
                linearGradientBrush.SetValue(LinearGradientBrush.StartPointProperty, new Point(0, 0));
                // The start and end points are relative to the brush area, so offsets from 0 to 1
                // run across the full control width.
                linearGradientBrush.SetValue(LinearGradientBrush.EndPointProperty, new Point(1, 0));
                //创建渐变循环体
                RGBColor resultRGBColor=null;//结果色标
                // Each point adds a stop at (Sample - StartAddress) / Length. For example, start
                // 1000 with length 2000 puts sample 1500 at 0.25. When the previous point has
                // GradualChange false, a stop in that previous color is first added at the same
                // offset. This makes a hard edge, so the previous color holds right up to the
                // point instead of blending into it.
                foreach(ColorPoint colorPoint in ColorPoints)
                {
                    //生成渐变间隔
                    if(resultRGBColor!=null)
                    {
                        //连续转换必须置的索引
                        linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(resultRGBColor.Red.Value, resultRGBColor.Green.Value, resultRGBColor.Blue.Value), (colorPoint.Sample.Value - Selected.StartAddress) / (double)Selected.Length));
                    }
                    //必须置的索引
                    linearGradientBrush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb(colorPoint.RGBColor.Red.Value, colorPoint.RGBColor.Green.Value, colorPoint.RGBColor.Blue.Value), (colorPoint.Sample.Value - Selected.StartAddress) / (double)Selected.Length));
                    //生成下次渐变范围
                    resultRGBColor=colorPoint.GradualChange.Value?null: colorPoint.RGBColor;
                }
                return linearGradientBrush;
            }
            catch
            {
                // Any exception thrown while building the stops falls back to the transparent
                // DefaultValue.
                return DefaultValue;
            }
        }
    }
}
