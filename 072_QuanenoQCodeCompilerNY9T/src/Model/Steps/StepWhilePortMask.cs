using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    class StepWhilePortMask : StepWhileBase
    {
        public NY9TOperand Op { get; set; }
        /// <summary>
        /// Each of the four masks starts as StepPortMask.DEFAULT, so a pin that is never set
        /// reaches the condition step as that default rather than null.
        /// </summary>
        public StepPortMask Pin0Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin1Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin2Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin3Mask { get; set; } = StepPortMask.DEFAULT;

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalPortWithMask()
            {
                Op = Op,
                Pin0Mask = Pin0Mask,
                Pin1Mask = Pin1Mask,
                Pin2Mask = Pin2Mask,
                Pin3Mask = Pin3Mask,
                TruePath = new NameModel(label, Quaneno.QCode.Syntax.Location.NO_LOCATION) // go to loop-top if true
            };
        }
    }
}
