/*
 * Recognises >= between a 4-bit Variable on the left and a number literal on the right, and emits
 * M_QCI_JmpVarGeqDat jumping to TruePath. Supports filters the expression, CreateInstance captures
 * the operands unchanged, and Codegen serialises the register number, literal and jump path.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (4 bit) greater or equal Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarGeqDat">M_QCI_JmpVarGeqDat</cite>
    /// </summary>
    internal class RegGreaterEqualDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// True regardless of the operands.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Strict > expressions are a different type and are rejected here.
            // RegGreaterDataCondition matches those.
            if (!(expr is BinaryGreaterOrEqualExpression))
                return false;

            BinaryGreaterOrEqualExpression bexpr = expr as BinaryGreaterOrEqualExpression;
            // The literal must be on the right. For example, v >= 2 matches, while 2 >= v is not
            // accepted because CreateInstance never swaps the operands.
            return (bexpr.Op1.Type == SymbolType.Variable && bexpr.Op2.Type == SymbolType.NumberLiteral);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // There is no null check on the cast, so callers must gate this with Supports.
            BinaryGreaterOrEqualExpression bexpr = expr as BinaryGreaterOrEqualExpression;
            return new RegGreaterEqualDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Op1 supplies the register number and Op2 supplies the literal, following the Var4Bit
            // marker and FBG. TruePath is appended as the jump target.
            return new NyasmCommand("M_QCI_JmpVarGeqDat",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var4Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op2.NumberValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)));
        }
    }
}
