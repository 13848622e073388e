/*
 * Models SDelay(Time) with a time in microseconds. It always sets the SDELAY config flag and
 * checks the 10 to 4000 range only for the NY7A chip family. It emits one M_QCI_SDelayByDat with
 * the raw time and no FBG.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System.Collections.Generic;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// SDelay(Time)
    /// Time in microsecond (us)
    /// 　10=10us
    ///  </summary>
    internal class StepSystemFunctionSDelay : StepSystemFunction
    {
        int time;

        public StepSystemFunctionSDelay()
        {
        }

        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var pc = provider.GetService<IProgramConfig>();

            pc.Set(ConfigId.SDELAY);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();

            //10 ~ 4000
            if (os.ChipFamily == Quaneno.Core.ChipFamily.NY7A)
            {
                if (time < 10 || time > 4000)
                {
                    ec.Add(Location, QCodeErrorId.SDelayRange, "10us", "4ms");
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_SDelayByDat",
                new NyasmNumberExpression(time, 16, 4));
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.CFG, PathType.Fxx, PathType.Axx, PathType.Dxx, PathType.PL, PathType.MAC }; }
        }
    }
}
