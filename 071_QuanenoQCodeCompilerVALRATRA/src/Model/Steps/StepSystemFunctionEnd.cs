/*
 * Models an end step that emits M_QCI_End with the firmware constant for the path it belongs to:
 * FG, BG1 or BG2. It sets no program configuration and reports no errors, so the path flags decide
 * everything at codegen time.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionEnd : StepSystemFunction
    {
        public StepSystemFunctionEnd()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {

            // The flags are tested in the order FG, BG1, BG2 and the first match returns, so FG
            // would win if more than one flag were set.
            if (this.IsFg)
            {
                return new NyasmCommand("M_QCI_End", FirmwareApi.FG);
            }

            if (this.IsBg1)
            {
                return new NyasmCommand("M_QCI_End", FirmwareApi.BG1);
            }

            if (this.IsBg2)
            {
                return new NyasmCommand("M_QCI_End", FirmwareApi.BG2);
            }

            // Reached only when none of IsFg, IsBg1 or IsBg2 is true; codegen then throws instead
            // of returning a command.
            throw new ArgumentException("should not reach here");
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
