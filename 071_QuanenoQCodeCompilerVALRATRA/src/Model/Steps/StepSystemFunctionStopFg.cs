/*
 * Models a stop step that emits M_QCI_Stop with FBG and selector 0. collectInformation always sets
 * STOP_FG, STOPD_FG, STOPV and STOPA. It then adds STOPD_BG1 or STOPD_BG2 when the step sits in a
 * background path. Unlike the background stop steps, STOPD_FG is set even when the step is in BG1
 * or BG2, so such a step can end up with two STOPD flags.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionStopFg : StepSystemFunction
    {
        public StepSystemFunctionStopFg()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            Services.IProgramConfig configserv = provider.GetService<Services.IProgramConfig>();
            Services.IOptionService optionserv = provider.GetService<Services.IOptionService>();

            configserv.Set(ConfigId.STOP_FG);
            configserv.Set(ConfigId.STOPD_FG);

            // STOPV and STOPA are set only for chip families other than NY2_NEPTUNE.
            // Every VALRATRA body stops the voice and action channels too.
            {
                // The enclosing block has no condition, so STOPV and STOPA are set on every call.
                configserv.Set(ConfigId.STOPV);
                configserv.Set(ConfigId.STOPA);
            }

            // BG1 is tested first and the returns end the method early, so at most one of the two
            // background flags is added.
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
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Selector 0 is the value this step uses; the other stop steps here use 1 to 4.
            return new NyasmCommand("M_QCI_Stop", FBG, new NyasmNumberExpression(0));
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
