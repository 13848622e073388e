/*
 * Shared base for the label and register forms of PlayM. It keeps the constructor's sMode flag so
 * codegen can choose between the two macro names. It reports E393 whenever no melody database is
 * included, and it rejects the step in the interrupt and during-effect paths listed in
 * ForbiddenInPaths.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    abstract class StepSystemFunctionPlayMBase : StepSystemFunctionPlayBase
    {
        /// <summary>
        /// Set only in the constructor and exposed to subclasses read-only through SMode.
        /// </summary>
        private bool sMode;

        public StepSystemFunctionPlayMBase(bool sMode)
        {
            this.sMode = sMode;
        }

		protected bool SMode
		{
			get
			{
				return sMode;
			}
		}

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            base.validate(provider);
            var option = provider.GetService<IOptionService>();
            var melodyDatabase = provider.GetService<IMelodyDatabaseService>();
			// Runs after the inherited checks, so this error is added alongside any errors from
			// StepSystemFunctionPlayBase.
			if (melodyDatabase.Included() == false)
			{
				err.Add(Location, QCodeErrorId.E393_CommandRequiresMdb);
			}
        }

        /// <summary>
        /// A new array is built on each read. It names four interrupt paths and five during-effect
        /// paths in which the command is rejected.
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
