/*
 * Abstract base for control event codes, the kind that control-bearing states collect in their
 * ControlEventCodes lists.
 */
namespace Quaneno.Md2FileConverter
{
    abstract class ControlEventCode : EventCode
    {
        internal ControlEventCode(int channel, long time) : base(channel, time) { }
    }
}
