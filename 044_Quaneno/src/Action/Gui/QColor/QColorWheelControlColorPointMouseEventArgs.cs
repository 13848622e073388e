namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Provides information about the <see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseClick" />、<see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseDoubleClick" />、<see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseDown" />, <see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseMove" />、 or <see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseUp" /> event. 
    /// <br />包含关于<see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseClick" />,<see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseDoubleClick" />,<see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseDown" />,<see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseMove" />或者<see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointMouseUp" />事件信息的类。
    /// </summary>
    public class QColorWheelControlColorPointMouseEventArgs : System.Windows.Forms.MouseEventArgs
    {
        /// <summary>
        /// Button, clicks, position and wheel delta are copied unchanged, so X and Y are in the
        /// same coordinates as the incoming arguments. args must not be null, because its members
        /// are read before ColorPoint is set.
        /// </summary>
        internal QColorWheelControlColorPointMouseEventArgs(QColorWheelControlColorPoint colorPoint,
                                                            System.Windows.Forms.MouseEventArgs args)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta) => ColorPoint = colorPoint;

        #region Properties (1)

        /// <summary>
        /// Gets the effect ColorPoint.
        /// <br />表示影响的颜色角标。
        /// </summary>
        public QColorWheelControlColorPoint ColorPoint { get; }

        #endregion Properties
    }
}
