/*
 * Keeps the kernel definition names as string constants, so code that emits or refers to a
 * definition can use one symbol instead of repeating the literal. Because each value is a literal
 * equal to its name, renaming a constant changes the emitted name only if the string is changed as
 * well.
 */
namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// Names of the kernel definitions; each constant is spelled as the name it stands for.
    /// </summary>
    static class NyasmDefinitionName
    {
        public const string ACTION_INT = "ACTION_INT";
        public const string BG1_FUNCTION = "BG1_FUNCTION";
        public const string BG1_OFF_Channel_Function = "BG1_OFF_Channel_Function";
        public const string BG2_FUNCTION = "BG2_FUNCTION";
        public const string BG2_OFF_Channel_Function = "BG2_OFF_Channel_Function";
        public const string CALL2_Function = "CALL2_Function";
        public const string CALL3_Function = "CALL3_Function";
        public const string CALL6_Function = "CALL6_Function";
        public const string CALL7_Function = "CALL7_Function";
        public const string CALL8_Function = "CALL8_Function";
        public const string CALL9_Function = "CALL9_Function";
        public const string FG_OFF_Channel_Function = "FG_OFF_Channel_Function";
        public const string MELODY_INT = "MELODY_INT";
        public const string NoteOn_CH = "NoteOn_CH";
        public const string QIO_INT = "QIO_INT";
    }
}
