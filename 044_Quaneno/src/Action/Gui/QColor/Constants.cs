namespace Quaneno.Action.Gui.QColor
{
    /// <summary>
    /// Windows message numbers the colour controls handle.
    /// </summary>
    internal static class Constants
    {
        public const int WM_CONTEXTMENU = 0x007B;
    }
}
