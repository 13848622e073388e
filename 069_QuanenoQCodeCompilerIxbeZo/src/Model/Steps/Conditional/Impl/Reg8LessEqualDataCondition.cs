/*
 * Turns an 8-bit register variable <= number literal comparison into an M_QCI_JmpVarLeqDat jump to
 * TruePath. Supports decides whether a parsed comparison fits this pattern, CreateInstance copies
 * its operands into a new instance, and Codegen turns that instance into a Nyasm command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (8 bit) <= Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarLeqDat">M_QCI_JmpVarLeqDat</cite>
    /// </summary>
    internal class Reg8LessEqualDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Returns a constant true, with no check of the operands.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Any other comparison type is rejected here, before the cast below can produce null.
            if (!(expr is BinaryLessOrEqualExpression))
                return false;

            BinaryLessOrEqualExpression bexpr = expr as BinaryLessOrEqualExpression;
            // Operand order is fixed, with the register on the left. For example, x <= 5 matches,
            // while 5 <= x is rejected because CreateInstance has no branch that swaps the
            // operands.
            return (bexpr.Op1.Type == SymbolType.RegVariable && bexpr.Op2.Type == SymbolType.NumberLiteral);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The as-cast yields null for other expression types, so call this only after Supports
            // returned true.
            BinaryLessOrEqualExpression bexpr = expr as BinaryLessOrEqualExpression;
            return new Reg8LessEqualDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The arguments are the 8-bit width marker, FBG, the register number of Op1 and the
            // literal of Op2, followed by the path parameter that PathUtils builds from TruePath.
            return new NyasmCommand("M_QCI_JmpVarLeqDat",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var8Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op2.NumberValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)));
        }
    }
}
