/*
 * Supplies StepSpiSe as the concrete step for the shared parameter parsing in
 * AbstractStepCreatorSpiErase, forwarding address operands, count and channel to it.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    class SpiSeCreator : AbstractStepCreatorSpiErase
    {
        protected override IQCodeStep CreateInstance()
        {
            return new StepSpiSe();
        }

        /// <summary>
        /// Each override checks the step type and throws ArgumentException on a mismatch. The steps
        /// this class passes in come from CreateInstance, so they are always StepSpiSe.
        /// </summary>
        protected override void AddAddressOps(IQCodeStep step, params Operand[] parameters)
        {
            if (!(step is StepSpiSe))
            {
                throw new System.ArgumentException("not StepSpiBe");
            }

            (step as StepSpiSe).Add(parameters);
        }

        protected override void SetChannel(IQCodeStep step, NumberModel num)
        {
            if (!(step is StepSpiSe))
            {
                throw new System.ArgumentException("not StepSpiBe");
            }

            (step as StepSpiSe).SpiChannel = num;
        }

        protected override void SetCount(IQCodeStep step, Operand num)
        {
            if (!(step is StepSpiSe))
            {
                throw new System.ArgumentException("not StepSpiBe");
            }

            (step as StepSpiSe).Count = num;
        }
    }
}
