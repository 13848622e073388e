using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Slow-off step. It is accepted only on NY2_NEPTUNE chips and only outside interrupt paths.
    /// </summary>
    class StepSystemFunctionSlowOff : StepSystemFunction
    {
        /// <summary>
        /// Sets the SLOW config flag whether or not the chip check in validate passes.
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<Services.IProgramConfig>()
                .Set(ConfigId.SLOW);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Every chip family other than NY2_NEPTUNE is reported as unsupported at this step's
            // location.
            // No VALRATRA body has this function (only a body of another family had it).
            {
                ec.Add(Location, QCodeErrorId.VALRATRA_NOT_SUPPORT_ON_CHIP);
            }

        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SlowOff");
        }

        /// <summary>
        /// The step is rejected in all six interrupt paths, so only foreground and background paths
        /// can use it.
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
