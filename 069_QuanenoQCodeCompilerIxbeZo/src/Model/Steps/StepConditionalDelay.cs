/*
 * Conditional step that emits one M_QCI_JmpDelay command aimed at a thread and at the true-path
 * label, followed by the false-path code from the base class. The thread operand is optional:
 * validate checks it with the thread rule after the base checks, and codegen passes 3 in its place
 * when it is absent. ForbiddenInPaths gives the base class the background loop and sleep path
 * types.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepConditionalDelay:StepConditionalBase,INY4plusStep
	{
        public StepConditionalDelay()
		{}

        public bool SupportsNY4plus { get { return true; } }

        public Operand Thread { get; set; }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect collect = provider.GetService<IErrorCollect>();
            base.validate(provider);

            // A missing thread is not an error here, because codegen supplies 3.
            if (Thread != null)
            {
                ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(collect);
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            NyasmCodeCollection collection = new NyasmCodeCollection();
            // Arguments in order: FBG, the thread number or 3, and the label TruePathLabel builds
            // from TruePath.Text.
            collection.AddCode(new NyasmCommand("M_QCI_JmpDelay",
                new NyasmExpressionCollection()
                .Add(FBG,Thread==null?
                    CodegenHelper.AsExpression(3):CodegenHelper.AsExpression(Thread.NumberValue))
                .Add(TruePathLabel(provider,TruePath.Text))
                ));
            // The false-path code goes into the same collection, directly after the jump command.
            codegenFalsePath(collection,provider);
            return collection;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get 
            { 
                return new PathType[]
                {
                    PathType.BG1_LOOP,
                    PathType.BG1_NO_LOOP,
                    PathType.BG2_LOOP,
                    PathType.BG2_NO_LOOP,
                    PathType.BG3_SLEEP,
                    PathType.BG4_SLEEP,
                    PathType.BG5_SLEEP,
                    PathType.BG6_SLEEP,
                    PathType.FG_SLEEP,
                };
            }
        }
	}
}
