namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Enumeration of node edit events.
    /// </summary>
    public enum EditNodeEvent
    {
        /// <summary>
        /// No action currently.
        /// </summary>
        None = 0,
        /// <summary>
        /// Add node.
        /// </summary>
        AddNode,
        /// <summary>
        /// Insert node.
        /// </summary>
        InsertNode,
        /// <summary>
        /// Remove node.
        /// </summary>
        RemoveNode,
        /// <summary>
        /// Drag node.
        /// </summary>
        DragNode,
        /// <summary>
        /// Clear all nodes.
        /// </summary>
        ClearAllNodes,
        /// <summary>
        /// Draw pattern of low level.
        /// </summary>
        DrawLevelLow,
        /// <summary>
        /// Draw pattern of high level.
        /// </summary>
        DrawLevleHigh,
        /// <summary>
        /// Draw pattern of level control.
        /// </summary>
        DrawLevelControl,
        /// <summary>
        /// Draw pattern of ascend.
        /// </summary>
        DrawAscend,
        /// <summary>
        /// Draw pattern of descend.
        /// </summary>
        DrawDescend,
        /// <summary>
        /// Draw pattern of flashing.
        /// </summary>
        DrawFlashing,
        /// <summary>
        /// Draw pattern of shift.
        /// </summary>
        DrawShift,
        /// <summary>
        /// Draw pattern of offset.
        /// </summary>
        DrawOffset,
        /// <summary>
        /// Draw pattern of invert.
        /// </summary>
        DrawInvert,
        /// <summary>
        /// Draw pattern of reverse.
        /// </summary>
        DrawReverse,
        /// <summary>
        /// Draw pattern of QColor.
        /// </summary>
        DrawQColor,
    }
}
