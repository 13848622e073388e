namespace Quaneno.Tools
{
    /// <summary>
    /// A message a tool writes to its console, one line each.
    /// </summary>
    public interface IConsoleMessage
    {
        /// <summary>
        /// The line as the tool writes it, which the matching parser reads back.
        /// </summary>
        string GetConsoleText();
    }
}
