/*
 * A base panel for rulers that holds the scale state and the drawing colours that subclasses
 * share. The scale state covers the start value, offsets, value and pixels per scale, and the zoom
 * values. Subclasses supply PaintScale and the conversions between pixels and values.
 * HorizontalRulerControl reads these properties while drawing and replaces the TimeBase and
 * ValuePerScale defaults in its constructor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// 刻度绘制属性
    /// </summary>
    public abstract class RulerControl : Panel, IPaintScaleProperty, IScale, IZoomRatio, IPaintScaleMethod
    {
        /// <summary>
        /// Conversions between a pixel offset and a scale value are left to each subclass.
        /// </summary>
        public abstract double PixelToScaleValue(double Offset);

        public abstract double ScaleValueToPixel(double Offset);

        /// <summary>
        /// Subclasses render the ruler here from the properties below, so those properties should
        /// be set first.
        /// </summary>
        public abstract void PaintScale();

        /// <summary>
        /// 开始值
        /// </summary>
        public double StartValue { get; set; }

        /// <summary>
        /// 开始偏移值
        /// </summary>
        public double StartOffset { get; set; }

        /// <summary>
        /// 结束偏移值
        /// </summary>
        public double EndOffset { get; set; }

        public double Pivot { get; set; }

        /// <summary>
        /// 缩放等级
        /// </summary>
        public int ZoomInLevel { get; set; }

        /// <summary>
        /// 背景颜色
        /// </summary>
        public Brush BackgroundColor { get; set; }

        /// <summary>
        /// 文字颜色
        /// </summary>
        public Brush StringColor { get; set; }

        /// <summary>
        /// 边框颜色
        /// </summary>
        public Pen MarginColor { get; set; }

        /// <summary>
        /// 刻度颜色
        /// </summary>
        public Pen ScaleColor { get; set; }


        /// <summary>
        /// 每个刻度间相差之时间
        /// </summary>
        public double ValuePerScale { get; set; } = 10;

        /// <summary>
        /// 最大时间
        /// </summary>
        public double MaximunValue { get; set; } = 1000;

        /// <summary>
        /// 每单位刻度宽度
        /// </summary>
        public double PixelPerScale { get; set; } = 40;

        /// <summary>
        /// 存放缩放级数
        /// </summary>
        public double ZoomRatio { get; set; } = 2;

        /// <summary>
        /// 缩放级数
        /// </summary>
        public double CurrentRatio { get; set; } = 1;

        public int ZoomOutLevel { get; set; } = 4;

        public double TimeBase { get; set; } = 10;

        /// <summary>
        /// Sets user-drawn, double-buffered painting with a redraw on resize. It also sets default
        /// brushes and pens, so a subclass can draw before any colours are assigned.
        /// </summary>
        public RulerControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            BackgroundColor=new SolidBrush(Color.Aquamarine);
            StringColor=new SolidBrush(Color.Black);
            MarginColor=new Pen(SystemColors.ControlDark);
            ScaleColor = new Pen(Color.Black);
        }
    }


}
