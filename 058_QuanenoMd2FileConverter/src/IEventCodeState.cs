/*
 * Describes a timed span on one channel: its offset, length, kind and bounds. Every member except
 * Bounds can be set.
 */
namespace Quaneno.Md2FileConverter
{
    interface IEventCodeState
    {
        long Offset { get; set; }
        int Channel { get; set; }
        int Length { get; set; }
        EventState State { get; set; }
        EventCodeStateBounds Bounds { get; }
    }
}
