namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Provides information about the event raised when the state of a color point changed.
    /// <br />一个包含颜色角标状态改变事件信息的类。
    /// </summary>
    public class QColorWheelControlColorPointStateChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// 初始化<see cref="QColorWheelControlColorPointStateChangedEventArgs"/>类的新实例，指定属性。
        /// </summary>
        /// <param name="colorPoint">改变状态的颜色角标。</param>
        /// <param name="stateChanged">颜色角标状态的枚举值（可多值并选）。</param>
        public QColorWheelControlColorPointStateChangedEventArgs(QColorWheelControlColorPoint colorPoint,
                                                                 QColorWheelControlColorPointStates stateChanged)
        {
            // StateChanged names the flag that changed, not the point's whole state. A selection
            // change passes Selected whether the flag was set or cleared, so read
            // ColorPoint.Selected for the new value.
            ColorPoint = colorPoint;
            StateChanged = stateChanged;
        }

        #region Properties (2)

        /// <summary>
        /// Gets the ColorPoint of the state changed.
        /// <br />获取改变状态的颜色角标。
        /// </summary>
        public QColorWheelControlColorPoint ColorPoint { get; }

        /// <summary>
        /// Gets the QColorPointState of that changed.
        /// <br />获取应用颜色角标的状态的枚举值（可多值并选）。
        /// </summary>
        public QColorWheelControlColorPointStates StateChanged { get; }

        #endregion Properties
    }
}
