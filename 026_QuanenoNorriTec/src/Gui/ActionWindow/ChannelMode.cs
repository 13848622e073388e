namespace Quaneno.NorriTec.Gui.ActionWindow
{
    /// <summary>
    /// Interaction mode of an action channel.
    /// </summary>
    public enum ChannelMode
    {
        /// <summary>
        /// View and select range only.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Edit nodes
        /// </summary>
        Edit = 1,
    }
}
