/*
 * Step kinds for marks, paths and other statements; the numeric values do not follow declaration
 * order.
 */
namespace Quaneno.QCode.Compiler.NY45
{
    enum StepType
    {
        TYPE_UNKNOWN = -1,
        // MARK
        TYPE_INPUT_STATE,
        TYPE_MINPUT_STATE,
        TYPE_OUTPUT_STATE,
        TYPE_MELODYMARK_STATE,
        TYPE_NOTEON_STATE,
        TYPE_WAVEMARK_STATE,
        TYPE_ACTIONMARK_STATE,

        // PATH
        TYPE_PATH,
        TYPE_BG_PATH,

        TYPE_SUBROUTINE = 16,
        TYPE_ASM = 10,

        TYPE_MACRO = 17,
        TYPE_SENTENCE,

        /// <summary>
        /// Restarts at 11, so VAROP is 12, CONDITION 13, SWITCH 14 and SET_MACRO 15. With TYPE_ASM
        /// at 10 and SUBROUTINE at 16, the value 9 is unused.
        /// </summary>
        TYPE_SYS_FUNC = 11,
        TYPE_VAROP,
        TYPE_CONDITION,

        TYPE_SWITCH,

        TYPE_SET_MACRO,
    }
}
