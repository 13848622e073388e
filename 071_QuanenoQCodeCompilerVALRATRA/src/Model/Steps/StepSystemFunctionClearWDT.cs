/*
 * Models a step with no operands that emits the single command M_QCI_WDTClr. Its
 * collectInformation and validate bodies are empty, so it sets no program configuration and
 * reports no errors.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionClearWDT : StepSystemFunction
    {
        public StepSystemFunctionClearWDT()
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
            return new NyasmCommand("M_QCI_WDTClr");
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
