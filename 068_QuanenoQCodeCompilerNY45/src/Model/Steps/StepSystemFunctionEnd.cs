/*
 * Step that jumps back to the main label. Code generation emits an XJMPMAIN command whose only
 * operand is the expression @@main. Collection and validation do nothing for this step.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionEnd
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
            return new NyasmCommand
            (
                AsmCommandNY45.XJMPMAIN,
                CodegenHelper.AsExpression("@@main")
            );
        }

        /// <summary>
        /// Forbids MODE_BG and MODE_BG_KEY, the same path types as the other system-function steps.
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
