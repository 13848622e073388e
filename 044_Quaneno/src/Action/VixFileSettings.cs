/*
 * Stores frame rate, time base and three flags, and writes them through RiffFileWriter as five
 * consecutive chunks in a fixed order: frame rate, time base, invert, reverse, period. The two
 * doubles are written as text chunks and each flag as a 4-byte value of 1 or 0. Serialize adds up
 * the byte counts the writer calls return and reports the total. The length and totalLength fields
 * are scratch storage shared by the write methods, so two serializations of one instance must not
 * run at the same time.
 */
using Quaneno.Core;

namespace Quaneno.Action
{
    public class VixFileSettings : IRiffFormatSerializable
    {
        private const string settingsId = "sets";
        private const string frameRateChunkId = "frrt";
        private const string timeBaseChunkId = "tmbs";
        private const string invertChunkId = "invt";
        private const string reverseChunkId = "revs";
        private const string periodChnukId = "perd";

        private double frameRate = 0.0;
        private double timeBase = 0.0;
        private bool invert = false;
        private bool reverse = false;
        private bool period = false;

        private long length = 0;
        private long totalLength = 0;
        private string frameRateStr = "";
        private string timeBaseStr = "";

        public long Serialize(RiffFileWriter writer)
        {
            // Reset here so that calling Serialize again reports only this pass and not a running
            // sum.
            totalLength = 0;
            totalLength += WriteFrameRateChunk(writer);
            totalLength += WriteTimeBaseChunk(writer);
            totalLength += WriteInvertChunk(writer);
            totalLength += WriteReverseChunk(writer);
            totalLength += WritePeriodChunk(writer);
            return totalLength;
        }

        private long WriteFrameRateChunk(RiffFileWriter writer)
        {
            length = 0;
            // ToString uses the current culture, so the text and its length depend on it; for
            // example 25.0 becomes "25" with a header size of 2, and a culture with a comma
            // separator writes "29,97" instead of "29.97".
            frameRateStr = frameRate.ToString();
            length += writer.WriteChunkHeader(frameRateChunkId, frameRateStr.Length);
            length += writer.WriteText(frameRateStr);
            return length;
        }

        private long WriteTimeBaseChunk(RiffFileWriter writer)
        {
            length = 0;
            timeBaseStr = timeBase.ToString();
            length += writer.WriteChunkHeader(timeBaseChunkId, timeBaseStr.Length);
            length += writer.WriteText(timeBaseStr);
            return length;
        }

        private long WriteInvertChunk(RiffFileWriter writer)
        {
            length = 0;
            // The declared size of 4 matches the single 32-bit value written below.
            length += writer.WriteChunkHeader(invertChunkId, 4);
            if (invert)
                length += writer.WriteValue32(1);
            else
                length += writer.WriteValue32(0);
            return length;
        }

        private long WriteReverseChunk(RiffFileWriter writer)
        {
            length = 0;
            // Same layout as the invert chunk: a fixed 4-byte payload of 1 when set and 0 when
            // clear.
            length += writer.WriteChunkHeader(reverseChunkId, 4);
            if (reverse)
                length += writer.WriteValue32(1);
            else
                length += writer.WriteValue32(0);
            return length;
        }

        private long WritePeriodChunk(RiffFileWriter writer)
        {
            length = 0;
            // Same 4-byte 1-or-0 layout as the other flags, written last.
            length += writer.WriteChunkHeader(periodChnukId, 4);
            if (period)
                length += writer.WriteValue32(1);
            else
                length += writer.WriteValue32(0);
            return length;
        }

        public double FrameRate
        {
            get
            {
                return frameRate;
            }
            set
            {
                frameRate = value;
            }
        }

        public double TimeBase
        {
            get
            {
                return timeBase;
            }
            set
            {
                timeBase = value;
            }
        }

        public bool Invert
        {
            get
            {
                return invert;
            }
            set
            {
                invert = value;
            }
        }

        public bool Reverse
        {
            get
            {
                return reverse;
            }
            set
            {
                reverse = value;
            }
        }

        public bool Period
        {
            get
            {
                return period;
            }
            set
            {
                period = value;
            }
        }
    }
}
