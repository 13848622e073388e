/*
 * Holds the fixed names the code generator emits for the call, save and return macros of the FG,
 * BG1 and BG2 subroutine contexts, the temporary backup and restore macros around variable
 * operations, and the checksum address label.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen
{
    static class CodegenCommand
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

        public static readonly string VarOpBackupMacroName = "__VAROP_TEMP_BACKUP";

        public static readonly string VarOpRestoreMacroName = "__VAROP_TEMP_RESTORE";

        public static readonly string ChecksumLabelName = "__CHECKSUM_ADDR__";
    }
}
