/*
 * Models a conditional step that emits a single M_QCI_JmpDelay command and then leaves the false
 * branch to codegenFalsePath from the base class. The command carries the path's FBG, a thread
 * number and the parameters built from TruePath. validate keeps all base rules and adds a thread
 * check only when Thread is set.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using Quaneno.QCode.Compiler.VALRATRA.Services;
    using Quaneno.QCode.Compiler.Validators;
    using System.Collections.Generic;
    using System.Linq;
    using System;

    internal class StepConditionalDelay : StepConditionalBase
    {
        public StepConditionalDelay()
        {
        }

        public Operand Thread { get; set; }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);

            if (Thread != null)
            {
                ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var nc = new NyasmCodeCollection();

            // With no Thread the thread argument is 3, otherwise the operand's NumberValue. The
            // parameters that PathUtils builds from TruePath's text are appended after these two.
            nc.AddCode(
                new NyasmCommand("M_QCI_JmpDelay",
                    new INyasmExpression[]
                    {
                        FBG,
                        new NyasmNumberExpression(Thread == null ? 3 : Thread.NumberValue, 16, 4)
                    }.Concat(PathUtils.ConvertToPathParameter(provider, TruePath.Text)).ToArray()
                ));

            codegenFalsePath(nc, provider);

            return nc;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
