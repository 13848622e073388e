/*
 * Compiles an inequality test between a port and a number, in either order, into a single
 * instruction. That instruction jumps to TruePath when the port value differs from the number.
 * Operands are matched and ordered just as for the port equality command, with no BitWidth
 * restriction.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// this class impl the ConditionalCommand.
    /// please see AbstractBinaryOperandConditionalCommand
    /// </summary>
    class PortNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// port != #0xA or
        /// #0xA != port
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Any expression other than an inequality is rejected before the casts, so binExpr is
            // never null afterwards.
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression)) return false;
            var binExpr = expr as BinaryNotEqualExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            // For example, port != #0xA and #0xA != port both match, whatever the number's width.
            return (op1.NY9TType == NY9TSymbolType.PORT &&
                op2.NY9TType == NY9TSymbolType.NUMBER) ||
                (op1.NY9TType == NY9TSymbolType.NUMBER &&
                op2.NY9TType == NY9TSymbolType.PORT);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryNotEqualExpression;
            // When the number comes first, the operands are swapped so that Op1 is always the
            // port, as Codegen expects.
            if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.PORT)
            {
                return new PortNotEqualDataCondition
                {
                    Op1 = binExpr.Op1 as NY9TOperand,
                    Op2 = binExpr.Op2 as NY9TOperand
                };
            }
            else
            {
                return new PortNotEqualDataCondition
                {
                    Op1 = binExpr.Op2 as NY9TOperand,
                    Op2 = binExpr.Op1 as NY9TOperand
                };
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Unlike the pin commands, no inversion is needed here, because a dedicated not-equal
            // instruction takes the port, the number and the label directly.
            return new NyasmCommand("Px_NE_DATA_Label",
                CodegenHelper.AsExpression(Op1.PortValue),
                CodegenHelper.AsExpression(Op2.NumberValue),
                CodegenHelper.AsExpression(TruePath));
        }
    }
}
