namespace Quaneno.NorriTec.Gui.SectionManager
{
    /// <summary>
    /// Enumeration of hotkey edit
    /// </summary>
    public enum HotkeyEdit
    {
        /// <summary>
        /// Section manager edit requested from the keyboard.
        /// </summary>
        None = 0,
        Add =  1,
        Remove =  2,
    }
}
