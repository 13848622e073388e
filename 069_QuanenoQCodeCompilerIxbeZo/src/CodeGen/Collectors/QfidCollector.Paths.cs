using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    partial class QfidCollector
    {
        /// <summary>
        /// The two table words for a tag's path, laid out as IxbeZoCodegenHelper lays out path
        /// table entries. QFID paths are foreground paths (thread 0); an empty name, "x" or "off"
        /// gives the empty entry 0x300, 0.
        /// </summary>
        private IEnumerable<INyasmExpression> getCodegenData(string path, IPathService paths)
        {
            if (string.IsNullOrEmpty(path) ||
                string.Compare("x", path, true) == 0 ||
                string.Compare("off", path, true) == 0 ||
                !paths.Exists(path, ThreadType.FG))
            {
                return new INyasmExpression[]
                {
                    CodegenHelper.AsExpression(0x300),
                    CodegenHelper.AsExpression(0)
                };
            }
            var label = RenderFormat.FormatPathLabel(path);
            return new INyasmExpression[]
            {
                new NyasmBitOrExpression(
                    new NyasmLeftShiftExpression(CodegenHelper.AsExpression((int)ThreadType.FG), CodegenHelper.AsExpression(8)),
                    new NyasmMidExpression(CodegenHelper.AsExpression(label))
                ),
                new NyasmBitOrExpression(
                    new NyasmLeftShiftExpression(
                        new NyasmBitAndExpression(
                            new NyasmHigh0Expression(CodegenHelper.AsExpression(label)), CodegenHelper.AsExpression(0x3)),
                        CodegenHelper.AsExpression(8)),
                    new NyasmLowExpression(CodegenHelper.AsExpression(label))
                )
            };
        }
    }
}
