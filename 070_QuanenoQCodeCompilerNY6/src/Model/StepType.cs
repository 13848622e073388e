/*
 * Lists the kinds of step in the NY6 model, from input and output states and vectors to paths,
 * expressions, assembly and macros. UNKNOWN is 0.
 */
using Quaneno.QCode.Compiler.Model;
namespace Quaneno.QCode.Compiler.NY6.Model {
    internal enum StepType {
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
        SYS_FUNC,
        VAROP,
        CONDITION,
        SWITCH,
        MACRO
    }
}
