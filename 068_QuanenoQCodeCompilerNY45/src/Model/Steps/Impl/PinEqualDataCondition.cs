/*
 * Turns an equality test between a pin and a one-bit number into a single conditional Nyasm
 * command. Supports accepts only a BinaryEqualExpression with one pin operand and one number
 * operand of width one, in either order. CreateInstance then builds a fresh instance with the pin
 * in Op1 and the number in Op2. Codegen relies on that order when it reads Op1.PinValue and
 * Op2.NumberValue: the number picks the label, and the pin's port and feet become the operands.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class PinEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression)) return false;
            var t = expr as BinaryEqualExpression;
            // && binds tighter than ||, so this reads as (pin, number) or (number, pin), and any
            // other pairing, such as two pins, is rejected.
            if (!(t.Op1.Type == SymbolType.Pin && t.Op2.Type == SymbolType.Number || t.Op1.Type == SymbolType.Number && t.Op2.Type == SymbolType.Pin)) return false;
            // The width check goes to whichever operand is the number; for "1 == P" that is Op1.
            return ((t.Op1.Type == SymbolType.Pin) ? t.Op2 : t.Op1).BitWidth == 1;
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var t = expr as BinaryEqualExpression;
            // Swapping the operands here means "P == 1" and "1 == P" both give Op1 = pin and Op2 =
            // 1, so Codegen needs no order check.
            if (t.Op1.Type == SymbolType.Pin)
                return new PinEqualDataCondition()
                {
                    Op1 = t.Op1,
                    Op2 = t.Op2
                };
            else
                return new PinEqualDataCondition()
                {
                    Op1 = t.Op2,
                    Op2 = t.Op1
                };
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var label = "";
            // A number of 0 selects the _0_ label and 1 selects the _1_ label; label starts empty
            // and only these two branches set it.
            if (Op2.NumberValue == 0)
            {
                label = "Px@n_0_Label";
            }
            else if (Op2.NumberValue == 1)
            {
                label = "Px@n_1_Label";
            }

            return new NyasmCommand(label,
                CodegenHelper.AsExpression(Op1.PinValue.Port.ToString()),
                CodegenHelper.AsExpression(Op1.PinValue.Feet)
            );
        }

        #region Overrides of AbstractBinaryOperandConditionalCommand

        /// <summary>
        /// Initialised to true, unlike the register conditions in this document, which leave it at
        /// the default false.
        /// </summary>
        public override bool NeedPrecharge
        {
            get;
        } = true;
        #endregion
    }
}
