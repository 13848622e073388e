/*
 * Matches a strict < comparison of a 4-bit Variable with a number literal on the right and emits
 * M_QCI_JmpVarLtDat, which branches to TruePath. The expression passes through Supports, then
 * CreateInstance, which keeps the operands in order, and then Codegen, which produces the command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (4 bit) less  Data --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarLtDat">M_QCI_JmpVarLtDat</cite>
    /// </summary>
    internal class RegLessDataCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Returns true every time.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // The type is tested first so that the cast below succeeds.
            if (!(expr is BinaryLessExpression))
                return false;

            BinaryLessExpression bexpr = expr as BinaryLessExpression;
            // The variable must be on the left. For example, v < 8 matches, while 8 < v is
            // rejected because no operand swap exists.
            return (bexpr.Op1.Type == SymbolType.Variable && bexpr.Op2.Type == SymbolType.NumberLiteral);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The cast is dereferenced without a null check, so this is valid only after Supports
            // accepted expr.
            BinaryLessExpression bexpr = expr as BinaryLessExpression;
            return new RegLessDataCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The arguments are Var4Bit, FBG, Op1's register and Op2's literal, followed by the
            // TruePath jump parameter.
            return new NyasmCommand("M_QCI_JmpVarLtDat",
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
