/*
 * A loop step with one operation, ExpandSteps, which takes and returns nothing.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    interface ILoopStep
    {
        void ExpandSteps();
    }
}
