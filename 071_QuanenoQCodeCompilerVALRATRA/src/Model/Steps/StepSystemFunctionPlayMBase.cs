namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Base of the melody play functions. A repeat on such a step uses the melody's own repeat
    /// command (M_QCI_MidRptOn) instead of a repeat label around the step.
    /// </summary>
    abstract class StepSystemFunctionPlayMBase : StepSystemFunctionPlayBase
    {
    }
}
