using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// While loop over the calibrate condition; it takes no operand, only the label to jump to when
    /// the condition holds.
    /// </summary>
    class StepWhileCalibrate : StepWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalCalibrate()
            {
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION) // go to loop-top if true
            };
        }
    }
}
