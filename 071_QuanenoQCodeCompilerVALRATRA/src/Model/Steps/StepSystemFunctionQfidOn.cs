/*
 * Defines the QFID-on step, which takes no operands. validate adds an error when the QFID option
 * is not set, and codegen emits M_QCI_QFIDOn with no arguments. collectInformation does nothing
 * because there is nothing to resolve. The step is not allowed in paths BR1 to BR5 or ISR.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    class StepSystemFunctionQfidOn : StepSystemFunction
    {
        public override void collectInformation(IServiceProvider provider) { }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            // This checks only that QFID is set, not its value; the tag read steps, by contrast,
            // compare it to OptionSwitch.On.
            if (!options.IsOptionSet(OptionId.QFID))
            {
                ec.Add(Location, QCodeErrorId.Error_QFIDMustBeSet, OptionId.QFID.QcText());
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_QFIDOn");
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.BR1, PathType.BR2, PathType.BR3, PathType.BR4,
                    PathType.BR5, PathType.ISR
                };
            }
        }
    }
}
