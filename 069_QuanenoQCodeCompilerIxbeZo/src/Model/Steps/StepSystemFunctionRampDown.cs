/*
 * Compiles a ramp-down step into the argument-free RampDown firmware command and sets the
 * RAMP_DOWN config flag while information is collected. Validation adds an error when voice output
 * is SPI and NY5Compatible is off, and adds another when IsBg1 or IsBg2 is true.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionRampDown : StepSystemFunction
	{
	    public override void collectInformation(IServiceProvider provider) {
            provider.GetService<IProgramConfigService>().Set(ConfigId.RAMP_DOWN);
		}
		public override void validate(IServiceProvider provider) {
            var errors = provider.GetService<IErrorCollect>();

            var options = provider.GetService<IOptionService>();
            // The SPI conflict is reported only when the NY5Compatible option is off; with it on,
            // the voice output setting is not examined.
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

            // This check does not depend on the SPI check, so one step can report both errors.
            if (IsBg1 || IsBg2) {
                errors.Add(
                    Location
                  , QCodeErrorId.RampDown_NotBackground
                );
            }
		}
		public override INyasmCode codegen(IServiceProvider provider) {
		    return new NyasmCommand(FirmwareApi.RampDown);
		}
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return forbiddenPathFor.KeyClr;
			}
		}
	}
}
