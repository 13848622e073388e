/*
 * Classifies a step's target name by which program table contains it, and returns Unknown when no
 * table does.
 */
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class StepTargetTypeService : IStepTargetTypeService
    {
        private readonly QCodeProgram prog;

        public StepTargetTypeService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        /// <summary>
        /// Tables are checked in a fixed order and the first hit decides. A name defined both as a
        /// subroutine and as a sentence is reported as Subroutine, and one that is both an input
        /// state and a label is reported as InputState. Background 1 and 2 paths share the PathBg
        /// result, so callers that need the exact table must ask the path service.
        /// </summary>
        public StepTargetType GetTargetType(string name)
        {
            if (this.prog.InputStates.ContainsKey(name))
            {
                return StepTargetType.InputState;
            }

            if (this.prog.OutputStates.ContainsKey(name))
            {
                return StepTargetType.OutputState;
            }

            if (this.prog.Asms.ContainsKey(name))
            {
                return StepTargetType.Asm;
            }

            if (this.prog.Subroutines.ContainsKey(name))
            {
                return StepTargetType.Subroutine;
            }

            if (this.prog.Macros.ContainsKey(name))
            {
                return StepTargetType.Macro;
            }

            if (this.prog.Sentences.ContainsKey(name))
            {
                return StepTargetType.Sentence;
            }

            if (this.prog.Paths.ContainsKey(name))
            {
                return StepTargetType.PathFg;
            }

            if (this.prog.Bg1Paths.ContainsKey(name) || this.prog.Bg2Paths.ContainsKey(name))
            {
                return StepTargetType.PathBg;
            }

            if (this.prog.ActionMarkStates.ContainsKey(name))
            {
                return StepTargetType.ActionMarkState;
            }

            if (this.prog.Labels.ContainsKey(name))
            {
                return StepTargetType.Label;
            }

            return StepTargetType.Unknown;
        }
    }
}
