/*
 * Compiles a ResumeM step into an M_QCI_ResumeM command with no arguments. It sets no program
 * flags itself. validate reports E503 once when no PlayM flag is present and once more when none
 * of the five pause flags is present, so a resume with neither gets two errors.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	class StepSystemFunctionResumeM : StepSystemFunction
	{
		/// <summary>
		/// Records nothing. The step only reads flags that other steps set.
		/// </summary>
		public override void collectInformation(IServiceProvider provider)
		{

		}

		public override void validate(IServiceProvider provider)
		{
			var err = provider.GetService<IErrorCollect>();
			var option = provider.GetService<IOptionService>();
			var programConfig = provider.GetService<IProgramConfigService>();
			// Queries the composite PLAYM id. A false result adds E503 naming PlayM.
			if (programConfig.IsAnySet(CompositeConfigId.PLAYM) == false)
			{
				err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PlayM");
			}
			// Passes the PauseV, PauseM and three per-track pause flags to IsAnySet. A false
			// result adds a second E503, naming PauseV / Pause.
			if (programConfig.IsAnySet(ConfigId.PAUSEV, ConfigId.PAUSEM, ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) == false)
			{
				err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PauseV / Pause");
			}
		}

		public override INyasmCode codegen(IServiceProvider provider)
		{
            return new NyasmCommand("M_QCI_ResumeM");
		}

		/// <summary>
		/// Lists the same four interrupt paths and five during-effect paths as the other melody
		/// steps.
		/// </summary>
		protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.CommandExecutionInTimerInterrupt,
                    PathType.CommandExecutionInPortInterrupt,
                    PathType.CommandExecutionInRtcInterrupt,
                    PathType.CommandExecutionInSoundInterrupt,
                    PathType.CommandExecutionDuringVSync,
                    PathType.CommandExecutionDuringFade,
                    PathType.CommandExecutionDuringMovement,
                    PathType.CommandExecutionDuringRotation,
                    PathType.CommandExecutionDuringScale,
                };
            }
        }
    }
}
