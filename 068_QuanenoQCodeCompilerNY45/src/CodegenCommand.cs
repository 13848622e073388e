/*
 * Names the assembler macros that generated code uses to call, save and return from subroutines in
 * the FG, BG1 and BG2 contexts, plus the pair that backs up and restores temporaries around
 * variable operations.
 */
namespace Quaneno.QCode.Compiler.NY45
{
    internal static class CodegenCommand
    {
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
        /// The backup and restore macros are meant to be used as a pair around a variable
        /// operation.
        /// </summary>
        public static readonly string VarOpBackupMacroName = "__VAROP_TEMP_BACKUP";
        public static readonly string VarOpRestoreMacroName = "__VAROP_TEMP_RESTORE";
    }
}
