/*
 * Passes each Step of a QCodeProgram to a StepVisitor, in a fixed order: main paths first, then
 * Bg1 paths, then Bg2 paths.
 */
using System.Linq;

using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Model {
    class StepTraversor {
        private QCodeProgram prog;
        private StepVisitor visitor;

        public StepTraversor(QCodeProgram prog, StepVisitor visitor) {
            this.prog = prog;
            this.visitor = visitor;
        }

        public void traverse() {
            // Steps are flattened across paths in the dictionary's enumeration order. OfType skips
            // any element that is not a Step, so the visitor never sees such elements.
            var stepsMain = prog.Paths.SelectMany(o => o.Value.Steps).OfType<Step>();

            foreach(Step step in stepsMain) {
                traverseStep(step);
            }

            var stepsBg1 = prog.Bg1Paths.SelectMany(o => o.Value.Steps).OfType<Step>();

            foreach(Step step in stepsBg1) {
                traverseStep(step);
            }

            var stepsBg2 = prog.Bg2Paths.SelectMany(o => o.Value.Steps).OfType<Step>();

            foreach(Step step in stepsBg2) {
                traverseStep(step);
            }
        }

        private void traverseStep(Step step) {
            visitor.visit(step);
        }
    }
}
