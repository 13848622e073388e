/*
 * Matches an equality test between an IO pin and a one-bit number and emits a jump to TruePath
 * when the pin bit equals that number. Supports accepts either operand order. CreateInstance puts
 * the pin into Op1 whichever side it came from, and Codegen relies on that order.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class PinEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryEqualExpression))
            {
                return false;
            }
            var instance = expr as BinaryEqualExpression;
            // Since && binds tighter than ||, these are two whole alternatives: pin == 1-bit
            // number, or 1-bit number == pin. A number of bit width 2 fails both.
            return instance.Op1.Type == SymbolType.IO_PIN && instance.Op2.Type == SymbolType.NUMBER && instance.Op2.BitWidth == 1
                || instance.Op1.Type == SymbolType.NUMBER && instance.Op1.BitWidth == 1 && instance.Op2.Type == SymbolType.IO_PIN;
        }


        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var instance = expr as BinaryEqualExpression;
            if (instance.Op1.Type == SymbolType.IO_PIN)
            {
                return new PinEqualDataCondition() { Op1 = instance.Op1, Op2 = instance.Op2 };
            }
            else
            {
                return new PinEqualDataCondition() { Op1 = instance.Op2, Op2 = instance.Op1 };
            }
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_JmpPxbEquBit", new INyasmExpression[] { FBG, Op1.PinValue.Port.AsExpression(), Op1.PinValue.Feet.AsExpression(), Op2.NumberValue.AsExpression() }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }
    }
}
