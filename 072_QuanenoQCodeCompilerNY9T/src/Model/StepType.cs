/*
 * Kinds of compiled step, from input, touch and output states to paths, subroutines, conditions,
 * switches, macros and collections. UNKNOWN is first, so it is the default.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model
{
    enum StepType
    {
        UNKNOWN,
        INPUT_STATE,
        TOUCH_INPUT_STATE,
        OUTPUT_STATE,
        PATH,
        BG_PATH,
        ASM,
        SUBROUTINE,
        SENTENCE,
        SYS_FUNC,
        VAROP,
        CONDITION,
        SWITCH,
        MACRO,
        STEP_COLLECTION,
    }
}
