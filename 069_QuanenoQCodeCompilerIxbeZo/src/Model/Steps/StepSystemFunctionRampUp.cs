/*
 * Compiles a ramp-up step into the argument-free RampUp firmware command and sets the RAMP_UP
 * config flag while information is collected. Validation reports an SPI conflict when voice output
 * is SPI and NY5Compatible is off, and reports a background error when IsBg1 or IsBg2 is true.
 * Forbidden path kinds come from the SpiBusy_VolumeControl list.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionRampUp : StepSystemFunction
	{
	    public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfigService>().Set(ConfigId.RAMP_UP);
		}
		public override void validate(IServiceProvider provider) {
            var errors = provider.GetService<IErrorCollect>();

            var options = provider.GetService<IOptionService>();
            // The voice output option is read only when NY5Compatible is false, because &&
            // short-circuits.
            if (!options.NY5Compatible &&
                (QCode.VoiceOutput)options.GetValue(
                    OptionId.VOICE_OUTPUT
                )
                == QCode.VoiceOutput.SPI) {
                errors.Add(
                    Location
                  , QCodeErrorId.SpiBusy_VolumeControl_exclusive
                );
            }

            // This is checked separately from the SPI test, so both errors can appear for one
            // step.
            if (IsBg1 || IsBg2) {
                errors.Add(
                    Location
                  , QCodeErrorId.SpiBusy_VolumeControl_NotBackground
                );
            }
		}
		public override INyasmCode codegen(IServiceProvider provider) {
		    return new NyasmCommand(FirmwareApi.RampUp);
		}
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return forbiddenPathFor.SpiBusy_VolumeControl;
			}
		}
	}
}
