namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Enumeration for vertical scale dock properity.
    /// </summary>
    public enum VerticalScaleDock
    {
        /// <summary>
        /// Side of the channel where the vertical scale is drawn.
        /// </summary>
        Right = 0,
        Left = 1,
    }
}
