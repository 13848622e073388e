/*
 * Step that emits the argument-free Stop_All command. Collection sets hasStop in the shared
 * IProgramConfig, and validation adds no errors.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionStopAllPath
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();

            cfg.hasStop = true;
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("Stop_All");
        }

        /// <summary>
        /// Returns MODE_BG and MODE_BG_KEY as the forbidden path types, building a new array on
        /// every read.
        /// </summary>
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
