/*
 * Models a step whose codegen returns the M_QCI_NoiseFilterOff command. Its validate adds
 * VALRATRA_NOT_SUPPORT_ON_CHIP at the step's location on every call, so any program that contains
 * this step collects that error.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionNoiseFilterOff : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Any chip family other than NY2_NEPTUNE gets VALRATRA_NOT_SUPPORT_ON_CHIP.
            // No VALRATRA body has this function (only a body of another family had it).
            {
                // The braces form a plain block with no condition, so the error is added
                // unconditionally.
                ec.Add(Location, QCodeErrorId.VALRATRA_NOT_SUPPORT_ON_CHIP);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // codegen does not repeat the check and returns the command regardless of what
            // validate reported.
            return new NyasmCommand("M_QCI_NoiseFilterOff");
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
