/*
 * Turns instructions and data directives into output. Each emitting call takes a source location
 * and operand expressions and returns IListingData, whose text is read line by line, counting up
 * to LineCount. AddRes and SetIcBody return nothing. IsInstruction and GetInstruction answer
 * lookups by name.
 */
using System;
using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm
{
    interface IListingData
    {
        Int32 LineCount { get; }
        String GetText(int line);
    }

    interface IInstructionProcessor
    {
        bool IsInstruction(String name);
        IInstruction GetInstruction(String name);
        IListingData Execute(ISrcLoc srcLoc, String instructionName, params IExpression[] expressions);
        IListingData AddBytes(ISrcLoc srcLoc, params IExpression[] expressions);
        IListingData AddWords(ISrcLoc srcLoc, params IExpression[] expressions);
        IListingData AddBanksel(ISrcLoc srcLoc, IExpression expression);

        void AddRes(ISrcLoc srcLoc, int length, int fillValue);
        void SetIcBody(ISrcLoc srcLoc, IcProfile icProfile);
    }
}
