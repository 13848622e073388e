/*
 * Compiles an equality test between a port and a number, in either order, into a single
 * compare-and-jump instruction. There is no width check here, unlike the pin commands. The number
 * is passed as an operand of the instruction rather than being used to choose the instruction.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// jmp to label when the port equal value
    /// </summary>
    class PortEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// port == #0xA or
        /// #0xA == port
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryEqualExpression)) return false;

            var binExpr = expr as BinaryEqualExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            // Only the operand kinds are checked, not BitWidth. For example, port == #0xA and #0xA
            // == port both match.
            return (op1.NY9TType == NY9TSymbolType.PORT &&
                op2.NY9TType == NY9TSymbolType.NUMBER) ||
                (op1.NY9TType == NY9TSymbolType.NUMBER &&
                op2.NY9TType == NY9TSymbolType.PORT);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryEqualExpression;
            // When the number comes first, the operands are swapped, so Op1 is always the port and
            // Op2 the number, which is what Codegen reads.
            if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.PORT)
            {
                return new PortEqualDataCondition
                {
                    Op1 = binExpr.Op1 as NY9TOperand,
                    Op2 = binExpr.Op2 as NY9TOperand
                };
            }
            else
            {
                return new PortEqualDataCondition
                {
                    Op1 = binExpr.Op2 as NY9TOperand,
                    Op2 = binExpr.Op1 as NY9TOperand
                };
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The operands are, in order: the port from Op1, the number from Op2, and the TruePath
            // label taken when the two are equal.
            return new NyasmCommand("Px_E_DATA_LABEL",
                CodegenHelper.AsExpression(Op1.PortValue),
                CodegenHelper.AsExpression(Op2.NumberValue),
                CodegenHelper.AsExpression(TruePath));
        }
    }
}
