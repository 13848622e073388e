/*
 * Models DirectDebounceTime(Time), the direct-key-only counterpart of DebounceTime. It raises only
 * the direct debounce flag, rejects times above one second, and emits a single M_QCI_SetDKeyDb
 * command.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// DirectDebounceTime(Time)
    /// </summary>
    internal class StepSystemFunctionDirectDebounceTime : StepSystemFunction
    {
        /// <summary>
        /// Time in microseconds. codegen passes whole milliseconds, so 1500 becomes 1, and the
        /// 1,000,000 limit allows at most 1000.
        /// </summary>
        public int TimeInUs;

        public StepSystemFunctionDirectDebounceTime()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IDebounceService>().SetDirectDebounceTimeExistFlag();
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (TimeInUs > 1000000) // 1,000,000
            {
                ec.Add(Location, QCodeErrorId.DebounceTimeTooBig);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SetDKeyDb", new NyasmNumberExpression(TimeInUs / 1000, 16, 4));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
