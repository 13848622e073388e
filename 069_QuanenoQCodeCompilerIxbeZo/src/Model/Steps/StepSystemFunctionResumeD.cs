/*
 * Emits M_QCI_ResumeD with a thread number as its only argument, using 3 when no thread operand is
 * given. It collects no information, and validate checks only the optional thread operand with the
 * thread rule. ForbiddenInPaths lists the background loop and sleep path types for the base class.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepSystemFunctionResumeD : StepSystemFunction, INY4plusStep
	{
		public StepSystemFunctionResumeD()
        {}

        public bool SupportsNY4plus { get { return true; } }

        public Operand Thread { get; set; }

        public override void collectInformation(IServiceProvider provider){}
        public override void validate(IServiceProvider provider)
        {
            IErrorCollect collect = provider.GetService<IErrorCollect>();
            // A null thread is allowed because codegen falls back to 3.
            if (Thread != null)
            {
                ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(collect);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Unlike the stop command, this one takes no FBG argument.
            return new NyasmCommand("M_QCI_ResumeD",
                Thread==null?
                CodegenHelper.AsExpression(3):CodegenHelper.AsExpression(Thread.NumberValue));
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
