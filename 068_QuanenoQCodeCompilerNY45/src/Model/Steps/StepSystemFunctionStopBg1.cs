/*
 * Step that emits StopBg1. Collection always sets hasStopBG1, then marks the context the step runs
 * in: hasStopD2 for background 1, hasStopD3 for background 2, or hasStopD1 for anything else.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionStopBg1
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();

            cfg.hasStopBG1 = true;
            // Only one of the three context flags is set per step, because each background branch
            // returns.
            if (IsBg1)
            {
                cfg.hasStopD2 = true;
                return;
            }

            if (IsBg2)
            {
                cfg.hasStopD3 = true;
                return;
            }

            // Fallback for the non-background case, for example a step on the foreground path.
            cfg.hasStopD1 = true;
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("StopBg1");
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
