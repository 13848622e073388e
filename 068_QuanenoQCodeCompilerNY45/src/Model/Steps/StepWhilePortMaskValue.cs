/*
 * Supplies the loop test for StepWhileBase as a StepConditionalPortWithMask built from Op and four
 * per-pin masks, with the true branch aimed at the label passed in.
 */
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepWhilePortMaskValue : StepWhileBase
    {
        public Operand Op { get; set; }
        /// <summary>
        /// Each pin mask starts as StepPortMask.DEFAULT and is copied unchanged into the test step,
        /// so pins left unset keep that default there too.
        /// </summary>
        public StepPortMask Pin0Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin1Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin2Mask { get; set; } = StepPortMask.DEFAULT;
        public StepPortMask Pin3Mask { get; set; } = StepPortMask.DEFAULT;

        protected override StepConditionalBase createConditionStep(string label)
        {
            return new StepConditionalPortWithMask
            {
                Op = Op,
                Pin0Mask = Pin0Mask,
                Pin1Mask = Pin1Mask,
                Pin2Mask = Pin2Mask,
                Pin3Mask = Pin3Mask,
                TruePath = new NameModel(label, Syntax.Location.NO_LOCATION)
            };
        }
    }
}
