using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// DNが停止するまで待つ
    /// WaitDN()
    /// WaitDN(Thread), Thread = #FG, #Bg1, #Bg2
    /// </summary>
    internal class StepSystemFunctionWaitDN : StepSystemFunction
    {
        public StepSystemFunctionWaitDN()
        {
        }

        public Operand Thread { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();

            // The flag is chosen by the thread this step runs on, not by the Thread argument.
            // A subroutine is tested first, because IsBg1 and IsBg2 already answer from its usage
            // and would leave out the foreground of a subroutine that also runs in a background.
            if (FgPath is QCodeSubroutine)
            {
                // あちこちから呼ばれている関数である。
                var sub = (QCodeSubroutine)FgPath;
                if (sub.UsedInBg1)
                {
                    pc.Set(ConfigId.BG1_WAITD_N);
                }
                if (sub.UsedInBg2)
                {
                    pc.Set(ConfigId.BG2_WAITD_N);
                }
                // FG_WAITD_N is set when the subroutine runs in the foreground, or has no
                // background use.
                if (sub.UsedInFg || !(sub.UsedInBg1 || sub.UsedInBg2))
                {
                    pc.Set(ConfigId.FG_WAITD_N);
                }
            }
            else if (IsBg1)
            {
                pc.Set(ConfigId.BG1_WAITD_N);
            }
            else if (IsBg2)
            {
                pc.Set(ConfigId.BG2_WAITD_N);
            }
            else
            {
                // 明らかにFGで実行されている
                pc.Set(ConfigId.FG_WAITD_N); 
            }

            // Waiting with no thread given also needs ALL_WAITD_N.
            if (Thread == null)
            {
                pc.Set(ConfigId.ALL_WAITD_N);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A missing thread is emitted as 3 after FBG.
            return new NyasmCommand("M_QCI_WaitDN", new INyasmExpression[] { FBG, Thread == null ? 3.AsExpression() : Thread.NumberValue.AsExpression() });
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
