/*
 * Models a conditional delay step that emits the Delay_E_Label body with a thread operand, then
 * the false path; after the base checks, a written thread is checked by the thread rule.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// @delay_e
    /// </summary>
    class StepConditionalDelay : StepConditionalBase, IUsageRestrictedStep
    {
        public Operand Thread { get; set; }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // With no thread written the operand defaults to 3; otherwise the thread's NumberValue
            // is passed through unchanged.
            return new NyasmCodeCollection()
                .AddCode(codegenBody(provider, "Delay_E_Label", false, Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue)))
                .AddCode(codegenFalsePath(provider));
        }
        protected override IEnumerable<PathType> ForbiddenPaths => new[] { PathType.Action, PathType.Picture };
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            if(Thread != null)
            {
                ParameterRules.IsThread().Apply(Thread).PopulateTo(ec);
            }
        }
    }
}
