/*
 * Holds one color point's color, mode, context menu, selection flag and on-wheel position, and
 * keeps the position and color in step through the owner's color wheel: a new color is mapped to a
 * point with GetPoint, and a new point is mapped back to a color with GetColor. UpdateContext
 * attaches the owner and index; Paint, SetColorInternal(true), SetLocationInternal and the Color
 * setter all dereference the owner, so they need it first. Each change is reported to the owner
 * only when one is attached. Selection requests go through the owner's SetColorPointSelected,
 * while the owner's collection writes the flag back through SelectedInternal.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Represents the class containing QColorWheelControl color point information.
    /// <br />一个包含QColorWheelControl颜色角标相关信息的类。
    /// </summary>
    public class QColorWheelControlColorPoint
    {
        #region Fields (3)

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        /// <summary>
        /// Color value that the point's location is derived from whenever it is updated with
        /// needUpdate true.
        /// </summary>
        private QColorWheelControlColorPointColor color;
        private Point location;

        private ColorMode mode = ColorMode.GradualChange;
        /// <summary>
        /// Flags kept on the point itself; only the Selected bit is written anywhere here.
        /// </summary>
        private QColorWheelControlColorPointStates state = QColorWheelControlColorPointStates.None;

        #endregion Fields

        #region Constructors (2)

        /// <summary>
        /// Initializes a new instance of the <see cref="QColorWheelControlColorPoint" /> class, and specifis the color.
        /// <br />初始化<see cref="QColorWheelControlColorPoint" />类的新实例，指定一个颜色。
        /// </summary>
        public QColorWheelControlColorPoint(QColorWheelControlColorPointColor color) => this.color = color;

        /// <summary>
        /// Initializes a new instance of the <see cref="QColorWheelControlColorPoint" /> class, and specifis the color and the mode.
        /// <br />初始化<see cref="QColorWheelControlColorPoint" />类的新实例，指定一个颜色和呈现方式。
        /// </summary>
        public QColorWheelControlColorPoint(QColorWheelControlColorPointColor color,
                                            ColorMode mode)
            : this(color) => this.mode = mode;

        /// <summary>
        /// 获取或设置一个值，该值指示当前控件是否处于选中状态。
        /// </summary>
        public bool Selected
        {
            // Reads the local flag, never the owner's collection, and the collection's
            // GetColorPointState in turn reads this getter, so this field is the single source of
            // the selected state.
            get => (state & QColorWheelControlColorPointStates.Selected) !=
                   QColorWheelControlColorPointStates.None;
            set
            {
                // Without an owner, setting true throws InvalidOperationException, while setting
                // false does nothing and raises no event.
                if (QColorWheelControl != null)
                    QColorWheelControl.SetColorPointSelected(Index, value);
                else if (value)
                    throw new InvalidOperationException();
            }
        }

        #endregion Constructors

        #region Properties (13)

        /// <summary>
        /// Gets or sets the color of this ColorPoint.
        /// <br />颜色角标的颜色。
        /// </summary>
        public QColorWheelControlColorPointColor Color
        {
            get => color;
            set
            {
                color = value;
                // SetColorInternal(true) recomputes the location from the new HSV and raises the
                // color-changed notification, so this setter needs an owner.
                SetColorInternal(true);
            }
        }

        /// <summary>
        /// Gets or sets the mode of color display.
        /// <br />获取或设置颜色角标的颜色呈现方式。
        /// </summary>
        public ColorMode Mode
        {
            get => ModeInternal;
            set
            {
                // ModeInternal stores the mode and raises OnModeChanged before the owner's
                // SetColorPointMode is called.
                ModeInternal = value;
                QColorWheelControl?.SetColorPointMode(Index, value);
            }
        }

        /// <summary>
        /// Gets the QColorPointState of ColorPoint.
        /// <br />获取颜色角标状态的枚举值（可多值并选）。
        /// </summary>
        public QColorWheelControlColorPointStates State
        {
            get
            {
                // An owned point that still has index -1 has no slot to read, so this throws; an
                // unowned point returns its local flags.
                if (QColorWheelControl != null && Index == -1)
                    throw new InvalidOperationException();
                return GetState(Index);
            }
        }

        ///<summary>
        ///Gets or Sets the shortcur menu for the color point.<br/>获取或设置当前颜色角标关联的弹出菜单。
        ///</summary>
        [DefaultValue(null)]
        public virtual ContextMenuStrip ContextMenuStrip
        {
            get => contextMenuStrip;
            set
            {
                contextMenuStrip = value;
                this.QColorWheelControl?.OnColorPointContextMenuStripChanged(this);
            }
        }

        /// <summary>
        /// With an owner, the state comes from the owner's collection, which rebuilds it from Selected alone.
        /// </summary>
        private QColorWheelControlColorPointStates GetState(int index)
        {
            if (QColorWheelControl == null)
                return state;
            // Rejects any index outside 0 to Count-1 of the owner's list.
            if (index < 0 || index >= QColorWheelControl.ColorPoints.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            return QColorWheelControl.ColorPoints.GetColorPointState(index);
        }

        internal int X => location.X;

        internal int Y => location.Y;

        internal Point Location
        {
            get => location;
            set => SetLocationInternal(value);
        }

        /// <summary>
        /// Hit-test shape, replaced on each UpdateRegion; the collection's Remove(Point) tests it
        /// with IsVisible.
        /// </summary>
        internal Region Region { get; set; }

        internal Rectangle Bounds { get; private set; }

        /// <summary>
        /// One-based label: index 0 shows "1", and an unattached point with index -1 shows "0".
        /// </summary>
        internal string Text => string.Format("{0}", Index + 1);

        internal QColorWheelControl QColorWheelControl { get; private set; }

        #endregion Properties

        #region Indexers (1)

        /// <summary>
        /// Gets the index of this ColorPoint.
        /// <br />获取颜色角标的索引。
        /// </summary>
        public int Index { get; private set; } = -1;

        #endregion Indexers

        #region Methods (4)

        // Private Methods (1) 

        private void PaintPickModeAppearance()
        {
            var gdi = QColorWheelControl.ColorWheel.Graphics;
            // Draws a crosshair of four 3-pixel-wide arms from 3 to 10 pixels out; at location
            // (50,50) the upper arm runs from y 47 to y 40, leaving a gap at the centre.
            using (var pen = new Pen(new SolidBrush(System.Drawing.Color.FromArgb(35, 35, 35)), 3))
            {
                gdi.DrawLine(pen, Location.X, Location.Y - 3, Location.X, Location.Y - 10);
                gdi.DrawLine(pen, Location.X, Location.Y + 3, Location.X, Location.Y + 10);
                gdi.DrawLine(pen, Location.X - 3, Location.Y, Location.X - 10, Location.Y);
                gdi.DrawLine(pen, Location.X + 3, Location.Y, Location.X + 10, Location.Y);
            }
        }

        internal void Paint()
        {
            var sf = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            var g = QColorWheelControl.ColorWheel.Graphics;
            // In pick mode the current point is drawn as the crosshair instead of its numbered
            // box.
            if (QColorWheelControl.PickColorMode && QColorWheelControl.CurrentColorPoint == this)
                PaintPickModeAppearance();
            else
            {
                // Selected points get a blue box with white text, and the rest get a pale yellow
                // box with black text.
                if (Selected)
                {
                    g.FillRectangle(new SolidBrush(System.Drawing.Color.FromArgb(255, 0, 156, 255)), Bounds);
                    g.DrawString(Text, QColorWheelControl.Font, new SolidBrush(System.Drawing.Color.White),
                        Bounds, sf);
                }
                else
                {
                    g.FillRectangle(new SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255, 172)), Bounds);
                    g.DrawString(Text, QColorWheelControl.Font, new SolidBrush(System.Drawing.Color.Black),
                        Bounds, sf);
                }

                // The current point is outlined with a focus rectangle and the others with a plain
                // black border.
                if (QColorWheelControl.CurrentColorPoint == this)
                    ControlPaint.DrawFocusRectangle(g, Bounds, System.Drawing.Color.Empty, System.Drawing.Color.Black);
                else
                    g.DrawRectangle(Pens.Black, Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height);
            }
        }

        private void UpdateRegion()
        {
            var size = TextRenderer.MeasureText(Text, QColorWheelControl.Font);

            // Pads the measured text by 2 pixels left and right and 3 above, with none below; text
            // measuring 10x14 at (100,100) gives the rectangle (93, 90, 14, 17).
            var r = new Rectangle(X - size.Width / 2 - 2, Y - size.Height / 2 - 3, size.Width + 4, size.Height + 3);
            Region = new Region(r);
            Bounds = r;
        }

        /// <summary>
        /// Setting the owner and index happens first because UpdateRegion measures the text, which
        /// depends on Index, using the owner's font.
        /// </summary>
        internal void UpdateContext(QColorWheelControl owner, int index, bool updateRegion, bool updateLocation)
        {
            Index = index;
            QColorWheelControl = owner;

            if (updateRegion)
            {
                // updateLocation only takes effect together with updateRegion; with updateRegion
                // false, the location, Bounds and Region stay as they were.
                if (updateLocation)
                    location = QColorWheelControl.ColorWheel.GetPoint(color.Hsv);
                UpdateRegion();
            }
        }

        internal bool SelectedInternal
        {
            set
            {
                // The state-changed notification is raised even when the flag already had the
                // requested value.
                if (value)
                    state |= QColorWheelControlColorPointStates.Selected;
                else
                    state &= ~QColorWheelControlColorPointStates.Selected;
                OnStateChanged(QColorWheelControlColorPointStates.Selected);
            }
        }

        /// <summary>
        /// Set the location of this ColorPoint.
        /// </summary>
        /// <param name="value"></param>
        internal void SetLocationInternal(Point value)
        {
            // An unchanged point returns early, so no region rebuild, color lookup or
            // color-changed event happens.
            if (location.Equals(value))
                return;
            location = value;
            UpdateRegion();

            // 关联Hsv和Color值
            var argb = QColorWheelControl.ColorWheel.GetColor(value);
            // Only R, G and B are used, so the sampled alpha is dropped.
            var hsv = ColorHandler.RGBtoHSV(new ColorHandler.RGB(argb.R, argb.G, argb.B));
            // The Color setter maps this HSV back through GetPoint and overwrites the location
            // just stored, so the final position is the wheel's point for the sampled color.
            Color = new QColorWheelControlColorPointColor(hsv);
        }

        /// <summary>
        /// Set&apos;s the color of this ColorPoint.
        /// </summary>
        /// <param name="needUpdate"></param>
        internal void SetColorInternal(bool needUpdate)
        {
            if (needUpdate)
            {
                location = QColorWheelControl.ColorWheel.GetPoint(color.Hsv);
                UpdateRegion();
            }

            // Raised even when needUpdate is false and the location was left untouched.
            OnColorChanged();
        }

        internal ColorMode ModeInternal
        {
            get => mode;
            set
            {
                mode = value;
                OnModeChanged();
            }
        }

        internal void OnStateChanged(
                                     QColorWheelControlColorPointStates colorPointState)
        {
            // With no owner, state, color and mode changes are recorded locally and not reported.
            QColorWheelControl?.OnColorPointStateChanged(new QColorWheelControlColorPointStateChangedEventArgs(this,
                colorPointState));
        }

        internal void OnColorChanged()
        {
            QColorWheelControl?.OnColorPointColorChanged(this);
        }

        internal void OnModeChanged()
        {
            QColorWheelControl?.OnColorPointModeChanged(this);
        }

        #endregion Methods
    }
}
