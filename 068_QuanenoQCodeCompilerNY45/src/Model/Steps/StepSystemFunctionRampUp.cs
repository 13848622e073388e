/*
 * Step for ramp-up, built like the ramp-down step. Collection sets hasRampUp. Validation reports
 * NY1S chips and background placement. Code generation emits the argument-free RAMP_UP command,
 * whose name is all upper case, unlike Ramp_Down.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionRampUp
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().hasRampUp = true;
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // Runs without returning, so the background check below still runs and can add a
            // second error at the same location.
            if (provider.GetService<IOptionService>().ChipFamily == Quaneno.Core.ChipFamily.NY1S)
            {
                ec.Add(this.Location, QCodeErrorId.ActionNotSupportedForChip);
            }

            // The background case is reported as EvaError55, a different code from the one used by
            // ramp-down.
            if (IsBg)
            {
                ec.Add(this.Location, QCodeErrorId.EvaError55);
            }
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("RAMP_UP");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[]
                {
                    PathType.MODE_BG,
                    PathType.MODE_BG_KEY
                };
            }
        }
    }
}
