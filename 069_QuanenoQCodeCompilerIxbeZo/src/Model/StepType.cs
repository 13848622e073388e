/*
 * Kinds of model steps. UNKNOWN is fixed at 0, so default(StepType) is UNKNOWN, and the rest
 * follow as 1 to 17, with MACRO last.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model
{
    internal enum StepType
    {
        UNKNOWN = 0,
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
        SYS_FUNC,
        VAROP,
        CONDITION,
        SWITCH,
        MACRO
    }
}
