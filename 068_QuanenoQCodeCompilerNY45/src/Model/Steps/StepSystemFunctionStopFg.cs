/*
 * Step that emits StopFG. Collection always sets hasStopD1, hasStopV and hasStopA, and adds
 * hasStopD2 on background 1 or hasStopD3 on background 2.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionStopFg
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();

            cfg.hasStopD1 = true;
            cfg.hasStopV = true;
            cfg.hasStopA = true;
            // Unlike the background-stop steps, hasStopD1 is set unconditionally. A background-1
            // step therefore ends with both hasStopD1 and hasStopD2 set.
            if (IsBg1)
            {
                cfg.hasStopD2 = true;
                return;
            }

            // On neither background, only the three flags set above remain.
            if (IsBg2)
            {
                cfg.hasStopD3 = true;
                return;
            }
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("StopFG");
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
