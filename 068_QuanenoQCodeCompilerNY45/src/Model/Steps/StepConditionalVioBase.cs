namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Base of the conditions that loop a vio file until a channel ends (VloopUntil); the body and
    /// false path code come from StepConditionalBase.
    /// </summary>
    abstract class StepConditionalVioBase : StepConditionalBase
    {
    }
}
