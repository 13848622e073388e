/*
 * For lgoto and lcall with one operand, splits the target across two instructions. "#jump_msb"
 * takes the target shifted right by 11, the original mnemonic takes the low 11 bits, and their
 * listing texts are joined on one line. Other mnemonics and operand counts go straight to the base
 * processor.
 */
using Quaneno.Assembly.Asm.Expressions;
using Quaneno.Assembly.Asm.Internals;
using System;

namespace Quaneno.Assembly.Asm.NY45.Instructions
{
    internal class NY8B_Pass2InstProc : NY45Pass2InstructionProcessor
    {
        public NY8B_Pass2InstProc(AssemblingContext context) : base(context) { }

        protected override IListingData ExcuteInstruction(ISrcLoc srcLoc, string instName, IExpression[] expressions)
        {
            if (instName.Equals("lgoto", StringComparison.OrdinalIgnoreCase) ||
                instName.Equals("lcall", StringComparison.OrdinalIgnoreCase))
            {
                if (expressions.Length == 1)
                {
                    IExpression expr = expressions[0];
                    // A target of 0x1A05 gives 0x1A05 >> 11 = 3 here and 0x1A05 & 0x7FF = 0x205
                    // for the second instruction.
                    expr = new RightShiftExpression(expr.Location, new NumberExpression(expr.Location, 11), expr);
                    // The high part is processed first, so its opcode comes before the jump's
                    // opcode.
                    IListingData data1 = base.ExcuteInstruction(srcLoc, "#jump_msb", new IExpression[] { expr });

                    expr = expressions[0];
                    expr = new BitAndExpression(expr.Location, new NumberExpression(expr.Location, 0x7FF), expr);
                    IListingData data2 = base.ExcuteInstruction(srcLoc, instName, new IExpression[] { expr });

                    return new SimpleListingData(data1.GetText(0) + " " + data2.GetText(0));
                }
            }
            return base.ExcuteInstruction(srcLoc, instName, expressions);
        }

        /// <summary>
        /// A fixed one-line listing; GetText returns the same text for any line index.
        /// </summary>
        class SimpleListingData : IListingData
        {
            private readonly String text;

            public SimpleListingData(String text)
            {
                this.text = text;
            }

            public int LineCount => 1;

            public string GetText(int line)
            {
                return text;
            }
        }
    }
}
