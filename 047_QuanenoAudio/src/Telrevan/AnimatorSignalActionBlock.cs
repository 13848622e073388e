/*
 * Describes an animator signal action block: a span of samples with common and segment settings, a
 * start pin, a frame frequency and a list of animator points whose samples are stored relative to
 * the block start. The full constructor clones the incoming points and rebases them. Unserialize
 * and Serialize read and write the same field order, so the two must stay in step. Compare checks
 * base state, then every field and every point. ChangeLength rescales point positions when the
 * block is stretched or shrunk and drops points that land on the same sample.
 */
using Quaneno.Audio.Factory;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="AnimatorSignalActionBlock" />.
    /// </summary>
    [Serializable]
    internal class AnimatorSignalActionBlock : NormalSignalActionBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnimatorSignalActionBlock"/> class.
        /// </summary>
        /// <param name="startSample">The startSample<see cref="int"/>.</param>
        /// <param name="endSample">The endSample<see cref="int"/>.</param>
        /// <param name="common">The common<see cref="InitialType"/>.</param>
        /// <param name="segment">The segment<see cref="InitialType"/>.</param>
        /// <param name="commonCount">The commonCount<see cref="int"/>.</param>
        /// <param name="segmentCount">The segmentCount<see cref="int"/>.</param>
        /// <param name="startPin">The startPin<see cref="int"/>.</param>
        /// <param name="frequency">The frame frequency<see cref="int"/>.</param>
        /// <param name="points">The points<see cref="IEnumerable{TelrevanAnimatorPoint}"/>.</param>
        internal AnimatorSignalActionBlock(int startSample, int endSample, InitialType common, InitialType segment, int commonCount, int segmentCount, int startPin, int frequency, IEnumerable<TelrevanAnimatorPoint> points)
            : this(startSample, endSample)
        {
            // Length is the span in samples, so a start of 1000 and an end of 1400 give 400; the
            // chained constructor has already passed both ends to the base as addresses.
            this.Length = endSample - startSample;
            this.Common = common;
            this.Segment = segment;
            this.CommonCount = commonCount;
            this.SegmentCount = segmentCount;
            this.StartPin = startPin;
            this.FrameFreq = frequency;
            // A fresh list is built here so the block never shares the caller's points.
            this.Points = new List<TelrevanAnimatorPoint>();

            // Each point is cloned, coordinates included, so the rebasing below and later edits
            // leave the source sequence untouched.
            foreach (var item in points)
            {
                Points.Add(item.Clone());
            }

            // Samples become offsets from the block start: with startSample 1000, a point at 1250
            // is stored as 250. Serialize, Compare and ChangeLength all work on these relative
            // values.
            foreach (var item in Points)
            {
                item.Sample -= startSample;
            }
        }

        /// <summary>
        /// Gets the Length.
        /// </summary>
        internal int Length { get; private set; }

        /// <summary>
        /// Gets the Common.
        /// </summary>
        internal InitialType Common { get; private set; } = InitialType.High;

        /// <summary>
        /// Gets the Segment.
        /// </summary>
        internal InitialType Segment { get; private set; }

        /// <summary>
        /// Gets the CommonCount.
        /// </summary>
        internal int CommonCount { get; private set; } = 8;

        /// <summary>
        /// Gets the SegmentCount.
        /// </summary>
        internal int SegmentCount { get; private set; } = 8;

        /// <summary>
        /// Gets the StartPin.
        /// </summary>
        internal int StartPin { get; private set; } = 1;

        /// <summary>
        /// Gets the FrameFreq.
        /// </summary>
        internal int FrameFreq { get; private set; } = 50;

        /// <summary>
        /// Gets the Points.
        /// </summary>
        internal List<TelrevanAnimatorPoint> Points { get; } = new List<TelrevanAnimatorPoint>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimatorSignalActionBlock"/> class.
        /// </summary>
        /// <param name="startAddress">The startAddress<see cref="long"/>.</param>
        /// <param name="endAddress">The endAddress<see cref="long"/>.</param>
        internal AnimatorSignalActionBlock(long startAddress, long endAddress)
            : base(LevelType.ANIMATOR, startAddress, endAddress)
        {
        }

        /// <summary>
        /// Gets the PropertyTexts.
        /// </summary>
        public override List<KeyValuePair<string, string>> PropertyTexts
        {
            get
            {
                // Base entries come first, and the animator settings are appended after them in a
                // fixed order.
                List<KeyValuePair<string, string>> data = base.PropertyTexts.ToList();

                data.Add(new KeyValuePair<string, string>("SEG", $"{SegmentCount}"));
                data.Add(new KeyValuePair<string, string>("COM", $"{CommonCount}"));
                // A missing description shows as an empty string rather than null.
                data.Add(new KeyValuePair<string, string>("Common", Common.GetDescription() ?? ""));
                data.Add(new KeyValuePair<string, string>("Segment", Segment.GetDescription() ?? ""));
                // Only the frame frequency label is looked up through TelrevanPropertyFactory; the
                // other labels are fixed strings.
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("FRAMEFREQ"), $"{FrameFreq}"));

                return data;
            }
        }

        /// <summary>
        /// The Compare.
        /// </summary>
        /// <param name="other">The other<see cref="ISignalActionBlock"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Compare(ISignalActionBlock other)
        {
            // The cast yields null for any other block type, and the next check turns that into
            // false.
            var compareTarget = other as AnimatorSignalActionBlock;

            // base.Compare runs first, so shared block state must match before any animator field
            // is examined.
            if (!base.Compare(other) || null == compareTarget)
            {
                return false;
            }

            // The else-if chain stops at the first field that differs; points are walked only when
            // all scalar fields and the point counts agree.
            var isMatch = true;

            if (compareTarget.Length != Length)
            {
                isMatch = false;
            }
            else if (compareTarget.Common != Common)
            {
                isMatch = false;
            }
            else if (compareTarget.Segment != Segment)
            {
                isMatch = false;
            }
            else if (compareTarget.CommonCount != CommonCount)
            {
                isMatch = false;
            }
            else if (compareTarget.SegmentCount != SegmentCount)
            {
                isMatch = false;
            }
            else if (compareTarget.StartPin != StartPin)
            {
                isMatch = false;
            }
            else if (compareTarget.FrameFreq != FrameFreq)
            {
                isMatch = false;
            }
            else if (compareTarget.Points.Count != Points.Count)
            {
                isMatch = false;
            }
            else
            {
                // Points are compared pairwise by list position, so the same points in a different
                // order do not match.
                for (int index = 0; index < Points.Count; index++)
                {
                    if (Points[index].Sample != compareTarget.Points[index].Sample)
                    {
                        isMatch = false;
                        break;
                    }

                    if (Points[index].Coordinates.Count != compareTarget.Points[index].Coordinates.Count)
                    {
                        isMatch = false;
                        break;
                    }

                    // Each coordinate is matched with the one at the same index in the other
                    // point, checking both Sample and Level; the count check above keeps that
                    // index in range.
                    if (Points[index].Coordinates.Where((t, count) => t.Sample != compareTarget.Points[index].Coordinates[count].Sample || t.Level != compareTarget.Points[index].Coordinates[count].Level).Any())
                    {
                        isMatch = false;
                        break;
                    }
                }
            }

            return isMatch;
        }

        /// <summary>
        /// The Unserialize.
        /// </summary>
        /// <param name="reader">The reader<see cref="BinaryReader"/>.</param>
        /// <param name="infoChunk">The infoChunk<see cref="RiffChunk"/>.</param>
        /// <param name="version">The version<see cref="Version"/>.</param>
        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            // The read order mirrors Serialize exactly: type, length, two flag bytes, three
            // single-byte values, frame frequency, the points and finally the address.
            base.ReadType(reader);
            Length = reader.ReadInt32();
            // Any nonzero byte reads as High, so only a zero byte gives Low.
            Common = reader.ReadByte() == 0 ? InitialType.Low : InitialType.High;
            Segment = reader.ReadByte() == 0 ? InitialType.Low : InitialType.High;
            CommonCount = reader.ReadByte();
            SegmentCount = reader.ReadByte();
            StartPin = reader.ReadByte();
            FrameFreq = reader.ReadInt32();
            // Points read here are appended to the existing list, which is empty on a block built
            // by the two-argument constructor.
            var pointCount = reader.ReadInt32();

            for (int i = 0; i < pointCount; i++)
            {
                var sample = reader.ReadInt32();
                // The stored sample is already relative to the block start, so no rebasing happens
                // here.
                var point = new TelrevanAnimatorPoint(sample);

                var coordinateCount = reader.ReadInt32();
                for (int j = 0; j < coordinateCount; j++)
                {
                    // The first byte of each coordinate becomes the node's Sample and the second
                    // becomes its Level, matching the two bytes Serialize writes per coordinate.
                    var type = reader.ReadByte();
                    var level = reader.ReadByte();

                    point.Coordinates.Add(new TelrevanNode(type, level));
                }

                Points.Add(point);
            }

            // The address is read last, after all animator data, and the version is passed on with
            // it.
            ReadAddress(reader, version);
        }

        /// <summary>
        /// The Serialize.
        /// </summary>
        /// <param name="writer">The writer<see cref="RiffFileWriter"/>.</param>
        /// <returns>The <see cref="long"/>.</returns>
        public override long Serialize(RiffFileWriter writer)
        {
            // Every write returns its byte count, and the counts are summed so the caller gets the
            // size of the whole block.
            var fileSize = WriteType(writer);
            fileSize += writer.WriteValue32(Length);
            // Each InitialType value is written as a single byte taken from its comparison with
            // zero.
            fileSize += writer.WriteValue8(Common != 0);
            fileSize += writer.WriteValue8(Segment != 0);
            // The casts keep only the low eight bits, so a count or pin above 255 does not survive
            // a round trip.
            fileSize += writer.WriteValue8((byte)CommonCount);
            fileSize += writer.WriteValue8((byte)SegmentCount);
            fileSize += writer.WriteValue8((byte)StartPin);
            fileSize += writer.WriteValue32(FrameFreq);
            fileSize += writer.WriteValue32(Points.Count);

            // The lambda adds to the captured fileSize, so the nested ForEach calls still feed the
            // returned total.
            Points.ForEach(point =>
            {
                fileSize += writer.WriteValue32(point.Sample);
                fileSize += writer.WriteValue32(point.Coordinates.Count);

                point.Coordinates.ForEach(coordinate =>
                {
                    // Coordinate Sample and Level are also narrowed to one byte each.
                    fileSize += writer.WriteValue8((byte)coordinate.Sample);
                    fileSize += writer.WriteValue8((byte)coordinate.Level);
                });
            });

            fileSize += WriteAddress(writer);

            return fileSize;
        }

        /// <summary>
        /// The ChangeLength.
        /// </summary>
        /// <param name="originalLength">The originalLength<see cref="long"/>.</param>
        /// <param name="targetLength">The targetLength<see cref="long"/>.</param>
        public override void ChangeLength(long originalLength, long targetLength)
        {
            // The start address is saved before the base rescales the block, because point
            // positions are rebuilt from the old start.
            var temp = StartAddress;
            base.ChangeLength(originalLength, targetLength);
            // Length is refreshed from the addresses the base has just set.
            Length = (int)(EndAddress - StartAddress);

            // The scale factor is target over original, using floating-point division so the
            // fraction is kept; going from 100 to 200 gives 2.0.
            var timeMultiple = targetLength / ((double)originalLength);
            var dummyData = new List<TelrevanAnimatorPoint>();

            foreach (var point in Points)
            {
                // Each point is turned back into an absolute position from the old start, scaled,
                // rounded half away from zero, and rebased on the new start. With an old start of
                // 1000, a factor of 2.0 and a new start of 1000, a point at 30 moves to 60.
                var sample = Convert.ToInt64(Math.Round(temp + (point.Sample * timeMultiple), MidpointRounding.AwayFromZero)) - StartAddress;
                // Results are clamped to the block: anything below zero becomes 0, and anything
                // past the end becomes EndAddress minus StartAddress.
                sample = sample < 0 ? 0 : sample;
                sample = (sample + StartAddress) > EndAddress ? EndAddress - StartAddress : sample;

                // After rounding, two points can land on the same sample; only the first one in
                // list order is kept.
                if (dummyData.All(item => item.Sample != sample))
                {
                    var data = point.Clone();
                    data.Sample = (int)sample;
                    dummyData.Add(data);
                }
            }

            // The list is cleared and refilled rather than replaced, because Points has no setter.
            Points.Clear();
            Points.AddRange(dummyData);
        }
    }
}
