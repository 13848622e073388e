/*
 * Handles a conditional pause step. validate adds a thread check only when a thread operand is
 * given. codegen emits Pause_E_LABEL with the thread number and the true-path label, then appends
 * the false path.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal class StepConditionalPause : StepConditionalBase
    {
        /// <summary>
        /// Optional; when null, codegen passes 3 in place of a thread number.
        /// </summary>
        public NY9TOperand Thread { get; set; }

        public StepConditionalPause()
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            if (Thread != null)
            {
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var rtn = new NyasmCodeCollection()
                .AddCode(new NyasmCommand("Pause_E_LABEL",
                                new NyasmExpressionCollection()
                                .Add(
                                    Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue))
                                .Add(TruePathLabel(provider, TruePath.Text))
                                ));
            codegenFalsePath(rtn, provider);
            return rtn;
        }

        protected override IEnumerable<PathType> ForbiddenPaths =>
            new PathType[] { PathType.False, PathType.True, PathType.Macro, PathType.CoTrue, PathType.CoFalse };
    }
}
