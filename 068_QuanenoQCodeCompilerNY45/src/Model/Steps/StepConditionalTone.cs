/*
 * Conditional step that jumps on the tone condition through the Tone_E_Label body, then appends
 * the false path. Collection records which contexts play tones: the background path the step sits
 * in, each context that uses its subroutine, or the foreground. Validation accepts the step only
 * for the Rx chip group.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepConditionalTone : StepConditionalBase
    {
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var result = new NyasmCodeCollection();
            result.AddCode(
                    codegenBody(provider, "Tone_E_Label", false)
                ).AddCode(
                    codegenFalsePath(provider)
                );

            return result;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);

            var programSvc = provider.GetService<IProgramConfig>();

            // A background step sets only its own flag. A subroutine sets one flag for each
            // context it is used from, so a subroutine used from both the foreground and Bg1 sets
            // two flags.
            if (IsBg1)
            {
                programSvc.hasBg1PlayT = true;
            }
            else if (IsBg2)
            {
                programSvc.hasBg2PlayT = true;
            }
            else if (this.FgPath is QCodeSubroutine)
            {
                var fgPath = this.FgPath as QCodeSubroutine;
                if (fgPath.UsedInBg1)
                {
                    programSvc.hasBg1PlayT = true;
                }
                if (fgPath.UsedInBg2)
                {
                    programSvc.hasBg2PlayT = true;
                }
                if (fgPath.UsedInFg)
                {
                    programSvc.hasFgPlayT = true;
                }
            }
            else
            {
                programSvc.hasFgPlayT = true;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var optSvc = provider.GetService<IOptionService>();

            // Every other chip group gets a ChipNotSupported error naming @tone.
            if (optSvc.ChipGroup != ChipGroup.Rx)
            {
                ec.Add(this.Location, QCodeErrorId.ChipNotSupported, "@tone");
            }
        }
    }
}
