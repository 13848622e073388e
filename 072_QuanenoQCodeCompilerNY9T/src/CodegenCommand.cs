/*
 * Holds the macro names that code generation emits for subroutine call, save and return. There is
 * one set each for FG, BG1 and BG2, and every name follows the pattern
 * __QC_{CALL|SAVE|RETURN}_SUB_{suffix}.
 */
using Quaneno.QCode.Compiler.Service;
using Quaneno.Bin.Html;

#pragma warning disable 162
namespace Quaneno.QCode.Compiler.NY9T {
    /// <summary>
    /// 어셈 명령어 헬퍼
    /// </summary>
    internal static class CodegenCommand {
        public static readonly string FgCallMacroName = "__QC_CALL_SUB_FG";
        public static readonly string FgSaveMacroName = "__QC_SAVE_SUB_FG";
        public static readonly string FgReturnMacroName = "__QC_RETURN_SUB_FG";

        public static readonly string Bg1CallMacroName = "__QC_CALL_SUB_BG1";
        public static readonly string Bg1SaveMacroName = "__QC_SAVE_SUB_BG1";
        public static readonly string Bg1ReturnMacroName = "__QC_RETURN_SUB_BG1";

        public static readonly string Bg2CallMacroName = "__QC_CALL_SUB_BG2";
        public static readonly string Bg2SaveMacroName = "__QC_SAVE_SUB_BG2";
        public static readonly string Bg2ReturnMacroName = "__QC_RETURN_SUB_BG2";
    }
}
