namespace Quaneno.Core
{
    /// <summary>
    /// Gets the text location (located file, row and column).
    /// </summary>
    public interface ITextLocation
    {
        /// <summary>
        /// Gets the start line number.
        /// </summary>
        int StartLine { get; }   
        /// <summary>
        /// Gets the start column number.
        /// </summary>
        int StartCol { get; }
        /// <summary>
        /// Gets the end line number.
        /// </summary>
        int EndLine { get; }
        /// <summary>
        /// Gets the end column number.
        /// </summary>
        int EndCol { get; }
        /// <summary>
        /// Gets the file path located.
        /// </summary>
        string File { get; }
    }
}
