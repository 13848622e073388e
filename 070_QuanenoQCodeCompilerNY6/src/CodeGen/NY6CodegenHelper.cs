using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6
{
    internal static class NY6CodegenHelper
    {
        /// <summary>
        /// The two words of a path table entry, in the layout of the input state tables: the thread
        /// shifted left 8 with the label's middle byte, then bits 16 to 17 of the label shifted
        /// left 8 with its low byte. A path, or a label inside a path, is looked up as
        /// PathUtils.ConvertToPathParameter does; an empty name gives the empty entry 0x300, 0.
        /// </summary>
        public static IEnumerable<INyasmExpression> GeneratePathTableEntry(string pathName, IServiceProvider provider)
        {
            if (string.IsNullOrEmpty(pathName))
            {
                return new INyasmExpression[] { CodegenHelper.AsExpression(0x300), CodegenHelper.AsExpression(0) };
            }

            // ConvertToPathParameter gives the thread and then the label, and throws for an unknown
            // name.
            var parameters = new List<INyasmExpression>(PathUtils.ConvertToPathParameter(provider, pathName));
            var thread = parameters[0];
            var label = parameters[1];
            return new INyasmExpression[]
            {
                new NyasmBitOrExpression(
                    new NyasmLeftShiftExpression(thread, CodegenHelper.AsExpression(8)),
                    new NyasmMidExpression(label)),
                new NyasmBitOrExpression(
                    new NyasmLeftShiftExpression(new NyasmBitAndExpression(new NyasmHigh0Expression(label), CodegenHelper.AsExpression(0x3)), CodegenHelper.AsExpression(8)),
                    new NyasmLowExpression(label)),
            };
        }
    }
}
