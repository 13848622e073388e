/*
 * Matches == between two 4-bit Variable operands and emits M_QCI_JmpVarEquVar, which jumps to
 * TruePath. Supports checks the operator and the operand kinds, CreateInstance stores the operands
 * in source order in a new instance, and Codegen writes both register numbers with the Var4Bit
 * marker.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (4 bit) == variable (4 bit) --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarEquVar">M_QCI_JmpVarEquVar</cite>
    /// </summary>
    internal class RegEqualRegCondition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Returns a fixed true.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // The type guard runs before the cast so that bexpr is non-null below.
            if (!(expr is BinaryEqualExpression))
                return false;

            BinaryEqualExpression bexpr = expr as BinaryEqualExpression;
            // Both operands must be SymbolType.Variable. Mixing in a RegVariable or a literal
            // makes this return false.
            return (bexpr.Op1.Type == SymbolType.Variable && bexpr.Op2.Type == SymbolType.Variable);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The cast is used without a null check, so this depends on a prior successful
            // Supports call.
            BinaryEqualExpression bexpr = expr as BinaryEqualExpression;
            // No swap is needed because both operands have the same kind.
            return new RegEqualRegCondition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Unlike the variable-versus-data variant, this command takes no NotRandom group after
            // the path.
            return new NyasmCommand("M_QCI_JmpVarEquVar",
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
