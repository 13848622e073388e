/*
 * Step that emits the single argument-free NyasmCommand WDT_Clear. It records nothing during
 * collection and reports no validation errors.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionClearWDT
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("WDT_Clear");
        }

        /// <summary>
        /// Builds a new array on every read, naming MODE_BG and MODE_BG_KEY as the path types where
        /// this usage-restricted step may not appear.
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
