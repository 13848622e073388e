/*
 * Compiles a resume step, the counterpart of the pause step. It sets RESUME config flags per
 * thread the same way pause sets its flags, then checks the thread operand and checks that some
 * pause-related flag was recorded. Finally it emits the Resume command with the thread number.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using IServiceProvider = System.IServiceProvider;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionResume : StepSystemFunction, INY4plusStep
    {
        public bool SupportsNY4plus { get { return true; } }
        public Operand Thread { get; set; }
        public override void collectInformation(IServiceProvider provider) {
            var config = provider.GetService<IProgramConfigService>();
            var actionFile = provider.GetService<IActionFileService>();

            // RESUME_UP is set for every resume; RESUMEA is added only when an action file exists.
            config.Set(ConfigId.RESUME_UP);
            if (actionFile.HasActionFile) {
                config.Set(ConfigId.RESUMEA);
            }
            // A null Thread sets all three resume flags. Thread 0, 1 or 2 sets only its own flag,
            // and any other number sets none.
            if (Thread==null) {
                config.Set(ConfigId.RESUME_FG);
                config.Set(ConfigId.RESUME_BG1);
                config.Set(ConfigId.RESUME_BG2);
            } else {
                switch(Thread.NumberValue) {
                case 0:
                    config.Set(ConfigId.RESUME_FG);
                    break;
                case 1:
                    config.Set(ConfigId.RESUME_BG1);
                    break;
                case 2:
                    config.Set(ConfigId.RESUME_BG2);
                    break;
                }
            }
        }
		public override void validate(IServiceProvider provider) {
            var errors = provider.GetService<IErrorCollect>();

            ParameterRules.Apply(
                ParameterRules.IsThread(), Thread
            ).PopulateTo(errors);

            // This reads flags that other steps set during collectInformation, so those steps must
            // have run collectInformation before validate. If none of the listed pause flags is
            // set, NoCommandToPause is reported with the text Pause.
            if (!provider.GetService<IProgramConfigService>().IsAnySet(
                ConfigId.PAUSEV , ConfigId.PAUSEM , 
                ConfigId.PAUSE_FG , ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2,
                ConfigId.PAUSEA, ConfigId.PAUSEV, 
                ConfigId.SPI_PAUSE)) {
                    errors.Add(
                        Location
                      , QCodeErrorId.NoCommandToPause
                      , "Pause"
                    );
            }
		}
		public override INyasmCode codegen(IServiceProvider provider) {
			// As with Pause, a null Thread is emitted as the literal 3.
			return
		            new NyasmCommand(FirmwareApi.Resume
		                /* TH  */	, Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue)
		            );
		}
		protected override IEnumerable<PathType> ForbiddenInPaths {
			get {
				return forbiddenPathFor.Resume;
			}
		}
	}
}
