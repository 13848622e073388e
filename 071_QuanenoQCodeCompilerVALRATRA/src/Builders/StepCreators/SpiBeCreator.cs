using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    /// <summary>
    /// Supplies StepSpiBe as the concrete step for the shared parameter parsing in
    /// AbstractStepCreatorSpiErase, forwarding address operands, count and channel to it.
    /// </summary>
    class SpiBeCreator : AbstractStepCreatorSpiErase
    {
        protected override IQCodeStep CreateInstance()
        {
            return new StepSpiBe();
        }

        /// <summary>
        /// Each override checks the step type and throws ArgumentException on a mismatch. The steps
        /// this class passes in come from CreateInstance, so they are always StepSpiBe.
        /// </summary>
        protected override void AddAddressOps(IQCodeStep step, params Operand[] parameters)
        {
            if(!(step is StepSpiBe))
            {
                throw new System.ArgumentException("not StepSpiBe");
            }

            (step as StepSpiBe).Add(parameters);
        }

        protected override void SetChannel(IQCodeStep step, NumberModel num)
        {
            if (!(step is StepSpiBe))
            {
                throw new System.ArgumentException("not StepSpiBe");
            }

            (step as StepSpiBe).SpiChannel = num;
        }

        protected override void SetCount(IQCodeStep step, Operand num)
        {
            if (!(step is StepSpiBe))
            {
                throw new System.ArgumentException("not StepSpiBe");
            }

            (step as StepSpiBe).Count = num;
        }
    }
}
