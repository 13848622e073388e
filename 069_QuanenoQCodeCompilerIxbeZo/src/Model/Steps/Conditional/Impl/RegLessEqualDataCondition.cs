/*
 * Compiles <= between a 4-bit Variable on the left and a number literal on the right into an
 * M_QCI_JmpVarLeqDat jump to TruePath. Supports filters the expression, CreateInstance copies the
 * operands as written, and Codegen emits the register number, the literal and the path.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (4 bit) less or equal Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarLeqDat">M_QCI_JmpVarLeqDat</cite>
    /// </summary>
    internal class RegLessEqualDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Constant true.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // This rejects anything other than a less-or-equal expression, before the cast.
            if (!(expr is BinaryLessOrEqualExpression))
                return false;

            BinaryLessOrEqualExpression bexpr = expr as BinaryLessOrEqualExpression;
            // The test requires SymbolType.Variable, which separates this from
            // Reg8LessEqualDataCondition, which requires RegVariable. A literal-first form such as
            // 4 <= v is not accepted.
            return (bexpr.Op1.Type == SymbolType.Variable && bexpr.Op2.Type == SymbolType.NumberLiteral);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The cast result is not null-checked, so Supports must have passed first.
            BinaryLessOrEqualExpression bexpr = expr as BinaryLessOrEqualExpression;
            return new RegLessEqualDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // This uses the same command name as the 8-bit <= data variant, but passes the Var4Bit
            // marker with FBG, Op1's register and Op2's literal, then the TruePath group.
            return new NyasmCommand("M_QCI_JmpVarLeqDat",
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
