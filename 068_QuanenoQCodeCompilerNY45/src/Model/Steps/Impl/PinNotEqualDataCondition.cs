/*
 * Turns an inequality test between a pin and a one-bit number into one conditional Nyasm command.
 * The same label pair as the pin equality condition is used, with the meaning swapped. Supports
 * checks the operator, the operand kinds and the number's width in a single expression.
 * CreateInstance puts the pin in Op1 and the number in Op2. Codegen maps the number to the
 * opposite label and passes the pin's port and feet as operands.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.Impl
{
    internal class PinNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression)) return false;
            var t = expr as BinaryNotEqualExpression;
            // The BitWidth test is tied to whichever side is the number, so "P != 1" and "1 != P"
            // are both accepted, but a wider number on either side is rejected.
            return (t.Op1.Type == SymbolType.Pin && t.Op2.Type == SymbolType.Number && t.Op2.BitWidth == 1
                    || t.Op1.Type == SymbolType.Number && t.Op1.BitWidth == 1 && t.Op2.Type == SymbolType.Pin);
        }

        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var t = expr as BinaryNotEqualExpression;
            // The operands are normalised so that Op1 is always the pin; Codegen reads
            // Op1.PinValue without checking its type.
            if (t.Op1.Type == SymbolType.Pin)
                return new PinNotEqualDataCondition()
                {
                    Op1 = t.Op1,
                    Op2 = t.Op2
                };
            else
                return new PinNotEqualDataCondition()
                {
                    Op1 = t.Op2,
                    Op2 = t.Op1
                };
        }


        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var label = "";
            // The labels are inverted relative to equality: "P != 0" emits the _1_ label and "P !=
            // 1" emits the _0_ label. For any other value, label stays empty.
            if (Op2.NumberValue == 0)
            {
                label = "Px@n_1_Label";
            }
            else if (Op2.NumberValue == 1)
            {
                label = "Px@n_0_Label";
            }

            return new NyasmCommand(label,
                CodegenHelper.AsExpression(Op1.PinValue.Port),
                CodegenHelper.AsExpression(Op1.PinValue.Feet)
            );
        }

        #region Overrides of AbstractBinaryOperandConditionalCommand

        /// <summary>
        /// Always true for this condition, as in the other pin and port conditions.
        /// </summary>
        public override bool NeedPrecharge
        {
            get;
        } = true;
        #endregion
    }
}
