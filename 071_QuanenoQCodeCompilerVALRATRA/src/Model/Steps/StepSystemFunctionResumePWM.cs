/*
 * Defines the resume-PWM step, which takes no operands and emits M_QCI_ResumePWM with no
 * arguments. validate adds an error when no PWM output is configured in the program config.
 * collectInformation does nothing because there is nothing to resolve. The step is not allowed in
 * paths BR1 to BR5 or ISR.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionResumePWM : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {

        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var prog = provider.GetService<IProgramConfig>();
            if (!prog.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(Location, QCodeErrorId.Error_PeripheryConfigIsRequired, "PWMOut");
            }
        }

        /// <summary>
        /// Unlike StopPWM and WaitPN, this command carries no FBG context argument.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_ResumePWM");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.BR1, PathType.BR2, PathType.BR3, PathType.BR4,
                    PathType.BR5, PathType.ISR
                };
            }
        }

    }
}
