/*
 * Models PauseD(Thread). collectInformation sets a PAUSED flag for the chosen thread, or all three
 * flags when Thread is null. validate passes thread to the thread rule with no null check, and
 * codegen emits M_QCI_PauseD with the thread number and no FBG.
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
    /// PauseD(Thread)
    /// Thread = FG, Bg1, Bg2
    /// </summary>
    internal class StepSystemFunctionPauseD : StepSystemFunction
    {
        /// <summary>
        /// Null means no thread argument was given.
        /// </summary>
        Operand thread = null;

        public StepSystemFunctionPauseD()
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

            if (thread == null)
            {
                pc.Set(ConfigId.PAUSED_FG);
                pc.Set(ConfigId.PAUSED_BG1);
                pc.Set(ConfigId.PAUSED_BG2);
            }
            else if (thread.Type == SymbolType.NUMBER)
            {
                if (thread.NumberValue == 0)
                {
                    pc.Set(ConfigId.PAUSED_FG);
                }
                else if (thread.NumberValue == 1)
                {
                    pc.Set(ConfigId.PAUSED_BG1);
                }
                else if (thread.NumberValue == 2)
                {
                    pc.Set(ConfigId.PAUSED_BG2);
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            ParameterRules.Apply(ParameterRules.IsThread(), thread).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // A null thread is sent as 3, the case in which all three flags are set above.
            // Otherwise the operand's NumberValue is sent.
            return new NyasmCommand("M_QCI_PauseD",
                new NyasmNumberExpression(thread == null ? 3 : thread.NumberValue, 16, 4));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
