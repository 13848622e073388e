namespace Quaneno.NorriTec.Gui.SentenceEditor
{
    /// <summary>
    /// Enumeration of sentence editor action
    /// </summary>
    public enum EditType
    {
        /// <summary>
        /// Action in progress in the sentence editor.
        /// </summary>
        None = 0,
        Add = 1,
        Remove = 2,
        Drag = 3,
    }
}
