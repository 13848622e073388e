/*
 * Marks, on the shared program config, which of the three playback channels (Bg1, Bg2, Fg) need
 * the AS variant. A channel qualifies only when its PlayA flag is set and at least one of its five
 * WaitAN, WaitDN, WaitMN, WaitTN or WaitVN flags is set. Each channel is checked on its own. The
 * flags are only ever set to true here and never cleared, so a value set earlier is kept.
 */
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    /// <summary>
    /// Sets 'hasBg1PlayAS' or 'hasBg2PlayAS' or 'hasFgPlayAS'
    /// </summary>
    internal class ActionConfigInfoCollector : IProgramInfoCollector
    {
        public void CollectInfo(QCodeProgramOld prog)
        {
            var config = prog.Context.ServiceProvider.GetService<IProgramConfig>();

            if (config.hasBg1PlayA)
            {
                if (config.hasBg1WaitAN || config.hasBg1WaitDN || config.hasBg1WaitMN || config.hasBg1WaitTN || config.hasBg1WaitVN)
                {
                    config.hasBg1PlayAS = true;
                }
            }
            if (config.hasBg2PlayA)
            {
                if (config.hasBg2WaitAN || config.hasBg2WaitDN || config.hasBg2WaitMN || config.hasBg2WaitTN || config.hasBg2WaitVN)
                {
                    config.hasBg2PlayAS = true;
                }
            }
            if (config.hasFgPlayA)
            {
                if (config.hasFgWaitAN || config.hasFgWaitDN || config.hasFgWaitMN || config.hasFgWaitTN || config.hasFgWaitVN)
                {
                    config.hasFgPlayAS = true;
                }
            }
        }
    }
}
