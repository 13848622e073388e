/*
 * Sink for assembler messages, with or without a source location attached.
 */
using Quaneno.Assembly.Asm.Addresses;
using Quaneno.Assembly.Asm.Messages;

namespace Quaneno.Assembly.Asm
{
    internal interface IErrorCollect
    {
        void AddMessage(IAsmMessageImpl message);
        void AddMessage(ISrcLoc srcLoc, IAsmMessageImpl message);
    }
}
