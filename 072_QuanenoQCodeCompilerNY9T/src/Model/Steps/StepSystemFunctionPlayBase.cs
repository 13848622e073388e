/*
 * Base for PLAY-type system functions. collectInformation and validate do nothing here, and
 * calcRefCount only defers to the base. codegen hands off to the abstract codegenCore that each
 * subclass supplies.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// PLAY 等系统函数
    /// </summary>
    internal abstract class StepSystemFunctionPlayBase : StepSystemFunction
    {
        /// <summary>
        /// PlayStar and PlayEnd start at -1, while PlayIndexStarEndOpen starts at zero.
        /// </summary>
        public int PlayStar = -1;
        public int PlayEnd = -1;
        public int PlayIndexStarEndOpen;

        public StepSystemFunctionPlayBase()
        {
        }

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

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return codegenCore(provider);
        }

        protected abstract INyasmCode codegenCore(IServiceProvider provider);
    }
}
