/*
 * Holds the drawing settings that ActionService reads when it renders an action preview: the
 * output size, the pens and brush for the curve, background and borders, the scale maxima and the
 * margin ratio. The constructor fills in a blue curve pen, a white background brush and a
 * ControlDark border pen, and any of them can be swapped through the setters before drawing.
 */
using System.Drawing;

namespace Quaneno.Action.Service.Action
{
    class ActionGraphicProperties
    {
        #region Properties

        #region GraphicSize

        private Size graphicSize;

        public Size GraphicSize
        {
            get
            {
                return graphicSize;
            }
            set
            {
                graphicSize = value;
            }
        }

        #endregion

        #region DrawLineColor

        private Pen drawLineColor;

        public Pen DrawLineColor
        {
            get
            {
                return drawLineColor;
            }
            set
            {
                drawLineColor = value;
            }
        }

        #endregion

        #region BackgroundColor

        private Brush backgroundColor;

        public Brush BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }

        #endregion

        #region BorderColor

        private Pen borderColor;

        public Pen BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
            }
        }

        #endregion

        #region ScaleMaxValue

        /// <summary>
        /// X is the time value mapped to the full width and Y the level value that lands on the top
        /// margin line.
        /// </summary>
        private PointF scaleMaxValue;

        public PointF ScaleMaxValue
        {
            get
            {
                return scaleMaxValue;
            }
            set
            {
                scaleMaxValue = value;
            }
        }

        #endregion

        #region MarginRatio

        /// <summary>
        /// Read by ActionService as tenths of the height per margin, so the default 1 gives 10%: a
        /// 80 px tall graphic gets an 8 px band at top and bottom.
        /// </summary>
        private int marginRatio = 1;

        public int MarginRatio 
        {
            get
            {
                return marginRatio;
            }
            set
            {
                marginRatio = value;
            }
        }

        #endregion
        #endregion

        public ActionGraphicProperties(Size GraphicSize, PointF ScaleMaxValue)
        {
            drawLineColor = new Pen(Color.Blue);
            backgroundColor = new SolidBrush(Color.White);
            borderColor = new Pen(SystemColors.ControlDark);
            graphicSize = GraphicSize;
            scaleMaxValue = ScaleMaxValue;
        }
    }
}
