/*
 * Writes the listing file: addressed lines with their source and listing data, free messages and
 * separators. Tab levels and macro definition and expansion are marked by calls that come in enter
 * and leave pairs. IMacroRollBackable lets written macro output be undone.
 */
using Quaneno.Assembly.Asm.Addresses;
using Quaneno.Assembly.Asm.Expressions;

namespace Quaneno.Assembly.Asm.Listings
{
    internal interface IListingWriter : IMacroRollBackable
    {
        void DecTabLevel();

        void IncTabLevel();

        void Seperator();

        void Write(IAddress address, ISrcLoc srcLoc, IListingData data, string message, params IExpression[] expressions);

        void Write(ISrcLoc srcLoc, string message, params IExpression[] parameters);

        void WriteMessage(string message);

        void EnterMacroDefine();

        void LeaveMacroDefine();

        void EnterMacroExpand();

        void LeaveMacroExpand();

        void WriteLatter(string s);
    }
}
