namespace Quaneno.Core.Getopt
{
    /// <summary>
    /// Interface of the minimal message writer for CLI message handling interface of graphic symbol modules.
    /// </summary>
    /// <remarks>
    /// It should only be used in CLI operations.
    /// </remarks>
    public interface IMessageWriter
    {
        /// <summary>
        /// Writes one line of CLI message text; the writer decides where it goes.
        /// </summary>
        void WriteLine(string text);
    }
}
