namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Provides information about the event raised when color points are being added.
    /// <br />一个包含颜色角标正在添加事件信息的类。
    /// </summary>
    public class QColorWheelControlColorPointAddingEventArgs : System.EventArgs
    {
        #region Constructors (1)

        /// <summary>
        /// 初始化<see cref="QColorWheelControlColorPointAddingEventArgs"/>类的新实例，指定属性。
        /// </summary>
        /// <param name="count">正在添加颜色角标的个数。</param>
        /// <param name="index">当前正添加颜色的角标号。</param>
        public QColorWheelControlColorPointAddingEventArgs(int count, int index)
        {
            // Count and Index are fixed here and are get-only. Cancel is the only writable member
            // and starts false. All handlers share this one object, so a later handler can undo an
            // earlier handler's Cancel.
            Count = count;
            Index = index;
        }

        #endregion Constructors

        #region Properties (3)

        /// <summary>
        /// Gets the number of ColorPoint being added.
        /// <br />获取要添加颜色角标的数目。
        /// </summary>
        public int Count { get; }

        /// <summary>
        /// Gets the index of the ColorPoint being added.
        /// <br />获取当前正添加颜色的角标号。
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the event should be canceled.
        /// <br />获取或设置一个值，该值指示是否应取消此事件。
        /// </summary>
        public bool Cancel { get; set; }

        #endregion Properties
    }
}
