/*
 * Classifies a name by the first program table that holds it, giving the kind of target a step
 * refers to, or Unknown when no table has it.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    class StepTargetTypeService : Services.IStepTargetTypeService
    {
        readonly QCodeProgramOld prog;
        public StepTargetTypeService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        public StepTargetType GetTargetType(string name)
        {
            // The order of these checks decides ties. A name present in both InputStates and
            // Labels, for example, comes back as InputState, because the earlier test returns
            // first.
            if (prog.InputStates.ContainsKey(name)) return StepTargetType.InputState;
            if (prog.OutputStates.ContainsKey(name)) return StepTargetType.OutputState;
            if (prog.Asms.ContainsKey(name)) return StepTargetType.Asm;
            if (prog.Subroutines.ContainsKey(name)) return StepTargetType.Subroutine;
            if (prog.Macros.ContainsKey(name)) return StepTargetType.Macro;
            if (prog.Sentences.ContainsKey(name)) return StepTargetType.Sentence;
            if (prog.Paths.ContainsKey(name)) return StepTargetType.PathFg;
            // Names from either background path table map to the same PathBg kind.
            if (prog.Bg1PathsImpl.ContainsKey(name) || prog.Bg2PathsImpl.ContainsKey(name)) return StepTargetType.PathBg;
            if (prog.WaveMarkStates.ContainsKey(name)) return StepTargetType.WaveMarkState;
            if (prog.ActionMarkStates.ContainsKey(name)) return StepTargetType.ActionMarkState;
            if (prog.MelodyMarkStates.ContainsKey(name)) return StepTargetType.MelodyMarkState;

            if (prog.NoteOnStates.ContainsKey(name)) return StepTargetType.NoteOnState;
            if (prog.ActionMarkStates.ContainsKey(name)) return StepTargetType.ActionMarkState;
            if (prog.Labels.ContainsKey(name)) return StepTargetType.Label;

            return StepTargetType.Unknown;
        }
    }
}
