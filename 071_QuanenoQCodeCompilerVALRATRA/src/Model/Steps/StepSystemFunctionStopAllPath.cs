/*
 * Models a stop step that emits M_QCI_Stop with the FBG value and selector 3. collectInformation
 * marks STOP in the program configuration, and validate reports no errors.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionStopAllPath : StepSystemFunction
    {
        public StepSystemFunctionStopAllPath()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<Services.IProgramConfig>()
                .Set(ConfigId.STOP);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The selector separates the stop steps defined alongside this one: 0 for StopFg, 1
            // for StopBg1, 2 for StopBg2, 3 here, and 4 for StopBg.
            return new NyasmCommand("M_QCI_Stop", FBG, new NyasmNumberExpression(3));
        }

        /// <summary>
        /// Overrides the base list of forbidden path kinds with six interrupt kinds, the same six
        /// used by the other steps here.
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
