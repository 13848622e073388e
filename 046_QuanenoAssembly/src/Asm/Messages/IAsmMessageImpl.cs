
namespace Quaneno.Assembly.Asm.Messages
{
    /// <summary>
    /// Message that is still mutable, so location, file and macro history can be added before it is
    /// reported.
    /// </summary>
    internal interface IAsmMessageImpl : IAsmMessage
    {
        /// <summary>
        /// The message parameters as text, for reporting the same code again at another place.
        /// </summary>
        string[] Args { get; }

        void SetLocation(ISrcLoc srcLoc);

        void SetFileName(string filename);

        void AddMacroHistory(LineNumber lineNumber);
    }
}
