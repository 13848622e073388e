/*
 * Emits the argument-free I2cMReadNAck firmware command, with the same I2C mode check as the
 * acknowledge read; collectInformation records nothing.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepI2cMReadNAck : Step
    {
		public override void collectInformation(IServiceProvider provider) {
		}

		public override void validate(IServiceProvider provider) {
            var errors = provider.GetService<IErrorCollect>();
            var options = provider.GetService<IOptionService>();

            var i2cMode = (I2cMode) options.GetValue(OptionId.I2C_MODE);
            // The else branch keeps the two errors exclusive: I2CS or USE_NOT_SET reports the
            // missing option, and anything else that is not I2CM reports that only I2CM mode is
            // allowed.
            if (i2cMode == I2cMode.I2CS || i2cMode == I2cMode.USE_NOT_SET) {
                errors.Add(Location, QCodeErrorId.CommandNeedI2cMOption, OptionId.I2C_MODE.QcText());
            } else if (i2cMode != I2cMode.I2CM) {
                errors.Add(Location, QCodeErrorId.I2CCanBeUsedOnlyWhenModeIsI2CM);
            }
		}

		public override INyasmCode codegen(IServiceProvider provider) {
			return 
				new NyasmCommand(
					FirmwareApi.I2cMReadNAck
				);
		}
	}
}
