/*
 * Turns instruction and data statements into code. IsInstruction tells whether a name is handled,
 * and Execute assembles one instruction from its operand expressions. AddBytes, AddWords and
 * AddRes emit data or reserved space. Execute, AddBytes and AddWords return listing lines, while
 * AddRes returns nothing.
 */
using Quaneno.Assembly.Asm.Addresses;
using Quaneno.Assembly.Asm.Listings;

namespace Quaneno.Assembly.Asm.Instructions
{
    internal interface IInstructionProcessor
    {
        bool IsInstruction(string name);

        IListingData Execute(ISrcLoc srcLoc, string instructionName, params Expressions.IExpression[] expressions);

        IListingData AddBytes(ISrcLoc srcLoc, params Expressions.IExpression[] expressions);

        IListingData AddWords(ISrcLoc srcLoc, params Expressions.IExpression[] expressions);

        void AddRes(ISrcLoc srcLoc, int length, int fillValue);

        void SetIcBody(ISrcLoc srcLoc, Chips.Icprofile.IcProfile icProfile);
    }
}
