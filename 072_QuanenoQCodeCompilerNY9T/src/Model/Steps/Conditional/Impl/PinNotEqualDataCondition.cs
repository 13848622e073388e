/*
 * Compiles an inequality test between one pin and a one-bit number into a single conditional jump.
 * It matches and orders operands just like the equality pin command, so Op1 is always the pin and
 * Op2 the number. Codegen inverts the test instead of using a separate not-equal instruction: a
 * one-bit pin that is not 0 must read 1, and the reverse also holds.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// this class impl the ConditionalCommand.
    /// please see AbstractBinaryOperandConditionalCommand
    /// </summary>
    class PinNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// pin != #0 or
        /// #0 != pin or
        /// pin != #1 or
        /// #1 != pin
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Any expression other than an inequality is rejected before the casts, so binExpr is
            // never null past this point.
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryNotEqualExpression)) return false;
            var binExpr = expr as BinaryNotEqualExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            // Either order matches, but the number must have BitWidth 1. For example, #0 != pin
            // passes, while pin != #0xA is not matched here.
            return (op1.NY9TType == NY9TSymbolType.PIN &&
                op2.NY9TType == NY9TSymbolType.NUMBER &&
                op2.BitWidth == 1) ||
                (op1.NY9TType == NY9TSymbolType.NUMBER &&
                op1.BitWidth == 1 &&
                op2.NY9TType == NY9TSymbolType.PIN);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryNotEqualExpression;
            // When the number is written first, the operands are swapped so that Codegen can
            // always read the pin from Op1 and the value from Op2.
            if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.PIN)
            {
                return new PinNotEqualDataCondition
                {
                    Op1 = binExpr.Op1 as NY9TOperand,
                    Op2 = binExpr.Op2 as NY9TOperand
                };
            }
            else
            {
                return new PinNotEqualDataCondition
                {
                    Op1 = binExpr.Op2 as NY9TOperand,
                    Op2 = binExpr.Op1 as NY9TOperand
                };
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // The mapping is inverted: pin != #0 emits the jump-on-1 instruction, and any nonzero
            // Op2, such as #1, emits the jump-on-0 instruction. Both jump to TruePath.
            if(Op2.NumberValue==0)
            {
                return new NyasmCommand("Px@n_1_Label",
                CodegenHelper.AsExpression(Op1.PinValue.Port),
                CodegenHelper.AsExpression(Op1.PinValue.Feet),
                CodegenHelper.AsExpression(TruePath));
            }
            else
            {
                return new NyasmCommand("Px@n_0_Label",
                CodegenHelper.AsExpression(Op1.PinValue.Port),
                CodegenHelper.AsExpression(Op1.PinValue.Feet),
                CodegenHelper.AsExpression(TruePath));
            }
        }
    }
}
