/*
 * Converts ports, numbers, strings, channels, register pages and register names into Nyasm
 * expressions for code generation, and tells which mask ROM bodies need RPT5. Port and number
 * expressions are kept in static caches and reused on repeat requests. String, page and name
 * conversions build a new identifier on each call. Channels go through the number cache.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal static class CodegenHelper
    {
        /// <summary>
        /// Keyed by port; an entry is added on the first request and never removed by this class.
        /// </summary>
        private static Dictionary<MicronPort, INyasmExpression> ports = new Dictionary<MicronPort, INyasmExpression>();
        private static Dictionary<int, INyasmExpression> numbers = new Dictionary<int, INyasmExpression>();

        public static INyasmExpression AsExpression(this MicronPort port)
        {
            if (ports.ContainsKey(port))
            {
                return ports[port];
            }

            ports[port] = new NyasmIdentifierExpression(port.ToString());

            return ports[port];
        }

        public static INyasmExpression AsExpression(this int number)
        {
            if (numbers.ContainsKey(number))
            {
                return numbers[number];
            }

            // Every cached number is built with the same fixed arguments 16 and 4, so two calls
            // with the same value share one expression.
            numbers[number] = new NyasmNumberExpression(number, 16, 4);

            return numbers[number];
        }

        public static INyasmExpression AsExpression(this string str)
        {
            return new NyasmIdentifierExpression(str);
        }

        public static INyasmExpression AsExpression(this Channel ch)
        {
            // A channel becomes its integer value, so channel 3 and the number 3 return the same
            // cached expression.
            return ((int)ch).AsExpression();
        }

        public static INyasmExpression AsExpression(this RegisterPage page)
        {
            return page.ToString().AsExpression();
        }

        public static INyasmExpression AsExpression(this RegisterName reg)
        {
            return reg.ToString().AsExpression();
        }

        /// <summary>
        /// True only for the six IR carrier mask ROM ids listed; any other id gives false.
        /// </summary>
        public static bool NeedRpt5(this IMaskRom body)
        {
            switch (body.Id)
            {
                case MaskRomId.IR_CARRIER:
                case MaskRomId.IR_MOD_CARRIER:
                case MaskRomId.IR_MOD_CARRIER_CCP:
                case MaskRomId.IR_MOD_CARRIER_NEC13:
                case MaskRomId.IR_MOD_CARRIER_SIRCD12:
                case MaskRomId.IR_MOD_CARRIER_SIRCD15:
                    return true;

                default:
                    return false;
            }
        }


    }
}
