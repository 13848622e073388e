/*
 * Models a conditional melody step that emits the Melody_E_Label body and then the false path.
 * Validation rejects the step on the BarLow2 chip family or the NX20480 chip group, reporting it
 * as an unavailable instruction named melody.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// @melody_e
    /// </summary>
    class StepConditionalMelody : StepConditionalBase, IUsageRestrictedStep
    {
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCodeCollection()
                .AddCode(codegenBody(provider, "Melody_E_Label", false))
                .AddCode(codegenFalsePath(provider));
        }
        protected override IEnumerable<PathType> ForbiddenPaths => new[] { PathType.Action, PathType.Picture };
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var info = provider.GetService<IOptionService>();
            // Either condition alone is enough to report; the two are read from separate option
            // properties, and other chips pass with no error.
            if (info.ChipFamily == ChipFamily.BarLow2 || info.ChipGroup == ChipGroup.NX20480) ec.Add(Location, QCodeErrorId.NoSuchInstructionWithChipX, "melody");
        }
    }
}
