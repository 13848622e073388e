/*
 * Step that emits StopBg. Collection always sets hasStopBG and then exactly one context flag:
 * hasStopD2 on background 1, hasStopD3 on background 2, or hasStopD1 otherwise.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionStopBg
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();

            cfg.hasStopBG = true;
            // The early returns keep the context flags exclusive: a step on background 1 sets
            // hasStopD2 but not hasStopD1.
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

            // Reached only when the step is on neither background 1 nor background 2.
            cfg.hasStopD1 = true;
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("StopBg");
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
