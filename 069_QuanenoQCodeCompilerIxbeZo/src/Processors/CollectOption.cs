using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    /// <summary>
    /// Fixes the timebase the build works with from the timebase option, so every later step
    /// reads the same value from the option service.
    /// </summary>
    internal class CollectOption : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            var options = provider.GetService<IOptionService>();
            var timebase = options.GetValue(OptionId.TIMEBASE_IN_US);
            if (timebase is int)
            {
                options.TimebaseInUs = (int)timebase;
            }
        }
    }
}
