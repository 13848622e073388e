/*
 * Defines small data holders for the ruler and graph components. Most of them are plain
 * auto-properties whose defaults come from initializers or constructors, and none of them validate
 * their values. BorderDisplay is the one type with behaviour. Its side setters keep All in step
 * with the four sides and raise ValueChanged, and HorizontalRulerControl listens to that event to
 * repaint its border. A second namespace holds the event arguments that carry color marks for a
 * QColor control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Quaneno.Action.Gui.ActionComponent;

namespace Quaneno.Action.Gui.ActionComponent
{
    /// <summary>
    /// A span of doubles. Nothing makes Start come before End, so Offset can be negative:
    /// Range(2.5, 10) gives 7.5, but Range(10, 2.5) gives -7.5.
    /// </summary>
    public class Range
    {
        /// <summary>
        /// Both ends start at -1, so a default Range has Offset 0.
        /// </summary>
        public Range()
        {
            Start = -1;
            End = -1;
        }

        public Range(double Start, double End)
        {
            this.Start = Start;
            this.End = End;
        }

        public double Start { get; set; }
        public double End { get; set; }
        public double Offset { get => End - Start; }
    }

    public class IntegralRange
    {
        public int Start { get; set; }
        public int End { get; set; }
    }

    /// <summary>
    /// Starts as 1/1, which is no scaling.
    /// </summary>
    public class ZoomRatio
    {
        public int Numerator { get; set; } = 1;
        public int Denominator { get; set; } = 1;
    }

    public class Coordinates
    {
        public double Abscissa { get; set; }    //橫坐標
        public double Ordinate { get; set; }    //縱坐標
        public Coordinates() { }
        public Coordinates(double abscissa, double ordinate)
        {
            Abscissa = abscissa;
            Ordinate = ordinate;
        }
    }

    /// <summary>
    /// Holds four side flags plus an All flag. After any side is set, All equals the four sides
    /// ANDed together. Each assignment raises ValueChanged at most once, with null event args, and
    /// only when the assigned property actually changed.
    /// </summary>
    public class BorderDisplay
    {
        public event EventHandler<EventArgs> ValueChanged;

        private bool all = true;
        private bool top = true;
        private bool bottom = true;
        private bool left = true;
        private bool right = true;
        /// <summary>
        /// Scratch flag shared by every setter and overwritten at the start of each assignment. It
        /// only carries the before/after comparison to the event check.
        /// </summary>
        private bool changed;

        public bool All
        {
            get => all;
            // Setting true forces every side on. Setting false leaves the sides as they were, so
            // All can read false while all four sides are true; the ruler's PaintBorder then draws
            // that state as four separate lines.
            set
            {
                changed = all != value;
                all = value;
                if (all)
                {
                    top = true;
                    bottom = true;
                    left = true;
                    right = true;
                }
                if (changed)
                {
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        public bool Top
        {
            get => top;
            set
            {
                changed = top != value;
                top = value;
                // Recomputing All here can flip it as a side effect. That still raises only the
                // one ValueChanged below, and none at all if this side's own value did not change.
                RefreshPropertyAll();
                if (changed)
                {
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        public bool Bottom
        {
            get => bottom;
            set
            {
                changed = bottom != value;
                bottom = value;
                RefreshPropertyAll();
                if (changed)
                {
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        public bool Left
        {
            get => left;
            set
            {
                changed = left != value;
                left = value;
                RefreshPropertyAll();
                if (changed)
                {
                    ValueChanged?.Invoke(this, null);
                }
            }
        }
        public bool Right
        {
            get => right;
            set
            {
                changed = right != value;
                right = value;
                RefreshPropertyAll();
                if (changed)
                {
                    ValueChanged?.Invoke(this, null);
                }
            }
        }

        public BorderDisplay() { }
        public BorderDisplay(bool All)
        {
            if (All)
            {
                all = true;
                top = true;
                bottom = true;
                left = true;
                right = true;
            }
        }

        /// <summary>
        /// Restores the rule that All is true exactly when top, bottom, left and right are all
        /// true.
        /// </summary>
        private void RefreshPropertyAll()
        {
            all = top && bottom && left && right;
        }
    }

    /// <summary>
    /// HorizontalRulerControl reads IntervalValue and IntervalLength from this as the value step
    /// and the pixel step between its major ticks.
    /// </summary>
    public class DrawScaleProperties
    {
        public double IntervalValue { get; set; }     //縱座標每個刻度為多少值
        public double IntervalLength { get; set; }    //每個刻度為幾個pixel
        public int MinorScaleCount { get; set; } = 2;   //輔助刻度放在主刻度內的數量
        public DrawScaleProperties() { }
        /// <summary>
        /// When the third argument is omitted, this constructor sets MinorScaleCount to 0, unlike
        /// the property initializer's 2.
        /// </summary>
        public DrawScaleProperties(double intervalValue, double intervalLength, int minorScaleCount = 0)
        {
            this.IntervalValue = intervalValue;
            this.IntervalLength = intervalLength;
            this.MinorScaleCount = minorScaleCount;
        }
    }

    /// <summary>
    /// Both indices start at -1 until they are set.
    /// </summary>
    public class IndexPair
    {
        public int Index1 { get; set; } = -1;
        public int Index2 { get; set; } = -1;

        public IndexPair() { }
        public IndexPair(int index1, int index2)
        {
            this.Index1 = index1;
            this.Index2 = index2;
        }
    }

    /// <summary>
    /// The parameterless form sets 1.0 on both axes.
    /// </summary>
    public class Resolution
    {
        public double HorizontalMax { get; set; }
        public double VerticalMax { get; set; }

        public Resolution()
        {
            HorizontalMax = 1.0;
            VerticalMax = 1.0;
        }
        public Resolution(double horizontalMax, double verticalMax)
        {
            HorizontalMax = horizontalMax;
            VerticalMax = verticalMax;
        }
    }

    /// <summary>
    /// Every instance creates its own pen and brushes: blue lines, a white body and a ControlDark
    /// border. MarginRatio starts at 1 and both data size figures start at 0.
    /// </summary>
    public class ActionGraphicProperties
    {
        public int MarginRatio { get; set; } = 1;           //邊界放大率
        public Size GraphicSize { get; set; }               //整個圖形大小
        public Pen DrawLineColor { get; set; }              //線段顏色
        public Brush BackgroundColor { get; set; }          //body部分背景色
        public Pen BorderColor { get; set; }                //外框外框顏色
        public Resolution ScaleMaxValue { get; set; }            //主刻度最大值
        public long UsedDataRomSize { get; set; } = 0;         //已使用的data存儲區大小
        public int MaxDataRomSize { get; set; } = 0;           //data存儲區最大值
        public string DataRomSizeUnit { get; set; } = "";         //對應的單位
        public ActionGraphicProperties(Size graphicSize, Resolution scaleMaxValue)
        {
            DrawLineColor = new Pen(Color.Blue);
            BackgroundColor = new SolidBrush(Color.White);
            BorderColor = new Pen(SystemColors.ControlDark);
            GraphicSize = graphicSize;
            ScaleMaxValue = scaleMaxValue;
        }
    }
    public class GammaAdjustGraphicProperties
    {

        /// <summary>
        /// Defaults to a 20 by 20 area, drawn in the same blue, white and ControlDark colours as
        /// ActionGraphicProperties.
        /// </summary>
        public GammaAdjustGraphicProperties()
        {
            GraphicSize = new Size(20, 20);
            LinePen = new Pen(Color.Blue);
            BackgroundBrush = new SolidBrush(Color.White);
            MarginPen = new Pen(SystemColors.ControlDark);
        }

        public SizeF GraphicSize { get; set; }               //整個圖形大小
        public Pen LinePen { get; set; }              //線段顏色
        public Brush BackgroundBrush { get; set; }          //body部分背景色
        public Pen MarginPen { get; set; }                //外框外框顏色
    }

    public class MarginOffset
    {
        public double Top { get; set; } = 0;
        public double Bottom { get; set; } = 0;
        public double Left { get; set; } = 0;
        public double Right { get; set; } = 0;
    }

    /// <summary>
    /// Min, Max and CurrentValue are independent of each other. Nothing here keeps CurrentValue
    /// between Min and Max, and Min and Max both default to 0.
    /// </summary>
    public class ScaleStatus
    {
        public double Min { get; set; }
        public double Max { get; set; }
        public double CurrentValue { get; set; } = 0;
        public ScaleStatus() { }
        public ScaleStatus(double Minimum, double Maximum)
        {
            Min = Minimum;
            Max = Maximum;
        }
    }

    /// <summary>
    /// Adds a selection flag to DefaultChannel; the string constructor sets the inherited Name.
    /// </summary>
    public class PinChannel : Action.Core.DefaultChannel
    {
        public bool IsSelected { get; set; } = false;
        public PinChannel() { }
        public PinChannel(string pinName) { Name = pinName; }
    }

    /// <summary>
    /// The default bounds are 0 to 100.
    /// </summary>
    public class Limit
    {
        public double Min { get; set; }
        public double Max { get; set; } = 100;
        public Limit() { }
        public Limit(double minimum, double maximum)
        {
            Min = minimum;
            Max = maximum;
        }
    }
}

namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Event data whose collections start empty rather than null, so handlers can add to ColorMarks
    /// and ChangedMarks straight away. Status starts as None.
    /// </summary>
    public class QColorTakeTurnControlEventArgs : EventArgs
    {
        public Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark CurrentItem
        {
            get;
            set;
        }

        public Status Status { get; set; } = Status.None;

        public List<Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark> ColorMarks { get; set; } = new List<Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark>();

        /// <summary>
        /// Maps one IColorMark to another. Because it is a Dictionary, calling Add with a key
        /// already present throws.
        /// </summary>
        public Dictionary<Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark, Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark> ChangedMarks { get; set; } = new Dictionary<Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark, Quaneno.Action.Gui.ActionComponent.ColorPreviewBar.IColorMark>();

    }


}
