/*
 * Abstract base for the event codes that InitialState collects; channel and time pass straight to
 * EventCode.
 */
namespace Quaneno.Md2FileConverter
{
    abstract class InitialEventCode : EventCode
    {
        internal InitialEventCode(int channel, long time) : base(channel, time)
        {
        }
    }
}
