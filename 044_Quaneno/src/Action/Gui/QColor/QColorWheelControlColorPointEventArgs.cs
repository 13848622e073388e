namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Provides information about the <see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointClick" /> event.
    /// <br />包含关于<see cref="T:Quaneno.Action.Gui.QColor.QColorWheelControl.ColorPointClick" />事件信息的类。
    /// </summary>
    public class QColorWheelControlColorPointEventArgs : System.EventArgs
    {
        #region Constructors (1)

        /// <summary>
        /// Only the index is copied, and the point itself is not kept. The value is a snapshot, so
        /// it is not updated if the points are later reordered.
        /// </summary>
        internal QColorWheelControlColorPointEventArgs(QColorWheelControlColorPoint colorPoint) => Index = colorPoint.Index;

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the index of the effect ColorPoint.
        /// <br />表示影响颜色角标的索引。
        /// </summary>
        public int Index { get; }

        #endregion Properties
    }
}
