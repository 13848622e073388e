/*
 * Emits the constant definitions for package test mode: a flag that tells whether the mode is on,
 * and for both the input and the output test pin a bit mask plus data and control port names. The
 * pin data comes from VALRATRA.Info and the flag from the option service. Collect adds seven
 * definitions per call.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Infos;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    /// <summary>
    /// 実行ファイルの静的定義を出力する
    /// </summary>
    class PackageTestModeCodeCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// 定数の定義。
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();

        #region INyasmDefinitionProvider メンバ

        /// <summary>
        /// The property is implemented explicitly, so the list can be reached only through the
        /// interface.
        /// </summary>
        IEnumerable<INyasmDefinition> INyasmDefinitionProvider.Definitions
        {
            get { return defs; }
        }

        #endregion

        #region INyasmContentProvider メンバ

        public void Collect(IServiceProvider provider)
        {
            var optService = provider.GetService<IOptionService>();

            // Final Test (package test mode)
            addDefine("Test", optService.PackageTestMode, "Final Test (package test mode)");

            var pintest = VALRATRA.Info.PackageTestInputPin;
            // The mask has one bit set at the pin position, so Feet 3 gives 1 << 3 = 8.
            addDefine("C_FT_In", 1 << pintest.Feet, "Final Test input pin");
            addDefine("P_FT_InData", pintest.Port.ToString());
            // The control name is the port's text with IO appended, so a port that prints as X
            // yields XIO.
            addDefine("P_FT_InCtrl", pintest.Port + "IO");

            var pintest2 = VALRATRA.Info.PackageTestOutputPin;
            addDefine("C_FT_Out", 1 << pintest2.Feet, "Final Test output pin");
            addDefine("P_FT_OutData", pintest2.Port.ToString());
            addDefine("P_FT_OutCtrl", pintest2.Port + "IO");
        }

        /// <summary>
        /// Booleans are written as 1 or 0 through the integer overload.
        /// </summary>
        private void addDefine(string name, bool value, string comment = "")
        {
            addDefine(name, value ? 1 : 0, comment);
        }

        /// <summary>
        /// Integer constants, including the flag and the masks, are built as NyasmNumberExpression
        /// with the arguments 16 and 4, and they carry the given comment.
        /// </summary>
        private void addDefine(string name, int value, string comment = "")
        {
            defs.Add(new NyasmDefinition()
            {
                Name = name,
                Value = new NyasmNumberExpression(value, 16, 4),
                Comment = comment
            });
        }

        /// <summary>
        /// String values such as port names become plain expressions with no comment.
        /// </summary>
        private void addDefine(string name, string value)
        {
            defs.Add(new NyasmDefinition()
            {
                Name = name,
                Value = value.AsExpression()
            });
        }
        #endregion
    }
}
