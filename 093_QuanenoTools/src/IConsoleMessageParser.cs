namespace Quaneno.Tools
{
    /// <summary>
    /// Reads one console line of a tool and reports what it holds to its handler.
    /// </summary>
    public interface IConsoleMessageParser
    {
        /// <summary>
        /// Returns false when the line is not one this parser knows.
        /// </summary>
        bool Parse(string text);
    }
}
