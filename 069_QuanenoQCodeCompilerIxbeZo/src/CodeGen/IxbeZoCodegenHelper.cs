/*
 * Builds a two-word thread table entry for a path or label name. The name is resolved first as a
 * path through IPathService and then as a label through ILabelService, which yields a thread index
 * and the assembler label to point at. Both results are then packed into expressions for the
 * assembler to evaluate. An empty name short-circuits to a fixed pair before any service is
 * requested.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen
{
    /// <summary>
    /// 内部向けコードジェネレータが用いる各種ヘルパーメソッドを提供します
    /// </summary>
    internal static class IxbeZoCodegenHelper
    {
        /// <summary>
        /// 指定したパス、ラベルに対応するスレッドテーブルのエントリを生成します
        /// </summary>
        /// <param name="pathName">パス・ラベル名</param>
        /// <param name="provider">サービスプロバイダ</param>
        /// <returns>スレッドテーブルエントリの生成式(2ワード分)</returns>
        public static IEnumerable<INyasmExpression> GeneratePathTableEntry(string pathName, IServiceProvider provider)
        {
            // A null or empty name returns the constant words 0x300 and 0 and never reaches the
            // services.
            if (string.IsNullOrEmpty(pathName))
            {
                return new INyasmExpression[]{
                    CodegenHelper.AsExpression(0x300),
                    CodegenHelper.AsExpression(0)
                };
            }
            var pathService = provider.GetService<IPathService>();
            var labelService = provider.GetService<ILabelService>();
            // If the name is neither a known path nor an existing label, these defaults survive.
            // Index -1 and an empty label string then feed the expressions below.
            var threadType = ThreadType.UNKNOWN;
            int threadIndex = -1;
            string labelStr = string.Empty;
            if (pathService.TryGetThreadType(pathName, out threadType))
            {
                threadIndex = (int)threadType;
                // Thread types other than FG, BG1 and BG2 keep the cast index but leave labelStr
                // empty.
                switch (threadType)
                {
                    case ThreadType.FG:
                        labelStr = RenderFormat.FormatPathLabel(pathName);
                        break;
                    case ThreadType.BG1:
                    case ThreadType.BG2:
                        labelStr = RenderFormat.FormatBgPathLabel(pathName);
                        break;
                }
            }
            else if (labelService.Exists(pathName))
            {
                var labelDef = labelService.Get(pathName);
                // The index follows the type of the label's parent path. A parent of any other
                // type leaves the index at -1, while the label string is still set.
                if (labelDef.ParentPath is QCodePath)
                {
                    threadIndex = 0;
                }
                else if (labelDef.ParentPath is QCodeBgPath1)
                {
                    threadIndex = 1;
                }
                else if (labelDef.ParentPath is QCodeBgPath2)
                {
                    threadIndex = 2;
                }
                labelStr = RenderFormat.LABEL_PREFIX + pathName;
            }
            // The first word is the thread index shifted left by 8, ORed with the label's Mid
            // expression, so index 2 gives 0x200 | Mid. The second word takes the label's High0
            // masked to two bits, shifts it into bits 8 and 9, and ORs in its Low expression. For
            // example, a High0 of 5 contributes (5 & 3) << 8 = 0x100.
            return new INyasmExpression[]{
                new NyasmBitOrExpression(
                    new NyasmLeftShiftExpression(CodegenHelper.AsExpression(threadIndex), CodegenHelper.AsExpression(8)),
                    new NyasmMidExpression(CodegenHelper.AsExpression(labelStr))
                ),
                new NyasmBitOrExpression(
                    new NyasmLeftShiftExpression(
                        new NyasmBitAndExpression(
                            new NyasmHigh0Expression(CodegenHelper.AsExpression(labelStr)), CodegenHelper.AsExpression(0x3)),
                        CodegenHelper.AsExpression(8)),
                    new NyasmLowExpression(CodegenHelper.AsExpression(labelStr))
                )
            };
        }
    }
}
