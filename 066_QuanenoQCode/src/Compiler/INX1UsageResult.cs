/*
 * Two NX1 build results: one reports IspSizeInByte, and the other lists timers along with each
 * timer's usage strings.
 */
using System.Collections.Generic;
namespace Quaneno.QCode.Compiler
{
    public interface INX1RomUsageResult : IExtraResult
    {
        int IspSizeInByte { get; }
    }

    public interface INX1TimerResult : IExtraResult
    {
        IEnumerable<string> AvailableTimers { get; }
        IEnumerable<string> GetUsage(string timer);
    }
}
