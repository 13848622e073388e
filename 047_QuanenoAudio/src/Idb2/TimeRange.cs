/*
 * A start and end time pair held as doubles, both defaulting to 0, with no ordering enforced.
 */
namespace Quaneno.Audio.Idb2
{
    internal class TimeRange
    {
        internal TimeRange(double startTime = 0, double endtime = 0)
        {
            StartTime = startTime;
            EndTime = endtime;
        }

        internal double StartTime { get; set; }
        internal double EndTime { get; set; }
    }
}
