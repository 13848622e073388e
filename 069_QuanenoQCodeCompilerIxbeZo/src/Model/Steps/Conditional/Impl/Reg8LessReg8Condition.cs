/*
 * Matches a strict less-than between two 8-bit register variables and produces an
 * M_QCI_JmpVarLtVar command that branches to TruePath. The expression passes through Supports,
 * which checks the shape, then CreateInstance, which captures the operands, then Codegen, which
 * emits the command with both register numbers.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// <P>variable (8 bit) less  variable (8 bit) --> jmp .target </P>
    /// <cite ref="M_QCI_JmpVarLtVar">M_QCI_JmpVarLtVar</cite>
    /// </summary>
    internal class Reg8LessReg8Condition : AbstractBinaryOperandCondition
    {
        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        public override bool SupportsNY4plus
        {
            get { return true; }
        }

        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // A <= expression is a different type and is rejected here; Reg8LessEqualReg8Condition
            // matches that one.
            if (!(expr is BinaryLessExpression))
                return false;

            BinaryLessExpression bexpr = expr as BinaryLessExpression;
            // Both operands must be RegVariable. For example, a < b matches, while a < 3 has no
            // matching handler in this set.
            return (bexpr.Op1.Type == SymbolType.RegVariable && bexpr.Op2.Type == SymbolType.RegVariable);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            // The cast is not null-checked, so this relies on Supports having accepted expr.
            BinaryLessExpression bexpr = expr as BinaryLessExpression;
            // The order is kept as written, so a < b is encoded with a first and b second.
            return new Reg8LessReg8Condition() { Op1 = bexpr.Op1, Op2 = bexpr.Op2 };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // This emits the 8-bit marker, FBG, and the two register numbers in comparison order,
            // followed by the TruePath jump target.
            return new NyasmCommand("M_QCI_JmpVarLtVar",
                new NyasmExpressionCollection().
                    Add(new INyasmExpression[]{
                        FirmwareApi.Var8Bit,
                        FBG,
                        CodegenHelper.AsExpression(Op1.RegisterValue),
                        CodegenHelper.AsExpression(Op2.RegisterValue)
                    }).
                    Add(PathUtils.ConvertToPathParameter(provider,TruePath)));
        }
    }
}
