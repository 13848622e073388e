/*
 * Inequality counterpart of the pin test: it accepts an IO pin compared by != with a one-bit
 * number, in either order, and emits a jump to TruePath. CreateInstance swaps the operands when
 * needed so that Codegen can read the pin from Op1 and the number from Op2.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.Conditional.Impl
{
    class PinNotEqualDataCondition : AbstractBinaryOperandConditionalCommand
    {
        protected override bool Supports(IBinaryCompareExpression expr)
        {
            if (!(expr is BinaryNotEqualExpression))
            {
                return false;
            }
            var instance = expr as BinaryNotEqualExpression;
            return instance.Op1.Type == SymbolType.IO_PIN && instance.Op2.Type == SymbolType.NUMBER && instance.Op2.BitWidth == 1
                || instance.Op1.Type == SymbolType.NUMBER && instance.Op1.BitWidth == 1 && instance.Op2.Type == SymbolType.IO_PIN;
        }


        /// <summary>
        /// Expects an expression that Supports already accepted; any other type leaves instance
        /// null, and the Op1 access throws.
        /// </summary>
        public override IOperandCommand CreateInstance(IExpression expr)
        {
            var instance = expr as BinaryNotEqualExpression;
            if (instance.Op1.Type == SymbolType.IO_PIN)
            {
                return new PinNotEqualDataCondition() { Op1 = instance.Op1, Op2 = instance.Op2 };
            }
            else
            {
                return new PinNotEqualDataCondition() { Op1 = instance.Op2, Op2 = instance.Op1 };
            }
        }

        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            // Arguments go in the order FBG, port, pin, bit value, followed by the path parameters
            // that PathUtils builds for TruePath.
            return new NyasmCommand("M_QCI_JmpPxbNeqBit", new INyasmExpression[] { FBG, Op1.PinValue.Port.ToString().AsExpression(), Op1.PinValue.Feet.AsExpression(), Op2.NumberValue.AsExpression() }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath)));
        }
    }
}
