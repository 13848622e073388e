/*
 * Tries to build a StepSwitchBase from a switch syntax node and reports the outcome as a bool.
 */
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders.SwitchCreators
{
    interface ISwitchStepCreator
    {
        bool TryCreate(Syntax.Steps.SwitchStep node, out StepSwitchBase step);
    }
}
