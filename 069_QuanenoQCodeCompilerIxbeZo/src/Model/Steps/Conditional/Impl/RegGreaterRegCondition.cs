/*
 * Converts a strict > comparison between two 4-bit Variable operands into an M_QCI_JmpVarGtVar
 * jump to TruePath. Supports checks the shape, CreateInstance copies both operands into a new
 * condition without reordering, and Codegen writes the command with both register numbers.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (4 bit) greater variable (4 bit) --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarGtVar">M_QCI_JmpVarGtVar</cite>
    /// </summary>
    internal class RegGreaterRegCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// A fixed true result.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // A >= expression is a different type and fails here. RegGreaterEqualRegCondition
            // matches that one.
            if (!(expr is BinaryGreaterExpression))
                return false;

            BinaryGreaterExpression bexpr = expr as BinaryGreaterExpression;
            // Both operands must be 4-bit Variables. For example, a > b matches, but a > 4 goes to
            // RegGreaterDataCondition instead.
            return (bexpr.Op1.Type == SymbolType.Variable && bexpr.Op2.Type == SymbolType.Variable);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The cast is not checked for null, so Supports must have returned true first.
            BinaryGreaterExpression bexpr = expr as BinaryGreaterExpression;
            return new RegGreaterRegCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // This emits Var4Bit, FBG, and the register numbers of Op1 then Op2, followed by the
            // TruePath parameter.
            return new NyasmCommand("M_QCI_JmpVarGtVar",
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
