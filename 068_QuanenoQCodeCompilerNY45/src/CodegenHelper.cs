 /*
  * Extension methods that turn ports, integers, strings, integer arrays, channels and RAM page
  * numbers into nyasm expressions for code generation. Port and integer conversions are memoised
  * in two static dictionaries, so a repeat request for the same port or number returns the same
  * expression object for the life of the process. A Channel is cast to int and goes through the
  * integer path, so it shares that cache.
  */
 using Quaneno.Core;
 using Quaneno.QCode.Compiler.CodeGen.Nyasm;
 using System;
 using System.Collections.Generic;
 
 namespace Quaneno.QCode.Compiler.NY45
 {
     static class CodegenHelper
     {
         #region AsExpression
         /// <summary>
         /// Convert a micron port to nyasm expression
         /// </summary>
         public static INyasmExpression AsExpression(this MicronPort port)
         {
             // Cache lookup keyed by port; on a miss the identifier is built from the port's
             // ToString text and stored before it is returned.
             if (ports.ContainsKey(port))
                 return ports[port];
 
             ports[port] = new NyasmIdentifierExpression(port.ToString());
             return ports[port];
         }
 
         /// <summary>
         /// Convert a number to nyasm expression
         /// </summary>
         public static INyasmExpression AsExpression(this int number)
         {
             // On a miss the number expression is created with the arguments 16 and 4 and cached,
             // so later calls with the same value reuse that instance.
             if (numbers.ContainsKey(number))
                 return numbers[number];
 
             numbers[number] = new NyasmNumberExpression(number, 16, 4);
             return numbers[number];
         }
 
         /// <summary>
         /// Not cached: each call builds a new identifier expression from the raw text.
         /// </summary>
         public static INyasmExpression AsExpression(this string str)
         {
             return new NyasmIdentifierExpression(str);
 
         }
 
         /// <summary>
         /// A list of numbers, written in decimal and separated by commas.
         /// </summary>
         public static INyasmExpression AsExpression(this int[] numbers)
         {
             // Example: { 1, 2, 3 } becomes the single identifier text "1, 2, 3".
             return new NyasmIdentifierExpression(String.Join(", ", numbers));
         }
 
         public static INyasmExpression AsExpression(this Channel ch)
         {
             // Because of the cast, a channel and its numeric value resolve to the same cached
             // expression.
             return AsExpression((int)ch);
         }
 
 
 
         #endregion
 
         #region AsPageExpression
 
         public static INyasmExpression AsPageExpression(this int page)
         {
             // Only pages 0 to 3 map to FirmwareApi page expressions; any other value, negative
             // ones included, throws ArgumentException.
             switch (page)
             {
                 case 0:
                     return FirmwareApi.Page0;
                 case 1:
                     return FirmwareApi.Page1;
                 case 2:
                     return FirmwareApi.Page2;
                 case 3:
                     return FirmwareApi.Page3;
                 default:
                     throw new ArgumentException("RAM page out of range");
             }
         }
 
         #endregion
 
         /// <summary>
         /// Static and shared by all callers; entries are never removed.
         /// </summary>
         private static Dictionary<MicronPort, INyasmExpression> ports = new Dictionary<MicronPort, INyasmExpression>();
         private static Dictionary<int         , INyasmExpression> numbers = new Dictionary<int         , INyasmExpression>();
     }
 }
