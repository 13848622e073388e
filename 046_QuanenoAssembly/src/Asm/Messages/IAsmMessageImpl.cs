using Quaneno.Assembly.Asm.Addresses;

namespace Quaneno.Assembly.Asm.Messages
{
    /// <summary>
    /// Message that is still mutable, so location, file and macro history can be added before it is
    /// reported.
    /// </summary>
    internal interface IAsmMessageImpl : IAsmMessage
    {
        void SetLocation(ISrcLoc srcLoc);

        void SetFileName(string filename);

        void AddMacroHistory(LineNumber lineNumber);
    }
}
