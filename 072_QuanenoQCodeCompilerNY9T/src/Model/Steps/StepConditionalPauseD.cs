/*
 * Conditional step that builds a PauseD_E_LABEL command directly from a thread number and the
 * label of its true path, then adds the false-path code. Validation runs the base rules and, when
 * a thread operand is given, checks that it is a thread.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    using CodegenHelper = Quaneno.QCode.Compiler.NY9T.CodegenHelper;

    class StepConditionalPauseD : StepConditionalBase
    {
        public StepConditionalPauseD()
            : base()
        {
        }

        /// <summary>
        /// Optional. When null, codegen uses the literal 3 and validate does no thread check.
        /// </summary>
        public NY9TOperand Thread { get; set; }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            INyasmCodeCollection coll = new NyasmCodeCollection();

            // The command's two arguments are, in order, the thread number and the label that
            // TruePathLabel returns for TruePath.Text.
            coll.AddCode(new NyasmCommand("PauseD_E_LABEL", new NyasmExpressionCollection()
                                                        .Add(Thread == null ? CodegenHelper.AsExpression(3) : CodegenHelper.AsExpression(Thread.NumberValue))
                                                        .Add(TruePathLabel(provider, TruePath.Text))
                                                        ));
            codegenFalsePath(coll, provider);

            return coll;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            if (Thread != null)
            {
                ParameterRules.Apply(NY9TParameterRules.IsThread(), Thread).PopulateTo(ec);
            }
        }

        /// <summary>
        /// Returns the same five path types as the delay variant to the base class.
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
