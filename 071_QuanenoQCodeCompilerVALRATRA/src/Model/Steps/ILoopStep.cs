/*
 * Describes a loop step with a single void ExpandSteps call that takes no arguments.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal interface ILoopStep
    {
        void ExpandSteps();
    }
}
