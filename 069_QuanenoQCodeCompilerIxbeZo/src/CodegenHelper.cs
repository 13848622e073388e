using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    /// <summary>
    /// コードジェネレータが用いる式変換ヘルパー
    /// </summary>
    static class CodegenHelper
    {
        /// <summary>
        /// Cache of port identifiers, so each port yields one shared expression object.
        /// </summary>
        private static Dictionary<MicronPort, INyasmExpression> ports =
            new Dictionary<MicronPort, INyasmExpression>();

        /// <summary>
        /// Cache of number expressions keyed by value.
        /// </summary>
        private static Dictionary<int, INyasmExpression> numbers =
            new Dictionary<int, INyasmExpression>();

        public static INyasmExpression AsExpression(this MicronPort port)
        {
            if (ports.ContainsKey(port))
            {
                return ports[port];
            }
            ports[port] = new NyasmIdentifierExpression(port.ToString());
            return ports[port];
        }

        /// <summary>
        /// Numbers render as hexadecimal with width 4.
        /// </summary>
        public static INyasmExpression AsExpression(this int number)
        {
            if (numbers.ContainsKey(number))
            {
                return numbers[number];
            }
            numbers[number] = new NyasmNumberExpression(number, 16, 4);
            return numbers[number];
        }

        public static INyasmExpression AsExpression(this string str)
        {
            return new NyasmIdentifierExpression(str);
        }

        /// <summary>
        /// Channels are emitted as their underlying integer value.
        /// </summary>
        public static INyasmExpression AsExpression(this Channel ch)
        {
            return ((int)ch).AsExpression();
        }

        public static INyasmExpression AsExpression(this RegisterPage page)
        {
            return page.ToString().AsExpression();
        }

        public static INyasmExpression AsExpression(this RegisterName name)
        {
            return name.ToString().AsExpression();
        }

        /// <summary>
        /// RPT0 to RPT4 hold a 20-bit ROM pointer; bodies whose ROM needs the 22-bit pointer
        /// (last word address at 0x200000 or above, as the config block selects it) also have RPT5.
        /// </summary>
        public static bool NeedRpt5(this IMaskRom body)
        {
            return body.RomSizeInWord - 1 >= 0x200000;
        }
    }
}
