/*
 * Models StopD(Thread). collectInformation sets the STOPD flag for thread 0, 1 or 2, or all three
 * flags when Thread is null. validate runs the thread rule on Thread, and codegen emits
 * M_QCI_StopD with the path's FBG and the thread number, or 3 when none is given.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// 全D動作停止
    /// 
    /// StopD(Thread)
    /// Thread = FG, Bg1, Bg2
    /// </summary>
    internal class StepSystemFunctionStopD : StepSystemFunction
    {
        public StepSystemFunctionStopD()
        {
        }

        public Operand Thread { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();

            if (Thread == null)
            {
                pc.Set(ConfigId.STOPD_FG);
                pc.Set(ConfigId.STOPD_BG1);
                pc.Set(ConfigId.STOPD_BG2);
            }
            else
            {
                // The switch reads NumberValue without looking at the operand type, and values
                // other than 0, 1 and 2 set no flag.
                switch (Thread.NumberValue)
                {
                    case 0:
                        pc.Set(ConfigId.STOPD_FG);
                        break;
                    case 1:
                        pc.Set(ConfigId.STOPD_BG1);
                        break;
                    case 2:
                        pc.Set(ConfigId.STOPD_BG2);
                        break;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ParameterRules.Apply(ParameterRules.IsThread(), Thread).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // The same STOPD flags are also set by DelayBase, so both delay steps and StopD steps
            // lead to them.
            return new NyasmCommand("M_QCI_StopD",
                FBG,
                new NyasmNumberExpression(Thread == null ? 3 : Thread.NumberValue, 16, 4)
                );
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
