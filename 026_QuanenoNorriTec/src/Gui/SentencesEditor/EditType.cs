namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    /// <summary>
    /// Enumeration of sentence editor action
    /// </summary>
    public enum EditType
    {
        /// <summary>
        /// Nothing to do
        /// </summary>
        None = 0,
        /// <summary>
        /// Add/Insert a node
        /// </summary>
        Add = 1,
        /// <summary>
        /// Remove a node
        /// </summary>
        Remove = 2,
        /// <summary>
        /// Drag node UIEH
        /// </summary>
        Drag = 3,
        /// <summary>
        /// Select previous node UIEH
        /// </summary>
        Previous = 4,
        /// <summary>
        /// Select Next node UIEH
        /// </summary>
        Next = 5,
        /// <summary>
        /// Apply Setting UIEH
        /// </summary>
        SettingsChanged = 6,
    }
}
