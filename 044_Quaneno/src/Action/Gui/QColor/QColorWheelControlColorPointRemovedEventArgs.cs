namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Provides information about the event raised when color points were removed.
    /// <br />一个包含颜色角标已删除事件信息的类。
    /// </summary>
    public class QColorWheelControlColorPointRemovedEventArgs : System.EventArgs
    {
        #region Constructors (1)

        /// <summary>
        /// 初始化<see cref="QColorWheelControlColorPointRemovedEventArgs"/>类的新实例，指定属性。
        /// </summary>
        /// <param name="count">已删除颜色角标的个数。</param>
        /// <param name="index">当前已删除颜色的角标号。</param>
        public QColorWheelControlColorPointRemovedEventArgs(int count, int index)
        {
            // Both values are fixed here and the properties are get-only, so every handler sees
            // the same Count and Index the control raised, and no handler can change them for the
            // next.
            Count = count;
            Index = index;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets the number of ColorPoint that was removed.
        /// <br />获取已删除颜色角标的数目。
        /// </summary>
        public int Count { get; }

        /// <summary>
        /// Gets the index of the ColorPoint that was removed.
        /// <br />获取当前已删除颜色的角标号。
        /// </summary>
        public int Index { get; }

        #endregion Properties
    }
}
