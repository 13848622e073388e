/*
 * Classifies a step's target name by checking the program's tables in a fixed order. It returns
 * the category of the first table that holds the name, or Unknown when none does.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

    class StepTargetTypeService : IStepTargetTypeService
    {
        private readonly QCodeProgram prog;
        public StepTargetTypeService(QCodeProgram prog)
        {
            this.prog = prog; 
        }

        public StepTargetType GetTargetType(string name)
        {
            // The order decides overlaps. A name in both Subroutines and Paths is reported as
            // Subroutine here, even though PathService.AddRefCount checks Paths first and would
            // count it as a path. Keep both orders in mind when changing either one.
            if (prog.InputStates.ContainsKey(name))
                return StepTargetType.InputState;

            if (prog.OutputStates.ContainsKey(name))
                return StepTargetType.OutputState;

            if (prog.Asms.ContainsKey(name))
                return StepTargetType.Asm;

            if (prog.Subroutines.ContainsKey(name))
                return StepTargetType.Subroutine;

            if (prog.Macros.ContainsKey(name))
                return StepTargetType.Macro;

            if (prog.Sentences.ContainsKey(name))
                return StepTargetType.Sentence;

            if (prog.Paths.ContainsKey(name))
                return StepTargetType.PathFg;

            // Both background tables map to the single PathBg category.
            if (prog.Bg1Paths.ContainsKey(name) || prog.Bg2Paths.ContainsKey(name))
                return StepTargetType.PathBg;

            if (prog.ActionMarkStates.ContainsKey(name))
                return StepTargetType.ActionMarkState;

            if (prog.MelodyMarkStates.ContainsKey(name))
                return StepTargetType.MelodyMarkState;

            if (prog.NoteOnStates.ContainsKey(name))
                return StepTargetType.NoteOnState;

            if (prog.Labels.ContainsKey(name))
                return StepTargetType.Label;

            return StepTargetType.Unknown;
        }
    }
}
