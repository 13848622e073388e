/*
 * Extension methods that turn ports, integers, strings, channels, RAM page numbers and register
 * values into Nyasm expressions. Ports and integers are cached in two static dictionaries, so
 * asking twice for the same value returns the same expression object. Strings get a new identifier
 * on every call. Channel and register values reuse the integer and string conversions, so they
 * share those paths.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using System;
	using System.Collections.Generic;

    static class CodegenHelper
    {
        static Dictionary<MicronPort, INyasmExpression> ports = new Dictionary<MicronPort, INyasmExpression>();
        static Dictionary<int, INyasmExpression> numbers = new Dictionary<int, INyasmExpression>() 
        {
        };
        public static INyasmExpression AsExpression(this MicronPort port)
        {
            if(ports.ContainsKey(port))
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
            // A new number is built once with the arguments 16 and 4, then cached; for example, a
            // second call for 10 returns the instance made by the first call.
            numbers[number] = new NyasmNumberExpression(number, 16, 4);
            return numbers[number];
        }

        public static INyasmExpression AsExpression(this string str)
        {
            return new NyasmIdentifierExpression(str);
        }

        public static INyasmExpression AsExpression(this QCode.Channel ch)
        {
            // The channel's integer value is used, so channels share the integer cache with plain
            // numbers.
            return ((int)ch).AsExpression();
        }

        public static INyasmExpression AsPageExpression(this int page)
        {
            // Only pages 0 and 1 map to the firmware page constants; any other value, such as 2,
            // throws ArgumentException.
            switch(page)
            {
            case 0:
                return FirmwareApi.PAGE0;
            case 1:
                return FirmwareApi.PAGE1;
            default:
                throw new ArgumentException("RAM page out of range");
            }
        }

        public static INyasmExpression AsExpression(this RegisterPage page)
        {
            return page.ToString().AsExpression();
        }

        public static INyasmExpression AsExpression(this RegisterName name)
        {
            return name.ToString().AsExpression();
        }
    }
}
