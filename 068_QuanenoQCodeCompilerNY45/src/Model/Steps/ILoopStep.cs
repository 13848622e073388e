/*
 * Loop step offering an ExpandSteps operation on itself.
 */
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    interface ILoopStep
    {
        void ExpandSteps();
    }
}
