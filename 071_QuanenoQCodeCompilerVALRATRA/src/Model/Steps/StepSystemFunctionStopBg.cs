/*
 * Models a stop step that emits M_QCI_Stop with FBG and selector 4. collectInformation sets
 * STOP_BG, then sets exactly one STOPD flag chosen from the path the step itself is in. That flag
 * is STOPD_BG1 for a BG1 path, STOPD_BG2 for a BG2 path, and STOPD_FG otherwise. validate reports
 * no errors.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionStopBg : StepSystemFunction
    {
        public StepSystemFunctionStopBg()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            Services.IProgramConfig configserv = provider.GetService<Services.IProgramConfig>();

            configserv.Set(ConfigId.STOP_BG);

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
            // Selector 4 is the value this step uses; the other stop steps here use 0 to 3.
            return new NyasmCommand("M_QCI_Stop", FBG, new NyasmNumberExpression(4));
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
