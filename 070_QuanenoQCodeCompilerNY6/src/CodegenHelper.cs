/*
 * Turns compiler values into Nyasm expressions for code generation. Ports and integers go through
 * static dictionaries, so repeated calls with an equal key return the same expression object.
 * Strings, register pages and register names each get a new identifier expression built from their
 * text. Channels are cast to int and reuse the integer cache. NeedRpt5 decides by the chip series
 * of a mask ROM body.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6
{
    static class CodegenHelper
    {
        /// <summary>
        /// This cache is shared by every caller for the life of the process, and entries are never
        /// removed.
        /// </summary>
        private static Dictionary<MicronPort, INyasmExpression> ports =
            new Dictionary<MicronPort, INyasmExpression>();

        public static INyasmExpression AsExpression(this MicronPort port)
        {
            if (ports.ContainsKey(port))
            {
                return ports[port];
            }
            else
            {
                ports[port] = new NyasmIdentifierExpression(port.ToString());
                return ports[port];
            }
        }
        
        private static Dictionary<int, INyasmExpression> numbers =
            new Dictionary<int, INyasmExpression>();

        public static INyasmExpression AsExpression(this int number)
        {
            if (numbers.ContainsKey(number))
            {
                return numbers[number];
            }
            else
            {
                // Each expression is created once per distinct value; for example, a second call
                // with 5 returns the object stored by the first call.
                numbers[number] = new NyasmNumberExpression(number, 16, 4);
                return numbers[number];
            }
        }
        
        public static INyasmExpression AsExpression(this string str)
        {
            return new NyasmIdentifierExpression(str);
        }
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

        public static bool NeedRpt5(this IMaskRom body)
        {
            switch (body.Series)
            {
                case ChipSeries.NY1AA:
                    return true;
                default:
                    return false;

            }
        }
    }
}
