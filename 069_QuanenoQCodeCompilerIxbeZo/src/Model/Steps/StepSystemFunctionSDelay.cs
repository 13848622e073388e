/*
 * Short delay taking a plain integer time, checked to lie from 50 to 12500 inclusive and emitted
 * as M_QCI_SdelayByDat with that number. It collects no information. The error message gives the
 * range as 50us to 12.5ms, which matches reading 12500 as microseconds. ForbiddenInPaths lists the
 * background loop and sleep path types.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
	internal class StepSystemFunctionSDelay : StepSystemFunction, INY4plusStep
	{
		public StepSystemFunctionSDelay() { }

        public bool SupportsNY4plus { get { return true; } }

        /// <summary>
        /// Stored as a plain int rather than an operand, so codegen emits it directly as a literal.
        /// </summary>
        int time;
        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        public override void collectInformation(IServiceProvider provider){}

        public override void validate(IServiceProvider provider)
        {
			IErrorCollect collect = provider.GetService<IErrorCollect>();
            IOptionService optionService = provider.GetService<IOptionService>();
            // 49 and 12501 are reported, while 50 and 12500 pass. The two bounds are passed as
            // message arguments.
            if (time<50||time>12500)
            {
                collect.Add(Location, QCodeErrorId.DELAY_OUT_OF_RANGE, "50us", "12.5ms");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Emits the stored value whether or not validate reported it.
            return new NyasmCommand("M_QCI_SdelayByDat",
                CodegenHelper.AsExpression(time));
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
