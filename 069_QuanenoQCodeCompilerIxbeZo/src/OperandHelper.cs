using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    static class OperandHelper
    {
        /// <summary>
        /// The macro parameters of one operand: a number as its value, a 4-bit register as its
        /// name, and a wider register as its two nibble registers, high then low unless
        /// XiLowToHigh is set.
        /// </summary>
        public static IEnumerable<INyasmExpression> ToParameters(this Operand op, IServiceProvider provider, bool XiLowToHigh = false)
        {
            if (op.Type == SymbolType.NUMBER)
            {
                return new[] { op.NumberValue.AsExpression() };
            }
            if (op.BitWidth > 4)
            {
                var high = (op.RegisterValue + "h").AsExpression();
                var low = (op.RegisterValue + "l").AsExpression();
                return XiLowToHigh ? new[] { low, high } : new[] { high, low };
            }
            return new[] { op.RegisterValue.AsExpression() };
        }
    }
}
