/*
 * Writes the listing: address-tagged lines, plain messages, separators and text passed to
 * WriteLatter. Enter/Leave pairs mark macro definitions and expansions, and the base interface
 * adds macro rollback.
 */
using System;
using Quaneno.Assembly.Asm.Messages;


namespace Quaneno.Assembly.Asm
{
    internal interface IListingWriter : IMacroRollBackable
    {
        void Write(IAddress address, ISrcLoc srcLoc, IListingData data);
        void Write(ISrcLoc srcLoc, String message);
        void Write(ISrcLoc srcLoc);

        void WriteLatter(string s);

        void Seperator();
        void WriteMessage(String message);

        void EnterMacroDefine();
        void LeaveMacroDefine();

        void EnterMacroExpand();
        void LeaveMacroExpand();
    }
}
