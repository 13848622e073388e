/*
 * Models a stop step that emits M_QCI_Stop with FBG and selector 2. collectInformation sets
 * STOP_BG2, then sets exactly one STOPD flag chosen from the path the step itself is in, not from
 * the path being stopped. That flag is STOPD_BG1 for a BG1 path, STOPD_BG2 for a BG2 path, and
 * STOPD_FG otherwise. validate reports no errors.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionStopBg2 : StepSystemFunction
    {
        public StepSystemFunctionStopBg2()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            Services.IProgramConfig configserv = provider.GetService<Services.IProgramConfig>();
            Services.IOperandService opserv = provider.GetService<Services.IOperandService>();

            configserv.Set(ConfigId.STOP_BG2);

            // The early returns make the checks exclusive. A step flagged for both BG1 and BG2
            // would set only STOPD_BG1, and one flagged for neither falls through to STOPD_FG.
            if (this.IsBg1)
            {
                configserv.Set(ConfigId.STOPD_BG1);
                return;
            }

            if (this.IsBg2)
            {
                configserv.Set(ConfigId.STOPD_BG2);
                return;
            }

            configserv.Set(ConfigId.STOPD_FG);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Selector 2 is the value this step uses, as opposed to 0, 1, 3 and 4 for the other
            // stop steps here.
            return new NyasmCommand("M_QCI_Stop", FBG, new NyasmNumberExpression(2));
        }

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
