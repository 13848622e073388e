/*
 * Describes a color block made of three offset bytes, a color type, three channel bytes and a list
 * of color points. Each point holds a relative sample, an RGB color, an HSL color and a
 * gradual-change flag. On construction, points are cloned and shifted to the block start. They are
 * read from and written to the stream in matching order, and ChangeLength rescales them when the
 * block is resized. Compare checks the offsets and points element by element after the base
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using Quaneno.Audio.Factory;
using Quaneno.Core;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    [Serializable()]
    class QColorTakeTurnSignalActionBlock : NormalSignalActionBlock
    {
        internal Int32 Length { get; set; }

        /// <summary>
        /// Serialize writes exactly three bytes from Offset and from Channel, so each array needs
        /// at least three entries.
        /// </summary>
        internal Byte[] Offset { get; private set; } = new Byte[3];

        internal ColorType ColorType { get; private set; } = ColorType.RBG;

        internal List<TelrevanColorPoint> ColorPoints { get; } = new List<TelrevanColorPoint>();

        internal Byte[] Channel { get; private set; } = new Byte[3];

        /// <summary>
        /// The offset and channel arrays are kept by reference, while color points are cloned and
        /// made relative to startSample.
        /// </summary>
        internal QColorTakeTurnSignalActionBlock(Int32 startSample, Int32 endSample, Byte[] offsets, ColorType colorType, IEnumerable<TelrevanColorPoint> colorPoints, Byte[] colors)
            : this(startSample, endSample)
        {
            // Length is the block's span in samples; for example, a block from 1000 to 1400 gives
            // 400.
            this.Length = endSample - startSample;
            this.Offset = offsets;
            this.ColorType = colorType;
            this.ColorPoints = new List<TelrevanColorPoint>();
            foreach (TelrevanColorPoint point in colorPoints)
            {
                this.ColorPoints.Add(point.Clone());
            }
            foreach (TelrevanColorPoint point in this.ColorPoints)
            {
                point.Sample -= startSample;
            }
            this.Channel = colors;
        }

        internal QColorTakeTurnSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : base(LevelType.QCOLOR_TAKETURN, startAddress, endAddress)
        {

        }

        public override Boolean Compare(ISignalActionBlock other)
        {
            QColorTakeTurnSignalActionBlock block = other as QColorTakeTurnSignalActionBlock;

            // Counts and array lengths are checked before the indexed comparisons, so the lookups
            // into the other block stay in range. Points must match in order, not merely as sets.
            return base.Compare(other) &&
                block != null &&
                block.Length == this.Length &&
                block.ColorType == this.ColorType &&
                block.ColorPoints.Count == this.ColorPoints.Count &&
                block.Offset.Length == this.Offset.Length &&
                !this.Offset.Where((t, index) => t != block.Offset[index]).Any() &&
                !this.ColorPoints.Where((t, index) =>
                    t.Sample != block.ColorPoints[index].Sample ||
                    t.GradualChange != block.ColorPoints[index].GradualChange ||
                    t.HSLColor != block.ColorPoints[index].HSLColor ||
                    t.RGBColor != block.ColorPoints[index].RGBColor).Any();
        }

        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            this.ReadType(reader);
            this.Length = reader.ReadInt32();
            this.Offset = reader.ReadBytes(3);
            this.ColorType = ColorTypeConverter.Convert(reader.ReadByte());
            Int32 pointCount = reader.ReadInt32();
            for (Int32 i = 0; i < pointCount; i++)
            {
                // Each point is a 32-bit sample, three RGB bytes, three HSL bytes held as the R, G
                // and B of a Color, and a flag byte where nonzero means gradual change. C#
                // evaluates arguments left to right, which fixes this read order.
                this.ColorPoints.Add(new TelrevanColorPoint(reader.ReadInt32(), Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte()), Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte()), reader.ReadByte() != 0));
            }
            this.ReadAddress(reader, version);
            // The channel bytes follow the address and exist only when the minor version is above
            // 0. Otherwise Channel keeps its initial three zero bytes.
            if (version.Minor > 0)
            {
                this.Channel = reader.ReadBytes(3);
            }
        }

        public override Int64 Serialize(RiffFileWriter writer)
        {
            Int64 result = base.WriteType(writer);

            result += writer.WriteValue32(this.Length);
            result += writer.Write(this.Offset, 0, 3);
            result += writer.WriteValue8(ColorTypeConverter.Convert(this.ColorType));
            result += writer.WriteValue32(this.ColorPoints.Count);
            foreach (TelrevanColorPoint colorPoint in this.ColorPoints)
            {
                result += writer.WriteValue32(colorPoint.Sample);
                result += writer.WriteValue8(colorPoint.RGBColor.R);
                result += writer.WriteValue8(colorPoint.RGBColor.G);
                result += writer.WriteValue8(colorPoint.RGBColor.B);
                result += writer.WriteValue8(colorPoint.HSLColor.R);
                result += writer.WriteValue8(colorPoint.HSLColor.G);
                result += writer.WriteValue8(colorPoint.HSLColor.B);
                result += writer.WriteValue8(colorPoint.GradualChange);
            }
            result += base.WriteAddress(writer);
            // Channel is always written after the address, which is where Unserialize reads it for
            // newer versions.
            result += writer.Write(this.Channel, 0, 3);

            return result;
        }

        public override List<KeyValuePair<String, String>> PropertyTexts
        {
            get
            {
                List<KeyValuePair<String, String>> result = base.PropertyTexts.ToList();

                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("TYPE"), TelrevanPropertyFactory.GetText(this.ColorType.ToString())));
                // Offsets are shown as percentages, with one entry per signal.
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("SIGNAL_1_OFFSET"), String.Format("{0}%", this.Offset[0])));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("SIGNAL_2_OFFSET"), String.Format("{0}%", this.Offset[1])));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("SIGNAL_3_OFFSET"), String.Format("{0}%", this.Offset[2])));

                return result;
            }
        }

        public override void ChangeLength(Int64 originalLength, Int64 targetLength)
        {
            // The start from before resizing is saved because StartAddress is read again after the
            // base call. Each point's absolute position is computed from this saved start and then
            // made relative to the current StartAddress.
            Int64 tempStartAddress = this.StartAddress;

            base.ChangeLength(originalLength, targetLength);

            Double rate = targetLength / (Double)originalLength;
            List<TelrevanColorPoint> temp = new List<TelrevanColorPoint>();
            foreach (TelrevanColorPoint point in this.ColorPoints)
            {
                // For example, with the start staying at 1000 and a rate of 1.5, a point at 301
                // gives round(1000 + 451.5) = 1452 (rounding away from zero), and subtracting 1000
                // leaves 452.
                Int64 newAddress = Convert.ToInt64(Math.Round(tempStartAddress + (point.Sample * rate), MidpointRounding.AwayFromZero)) - this.StartAddress;
                newAddress = newAddress < 0 ? 0 : newAddress;
                // Clamping keeps points inside the block. With a new span of 400, the 452 above
                // becomes 400, and any result below 0 becomes 0.
                newAddress = newAddress + this.StartAddress > this.EndAddress ? this.EndAddress - this.StartAddress : newAddress;

                // A point that lands on a position already taken is dropped, keeping the first one
                // and possibly reducing the count.
                if (temp.All(item => item.Sample != newAddress))
                {
                    temp.Add(new TelrevanColorPoint((Int32)newAddress, point.RGBColor, point.HSLColor, point.GradualChange));
                }
            }
            this.ColorPoints.Clear();
            this.ColorPoints.AddRange(temp);
        }
    }
}
