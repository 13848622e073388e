/*
 * Step for ramp-down. Collection sets hasRampDn in the shared IProgramConfig. Validation rejects
 * the NY1S chip family and background placement. Code generation emits the argument-free Ramp_Down
 * command. Collection does no chip check, so the flag is set even when validation later reports an
 * error.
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
    class StepSystemFunctionRampDown
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            provider.GetService<IProgramConfig>().hasRampDn = true;
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // The two checks are independent and neither returns, so an NY1S program with this
            // step on a background path gets both errors.
            if (provider.GetService<IOptionService>().ChipFamily == Quaneno.Core.ChipFamily.NY1S)
            {
                ec.Add(this.Location, QCodeErrorId.ActionNotSupportedForChip);
            }

            // IsBg comes from the base step, and the background case is reported as EvaError54.
            if (IsBg)
            {
                ec.Add(this.Location, QCodeErrorId.EvaError54);
            }
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("Ramp_Down");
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
