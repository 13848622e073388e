using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// While loop over the checksum condition; it takes no operand, only the label to jump to when
    /// it holds.
    /// </summary>
    class StepWhileChecksum : StepWhileBase
    {
        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalChecksum()
            {
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION) // go to loop-top if true
            };
        }
    }
}
