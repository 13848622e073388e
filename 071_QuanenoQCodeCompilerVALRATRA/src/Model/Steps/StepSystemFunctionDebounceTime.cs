/*
 * Models DebounceTime(Time), which sets one debounce time for both direct and matrix keys.
 * collectInformation raises both exist flags in the debounce service, and validate caps the time
 * at one second. codegen emits a comment plus a grouped pair of set commands, one for each key
 * kind, both with the same value.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// DebounceTime(Time)
    /// </summary>
    internal class StepSystemFunctionDebounceTime : StepSystemFunction
    {
        /// <summary>
        /// Time in microseconds. Each use in codegen divides it by 1000 with integer division.
        /// </summary>
        public int TimeInUs;

        public StepSystemFunctionDebounceTime()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var ds = provider.GetService<IDebounceService>();

            ds.SetDirectDebounceTimeExistFlag();
            ds.SetMatrixDebounceTimeExistFlag();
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
            var code = new NyasmCodeCollection();
            code.AddCode(new NyasmComment(string.Format("Debounce({0}ms)", TimeInUs / 1000)));
            code.AddCode(NyasmBeginGroupCode.Instance);
            // Integer division drops the part below a millisecond: 2500 us becomes 2, and anything
            // under 1000 us becomes 0.
            code.AddCode(new NyasmCommand("M_QCI_SetDKeyDb", new NyasmNumberExpression(TimeInUs / 1000, 16, 4)));
            code.AddCode(new NyasmCommand("M_QCI_SetMKeyDb", new NyasmNumberExpression(TimeInUs / 1000, 16, 4)));
            code.AddCode(NyasmEndGroupCode.Instance);

            return code;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
