/*
 * Converts == between a 4-bit Variable and a number literal, in either order, into an
 * M_QCI_JmpVarEquDat jump to TruePath. Supports accepts both operand orders. CreateInstance swaps
 * a literal-first expression so the variable sits in Op1. Codegen emits the register, the literal,
 * the path and a trailing NotRandom group.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (4 bit) == Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarEquDat">M_QCI_JmpVarEquDat</cite>
    /// </summary>
    internal class RegEqualDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Always true.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Rejecting other expression types here keeps the cast below from returning null.
            if (!(expr is BinaryEqualExpression))
                return false;

            BinaryEqualExpression bexpr = expr as BinaryEqualExpression;
            // This tests SymbolType.Variable, not RegVariable, so 8-bit registers are not matched
            // by this class. Equality is symmetric, which lets 7 == v be accepted as well as v ==
            // 7.
            return (bexpr.Op1.Type == SymbolType.Variable && bexpr.Op2.Type == SymbolType.NumberLiteral)
                || (bexpr.Op1.Type == SymbolType.NumberLiteral && bexpr.Op2.Type == SymbolType.Variable);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryEqualExpression bexpr = expr as BinaryEqualExpression;
            // For 7 == v, the else branch stores v in Op1 and 7 in Op2. Without this swap, Codegen
            // would read RegisterValue from the literal.
            if (bexpr.Op1.Type == SymbolType.Variable)
                return new RegEqualDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
            else
                return new RegEqualDataCondition() { Op2 = bexpr.Op1, Op1 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The emitted arguments are the Var4Bit marker, FBG, Op1's register and Op2's literal,
            // then the TruePath parameter, then FirmwareApi.NotRandom as a final group.
            return new NyasmCommand("M_QCI_JmpVarEquDat",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var4Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op2.NumberValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)).
                    Add(new INyasmExpression[]{
                        FirmwareApi.NotRandom
                    }));
        }
    }
}
