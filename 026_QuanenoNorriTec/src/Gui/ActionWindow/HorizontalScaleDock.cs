namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Enumeration for horizontal scale dock properity.
    /// </summary>
    public enum HorizontalScaleDock
    {
        /// <summary>
        /// Side where the horizontal scale is drawn.
        /// </summary>
        Down = 0,
        Up = 1,
    }
}
