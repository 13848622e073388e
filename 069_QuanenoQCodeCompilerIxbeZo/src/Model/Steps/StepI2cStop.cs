/*
 * Emits the I2C stop command. validate accepts only the PHC_SOFT mode, and collectInformation has
 * nothing to resolve because the step takes no operands.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepI2cStop : Step
    {
		public override void collectInformation(IServiceProvider provider)
        {

        }

        public override void validate(IServiceProvider provider)
        {
            var errorCollector = provider.GetService<IErrorCollect>();
            var i2cMode = ((I2cMode) provider.GetService<IOptionService>().GetValue(OptionId.PHC_MODE));
            if (i2cMode == I2cMode.PHC_I2CMASTER || i2cMode == I2cMode.PHC_SMBus)
            {
                errorCollector.Add(Location, QCodeErrorId.OptionValueIsInvalid, OptionId.PHC_MODE.QcText());
                // Returning here keeps a master or SMBus mode from also being reported as an
                // internal data error.
                return;
            }

            if (i2cMode != I2cMode.PHC_SOFT)
            {
                errorCollector.Add(Location, QCodeErrorId.InternalDataError);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_I2CStop"
            );
        }
    }
}
