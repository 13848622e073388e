/*
 * Start and end index pair. The constructor narrows its long arguments to int, so values outside
 * int range wrap in the default unchecked context.
 */
namespace Quaneno.Audio.Idb2
{
    public class Range
    {
        public Range(long startIndex = 0, long endIndex = 0)
        {
            StartIndex = (int) startIndex;
            EndIndex = (int) endIndex;
        }

        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
    }
}
