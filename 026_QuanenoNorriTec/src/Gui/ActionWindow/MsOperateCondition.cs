namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Enumeration of millisecond scale operate condition.
    /// </summary>
    internal enum MsOperateCondition
    {
        /// <summary>
        /// The current mouse action on the millisecond scale.
        /// </summary>
        None = 0,
        SelectNode = 1,
        AddNode = 2,
        DeleteNode = 3,
        DragNode = 4,
    }
}
