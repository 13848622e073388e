namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Enumeration of hotkey edit condition.
    /// </summary>
    internal enum HotkeyEditCondition
    {
        /// <summary>
        /// Modifier state that changes the hotkey edit.
        /// </summary>
        None = 0,
        ShiftKeyPressed = 1,
    }
}
