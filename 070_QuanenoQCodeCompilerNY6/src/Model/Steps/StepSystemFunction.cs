/*
 * Base classes for system-function steps: the first marks each step with the SYS_FUNC type, and
 * the second adds play range fields and empty collect and validate stages.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal abstract class StepSystemFunction : Step
    {
        public StepSystemFunction()
        {
            this.Type = StepType.SYS_FUNC;
        }
    }

    internal abstract class StepSystemFunctionPlayBase : StepSystemFunction
    {
        /// <summary>
        /// PlayStart and PlayEnd default to -1, and nothing in these classes reads or changes them.
        /// </summary>
        public int PlayIndexStarEndOpen = 0;
        public int PlayStart = -1;
        public int PlayEnd = -1;

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
        }
    }
}
