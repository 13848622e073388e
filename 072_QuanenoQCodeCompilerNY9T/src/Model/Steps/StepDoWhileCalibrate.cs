using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepDoWhileCalibrate : StepDoWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            // Gives a do-while loop step a StepConditionalCalibrate condition that takes no
            // operands, so the label passed in is its only setting.
            return new StepConditionalCalibrate()
            {
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION) // go to loop-top if true
            };
        }
    }
}
