/*
 * Takes used time in ms and used time bits for each thread type, and reports a RAM count per
 * thread.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IDelayService
    {
        void SetUsedTimeInMs(ThreadType thread, uint time);
        void SetUsedTimeBits(ThreadType thread, int bits);
        int GetRamCount(ThreadType thread);
    }
}
