/*
 * Compiles a parameterless step into the single M_QCI_PausePWM command. Validation only checks
 * that a PWMOUT composite config is set. The step is barred from the same six event path types as
 * the other PWM steps.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionPausePWM : StepSystemFunction
    {
        /// <summary>
        /// Records nothing in the program config, unlike the tempo steps in this document, which
        /// set TEMPO.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
        }

        /// <summary>
        /// Does not call a base validate, so the PWMOUT check is the only check this step makes.
        /// </summary>
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            if (!config.IsAnySet(CompositeConfigId.PWMOUT))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PWMOut");
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // The command has no parameters because this step carries no operands.
            return new NyasmCommand(
                "M_QCI_PausePWM"
            );
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.EventAnpCtl,
                    PathType.EventAnpSeq,
                    PathType.EventAnpVibSeq,
                    PathType.EventAnpInt,
                    PathType.EventAnp,
                    PathType.EventAnpTimer
                };
            }
        }
    }
}
