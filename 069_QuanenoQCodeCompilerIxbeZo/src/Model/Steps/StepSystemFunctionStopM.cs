/*
 * Compiles StopM into M_QCI_StopM with FBG as its only operand. collectInformation sets STOPM.
 * validate requires the composite PLAYM flag and, when a Thread operand was given, checks it with
 * the IsThread rule. codegen does not read Thread, so the emitted command is the same with or
 * without it.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionStopM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
            var programConfig = provider.GetService<IProgramConfigService>();
            programConfig.Set(ConfigId.STOPM);
        }

        /// <summary>
        /// Optional. When it is null, the thread check in validate is skipped.
        /// </summary>
        public Operand Thread { get; set; }

        public override void validate(IServiceProvider provider)
        {
            var err = provider.GetService<IErrorCollect>();
            var programConfig = provider.GetService<IProgramConfigService>();
            // Reports E503 naming PlayM when no PlayM flag was recorded. This runs before and
            // independently of the thread check.
            if (programConfig.IsAnySet(CompositeConfigId.PLAYM) == false)
            {
                err.Add(Location, QCodeErrorId.E503_MdfnMultipleExcecutionsError, "PlayM");
            }

            if (Thread != null)
            {
                // IsThread is applied to this single operand, and any findings are copied into the
                // error collector.
                ParameterRules.Apply(
                    ParameterRules.IsThread(),
                    Thread)
                    .PopulateTo(err);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Only FBG is passed, so Thread has no effect on the output.
            return new NyasmCommand("M_QCI_StopM", FBG);
        }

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
