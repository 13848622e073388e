/*
 * Conditional step that emits a Delay_E_Label command through the base class's codegenBody,
 * passing a thread number, and then adds the false-path code. Validation runs the base rules and
 * adds a check on the optional thread operand.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    using CodegenHelper = Quaneno.QCode.Compiler.NY9T.CodegenHelper;

    class StepConditionalDelay : StepConditionalBase
    {
        public StepConditionalDelay()
            : base()
        {
        }

        /// <summary>
        /// Optional. When null, codegen passes the literal 3 and validate skips the thread check.
        /// </summary>
        public NY9TOperand Thread { get; set; }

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
            INyasmCodeCollection coll = new NyasmCodeCollection();
            coll.AddCode(codegenBody(provider, "Delay_E_Label",
            Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue)));
            codegenFalsePath(coll, provider);

            return coll;
        }

        /// <summary>
        /// Returns the five path types BG1, BG2, FG, Macro and Subroutine to the base class, which
        /// decides how they are applied.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                yield return PathType.BG1;
                yield return PathType.BG2;
                yield return PathType.FG;
                yield return PathType.Macro;
                yield return PathType.Subroutine;
            }
        }
    }

}
