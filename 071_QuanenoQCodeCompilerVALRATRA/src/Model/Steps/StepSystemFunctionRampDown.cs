/*
 * Models a step that emits M_QCI_RampDn and marks RAMP_DOWN in the program configuration during
 * collectInformation. validate accepts the step in a foreground path. If the step sits in either
 * background path, it reports VALRATRA_RAMP_DOWN_NOT_SUPPORT_ON_BG at the step's location.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionRampDown : StepSystemFunction
    {
        public StepSystemFunctionRampDown()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<Services.IProgramConfig>()
                .Set(ConfigId.RAMP_DOWN);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService optserv = provider.GetService<IOptionService>();

            // Either background flag on its own is enough to add the error, and a step in a
            // foreground path adds none.
            if (this.IsBg1 || this.IsBg2)
            {
                ec.Add(Location, QCodeErrorId.VALRATRA_RAMP_DOWN_NOT_SUPPORT_ON_BG);
            }

            // not in interrupt
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_RampDn");
        }

        /// <summary>
        /// The six interrupt path kinds are listed here as forbidden, while validate itself checks
        /// only the background paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] { PathType.COMMON_INTERRUPT, PathType.COMBO_INTERRUPT, PathType.TIMER0_INTERRUPT,
                    PathType.TIMER1_INTERRUPT, PathType.XBUS_INTERRUPT, PathType.RTI_INTERRUPT };
            }
        }
    }
}
