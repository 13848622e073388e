/*
 * Models ResumeD with an optional thread. collectInformation sets RESUMED flags, and validate
 * checks the thread only when one is given. codegen emits M_QCI_ResumeD with the thread number, or
 * 3 when there is none.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// ResumeD(Thread)
    /// Thread = FG, Bg1, Bg2
    /// </summary>
    internal class StepSystemFunctionResumeD : StepSystemFunction
    {
        private Operand thread = null;

        public StepSystemFunctionResumeD()
        {

        }

        public Operand Thread
        {
            get { return thread; }
            set { thread = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();

            if (thread == null) // ResumeD without parameter
            {
                pc.Set(ConfigId.RESUMED_FG);
                pc.Set(ConfigId.RESUMED_BG1);
                pc.Set(ConfigId.RESUMED_BG2);
            }
            else
            {
                if (thread.NumberValue == 0)
                {
                    pc.Set(ConfigId.RESUMED_FG);
                }
                else if (thread.NumberValue == 1)
                {
                    pc.Set(ConfigId.RESUMED_BG1);
                }
                else if (thread.NumberValue == 2)
                {
                    pc.Set(ConfigId.RESUMED_BG2);
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            // The thread may be left out, so the thread rule runs only on an operand that is
            // given.
            if (thread != null)
            {
                ParameterRules.Apply(ParameterRules.IsThread(), thread).PopulateTo(ec);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Unlike StopD, no FBG argument is passed. A null thread becomes 3, matching the
            // all-threads case in collectInformation.
            return new NyasmCommand("M_QCI_ResumeD",
                new NyasmNumberExpression(thread == null ? 3 : thread.NumberValue, 16, 4));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
