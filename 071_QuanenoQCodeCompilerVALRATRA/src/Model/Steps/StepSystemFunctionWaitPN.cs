/*
 * Defines the WaitPN step, which emits M_QCI_WaitPN with a single argument, the step's FBG
 * context. validate adds an error when no PWM output is configured in the program config.
 * collectInformation does nothing because the step has no operands. The step is not allowed in
 * paths BR1 to BR5 or ISR.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionWaitPN : StepSystemFunction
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

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // This takes the same single FBG argument as StopPWM and differs from it only in the
            // command name.
            var exp = new[] { FBG };
            return new NyasmCommand("M_QCI_WaitPN", exp);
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
