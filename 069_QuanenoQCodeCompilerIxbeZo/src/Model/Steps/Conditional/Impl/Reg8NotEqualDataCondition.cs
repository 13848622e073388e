/*
 * Handles != between an 8-bit register variable and a number literal, with either operand first,
 * and emits M_QCI_JmpVarNeqDat. CreateInstance normalises the operand order so that Codegen can
 * always read the register from Op1 and the literal from Op2. An extra NotRandom group is appended
 * after the jump path.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (8 bit) != Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarNeqDat">M_QCI_JmpVarNeqDat</cite>
    /// </summary>
    internal class Reg8NotEqualDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// The value is constant true.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // The type check runs before the cast so that the cast cannot produce null.
            if (!(expr is BinaryNotEqualExpression))
                return false;

            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            // Both x != 5 and 5 != x are accepted here. Inequality is symmetric, so the
            // literal-first form can be reordered without changing its meaning.
            return (bexpr.Op1.Type == SymbolType.RegVariable && bexpr.Op2.Type == SymbolType.NumberLiteral)
                || (bexpr.Op1.Type == SymbolType.NumberLiteral && bexpr.Op2.Type == SymbolType.RegVariable);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            BinaryNotEqualExpression bexpr = expr as BinaryNotEqualExpression;
            // For 5 != x, Op1 is the literal, so the else branch stores x in Op1 and 5 in Op2.
            // Both forms then reach Codegen as x, 5.
            if (bexpr.Op1.Type == SymbolType.RegVariable)
                return new Reg8NotEqualDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
            else
                return new Reg8NotEqualDataCondition() { Op2 = bexpr.Op1, Op1 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Op1.RegisterValue and Op2.NumberValue are only valid because of the swap in
            // CreateInstance. The call ends with the TruePath parameter and then
            // FirmwareApi.NotRandom.
            return new NyasmCommand("M_QCI_JmpVarNeqDat",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var8Bit,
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
