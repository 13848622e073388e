/*
 * A loop step offering ExpandSteps, which takes no arguments and returns nothing.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal interface ILoopStep
    {
        void ExpandSteps();
    }
}
