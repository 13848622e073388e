/*
 * Handles >= between two 4-bit Variable operands and emits an M_QCI_JmpVarGeqVar command that
 * branches to TruePath. Supports checks the expression type and both operand kinds, CreateInstance
 * copies the operands in the order written, and Codegen passes both register numbers to the
 * command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (4 bit) greater or equal variable (4 bit) --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarGeqVar">M_QCI_JmpVarGeqVar</cite>
    /// </summary>
    internal class RegGreaterEqualRegCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// The value is always true.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Any other comparison type is excluded here, before the cast.
            if (!(expr is BinaryGreaterOrEqualExpression))
                return false;

            BinaryGreaterOrEqualExpression bexpr = expr as BinaryGreaterOrEqualExpression;
            // Both sides must be SymbolType.Variable. A literal on either side is not matched
            // here.
            return (bexpr.Op1.Type == SymbolType.Variable && bexpr.Op2.Type == SymbolType.Variable);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // This depends on Supports having accepted expr, because a null cast result would fail
            // on the next line.
            BinaryGreaterOrEqualExpression bexpr = expr as BinaryGreaterOrEqualExpression;
            // Source order matters: a >= b is encoded as Op1 = a, Op2 = b, and reversing them
            // would change the result.
            return new RegGreaterEqualRegCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The register numbers of Op1 and Op2 are emitted in comparison order after Var4Bit
            // and FBG, followed by the TruePath group.
            return new NyasmCommand("M_QCI_JmpVarGeqVar",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var4Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op2.RegisterValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)));
        }
    }
}
