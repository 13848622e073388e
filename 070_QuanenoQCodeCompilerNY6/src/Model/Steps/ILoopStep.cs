/*
 * Marks a loop step that can expand itself through ExpandSteps.
 */
namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    interface ILoopStep {
        void ExpandSteps();
    }
}
