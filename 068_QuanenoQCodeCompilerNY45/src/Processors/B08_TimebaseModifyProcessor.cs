/*
 * Switches the program's clock timebase to 64k when it has action files or any foreground,
 * background-1 or background-2 PWM output, unless the BASE64K option is set. In every other case
 * the timebase is left as it was, and the step reports no progress.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B08_TimebaseModifyProcessor : IProcessor
    {
        public int ProgressWeight { get { return 1; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            IOptionService option = provider.GetService<IOptionService>();
            IProgramConfig config = provider.GetService<IProgramConfig>();
            bool hasVoice = prog.ActionFiles != null && prog.ActionFiles.Count > 0;
            bool hasExFade = config.hasFgPwmOut || config.hasBg1PwmOut || config.hasBg2PwmOut;
            if ((hasVoice || hasExFade) && !option.IsOptionSet(OptionId.BASE64K))
            {
                prog.Option.Timebase = ClockTimeBase.Use64k;
            }
        }
    }
}
