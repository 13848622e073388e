/*
 * Serves as the abstract panel that concrete rulers derive from. It stores the brushes, pens,
 * scale numbers and zoom numbers as plain properties, and declares the conversion methods and
 * PaintScale that each ruler supplies. Setting any property only stores the value, so a caller
 * must run PaintScale to see the change.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Quaneno.Action.Gui.ActionComponent.RulerComponent.Interface;

namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Ruler
{
    public abstract class RulerControl : Panel, IPaintScaleProperty, IScale, IZoomRatio, IPaintScaleMethod
    {

        #region IPaintScaleProperty 成員

        public Brush BackgroundColor { get; set; }

        public Brush StringColor { get; set; }

        public Pen MarginColor { get; set; }

        public Pen ScaleColor { get; set; }

        #endregion

        #region IScale 成員

        /// <summary>
        /// By default the scale starts at value 0, has 10 units and 40 pixels per major tick, and
        /// reaches up to 1000.
        /// </summary>
        public double StartValue { get; set; } = 0;

        public double ValuePerScale { get; set; } = 10;

        public double MaximunValue { get; set; } = 1000;

        public double PixelPerScale { get; set; } = 40;

        public double StartOffset { get; set; } = 0;

        public double EndOffset { get; set; } = 0;

        public double Pivot { get; set; } = 0;

        #endregion

        #region IZoomRatio 成員

        /// <summary>
        /// 代表每單位Scale的縮放值
        /// </summary>
        public double ZoomRatio { get; set; } = 2;

        /// <summary>
        /// 代表目前的縮放值
        /// </summary>
        public double CurrentRatio { get; set; } = 1;

        public int ZoomInLevel { get; set; } = 0;

        public int ZoomOutLevel { get; set; } = 4;

        /// <summary>
        /// HorizontalRulerControl replaces this default of 10 with 7.8125.
        /// </summary>
        public double TimeBase { get; set; } = 10;

        #endregion

        #region IPaintScaleMethod 成員

        /// <summary>
        /// 定義將ruler像素位置轉換為實際值的方法。
        /// </summary>
        /// <param name="Offset"></param>
        /// <returns></returns>
        public abstract double PixelToScaleValue(double Offset);

        /// <summary>
        /// 定義將ruler實際值轉換像素位置的方法。
        /// </summary>
        /// <param name="Offset"></param>
        /// <returns></returns>
        public abstract double ScaleValueToPixel(double Offset);

        /// <summary>
        /// Redraws the ruler from the current properties; HorizontalRulerControl rebuilds its
        /// off-screen buffer here.
        /// </summary>
        public abstract void PaintScale();

        #endregion
        /// <summary>
        /// Sets the styles for double-buffered user painting and gives each ruler its own brushes
        /// and pens: an aquamarine background, black text and ticks, and a ControlDark border.
        /// </summary>
        protected RulerControl()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            BackgroundColor = new SolidBrush(Color.Aquamarine);
            StringColor = new SolidBrush(Color.Black);
            MarginColor = new Pen(SystemColors.ControlDark);
            ScaleColor = new Pen(Color.Black);
        }
    }
}
