/*
 * Plain data holders with no checks: a start/end time pair, a start/end index pair, and an
 * amplitude node that pairs a time with a percentage and a node type. SoundProcess reads lists of
 * AmplitudeNode as envelopes. It takes Time in milliseconds, treats 100 as the unchanged level and
 * expects the nodes in ascending Time, so callers must keep that order.
 */
using Quaneno.Audio.Idb2.Wave;

namespace Quaneno.Audio.Idb2.MetaData
{
    public class TimeRange
    {
        public TimeRange()
        {
            StartTime = 0;
            EndTime = 0;

        }

        public TimeRange(double startTime, double endtime)
        {
            StartTime = startTime;
            EndTime = endtime;
        }

        public double StartTime { get; set; }
        public double EndTime { get; set; }
    }

    public class SectionRange
    {
        public SectionRange()
        {
            StartIndex = 0;
            EndIndex = 0;
        }

        public SectionRange(int startIndex, int endIndex)
        {
            StartIndex = startIndex;
            EndIndex = endIndex;
        }

        public int StartIndex { get; set; }
        public int EndIndex { get; set; }

    }

    public class AmplitudeNode
    {
        public AmplitudeNode()
        {
            Time = 0;
            Percentage = 0;
            // Line is the node type whenever none is given, here and in the two-argument
            // constructor.
            Type = AmplitudeNodeType.Line;
        }

        public AmplitudeNode(double time, double percentage)
        {
            Type = AmplitudeNodeType.Line;
            Time = time;
            Percentage = percentage;
        }

        public AmplitudeNode(double time, double percentage, AmplitudeNodeType nodeType)
        {
            Time = time;
            Percentage = percentage;
            Type = nodeType;
        }


        public double Time { get; set; }
        public double Percentage { get; set; }
        public AmplitudeNodeType Type { get; set; }
    }
}
