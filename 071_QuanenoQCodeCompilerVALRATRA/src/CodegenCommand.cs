/*
 * Holds macro and label names for generated assembly as static readonly strings. These are the
 * call, save and return names for the FG, BG1 and BG2 variants, a backup/restore pair and a
 * checksum label.
 */
namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal static class CodegenCommand
    {
        /// <summary>
        /// Subroutine macro values follow the pattern
        /// __QC_&lt;CALL|SAVE|RETURN&gt;_SUB_&lt;FG|BG1|BG2&gt;.
        /// </summary>
        public static readonly string FgCallMacroName = "__QC_CALL_SUB_FG";
        public static readonly string FgSaveMacroName = "__QC_SAVE_SUB_FG";
        public static readonly string FgReturnMacroName = "__QC_RETURN_SUB_FG";
        public static readonly string Bg1CallMacroName = "__QC_CALL_SUB_BG1";
        public static readonly string Bg1SaveMacroName = "__QC_SAVE_SUB_BG1";
        public static readonly string Bg1ReturnMacroName = "__QC_RETURN_SUB_BG1";
        public static readonly string Bg2CallMacroName = "__QC_CALL_SUB_BG2";
        public static readonly string Bg2SaveMacroName = "__QC_SAVE_SUB_BG2";
        public static readonly string Bg2ReturnMacroName = "__QC_RETURN_SUB_BG2";
        /// <summary>
        /// The VarOp pair and the checksum label lack the QC_ part used by the subroutine macros,
        /// and only the checksum label ends in a double underscore.
        /// </summary>
        public static readonly string VarOpBackupMacroName = "__VAROP_TEMP_BACKUP";
        public static readonly string VarOpRestoreMacroName = "__VAROP_TEMP_RESTORE";
        public static readonly string ChecksumLabelName = "__CHECKSUM_ADDR__";
    }
}
