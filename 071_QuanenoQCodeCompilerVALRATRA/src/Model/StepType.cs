/*
 * Lists the kinds of step. UNKNOWN comes first, so it is the value 0 and the default for an unset
 * field.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model
{
    internal enum StepType
    {
        UNKNOWN,
        INPUT_STATE,
        MINPUT_STATE,
        OUTPUT_STATE,
        MB_VECTOR,
        VB_VECTOR,
        VM_VECTOR,
        ENV_VECTOR,
        PATH,
        BG_PATH,
        EXPR,
        ASM,
        SUBROUTINE,
        SENTENCE,
        SYS_FUNC,
        VAROP,
        CONDITION,
        SWITCH,
        MACRO,
    }
}
