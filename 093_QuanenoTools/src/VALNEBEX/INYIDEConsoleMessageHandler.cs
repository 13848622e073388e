namespace Quaneno.Tools.VALNEBEX
{
    /// <summary>
    /// Receives the IDE compiler's message lines.
    /// </summary>
    interface INYIDEConsoleMessageHandler
    {
        void Message(VALNEBEXConsoleMessage message);
    }
}
