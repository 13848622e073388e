/*
 * Lists each kind of target a step can name; Unknown is first, so it is the default value.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    /// toで指定できるものの種類
    internal enum StepTargetType
    {
        Unknown,
        ActionMarkState,
        Asm,
        InputState,
        Label,
        Macro,
        MelodyMarkState,
        NoteOnState,
        OutputState,
        PathBg,
        PathFg,
        Sentence,
        Subroutine,
        WaveMarkState,
    }
}
