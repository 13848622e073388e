/*
 * Compiles an equality test between one pin and a one-bit number into a single conditional jump.
 * Supports accepts the pin on either side. CreateInstance puts the operands in a fixed order, with
 * Op1 as the pin and Op2 as the number. Codegen relies on that order: it picks the instruction
 * from the number and passes the pin's Port, its Feet and the TruePath label.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps.Conditional.Impl
{
    /// <summary>
    /// jmp to label when the pin value equal 0 or 1
    /// </summary>
    class PinEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        /// <summary>
        /// pin == #0 or
        /// #0 == pin
        /// pin == #1 or
        /// #1 == pin
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            // Any expression other than an equality is rejected before the casts below, so binExpr
            // is never null past this point.
            if (!(expr is Quaneno.QCode.Compiler.Model.BinaryEqualExpression)) return false;

            var binExpr = expr as BinaryEqualExpression;
            var op1 = binExpr.Op1 as NY9TOperand;
            var op2 = binExpr.Op2 as NY9TOperand;

            // Either order matches as long as the number has BitWidth 1. For example, pin == #1
            // and #0 == pin both pass, while a pin compared with a wider number is left for
            // another command.
            return (op1.NY9TType == NY9TSymbolType.PIN &&
                op2.NY9TType == NY9TSymbolType.NUMBER &&
                op2.BitWidth == 1) ||
                (op1.NY9TType == NY9TSymbolType.NUMBER &&
                op1.BitWidth == 1 &&
                op2.NY9TType == NY9TSymbolType.PIN);
        }

        protected override IOperandCommand CreateInstance(IBinaryCompareExpression expr)
        {
            var binExpr = expr as BinaryEqualExpression;
            // When the number is written first, the operands are swapped, so #1 == pin yields Op1
            // = pin and Op2 = #1. Codegen reads Op1.PinValue and Op2.NumberValue, so it depends on
            // this order.
            if ((binExpr.Op1 as NY9TOperand).NY9TType == NY9TSymbolType.PIN)
            {
                return new PinEqualDataCondition
                {
                    Op1 = binExpr.Op1 as NY9TOperand,
                    Op2 = binExpr.Op2 as NY9TOperand
                };
            }
            else
            {
                return new PinEqualDataCondition
                {
                    Op1 = binExpr.Op2 as NY9TOperand,
                    Op2 = binExpr.Op1 as NY9TOperand
                };
            }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // A zero value selects the jump-on-0 instruction, and any nonzero value selects the
            // jump-on-1 instruction.
            if(Op2.NumberValue==0)
            {
                return new NyasmCommand("Px@n_0_Label",
                CodegenHelper.AsExpression(Op1.PinValue.Port),
                CodegenHelper.AsExpression(Op1.PinValue.Feet),
                CodegenHelper.AsExpression(TruePath));
            }
            else
            {
                return new NyasmCommand("Px@n_1_Label",
                CodegenHelper.AsExpression(Op1.PinValue.Port),
                CodegenHelper.AsExpression(Op1.PinValue.Feet),
                CodegenHelper.AsExpression(TruePath));
            }
        }
    }
}
