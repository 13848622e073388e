/*
 * Describes a color power gauge signal action block: three per-signal offsets, a color type, a
 * palette color type, a list of color points and a channel array. BaseUnserialize and
 * BaseSerialize handle the shared color fields in one fixed order. The on-route subclass reuses
 * them and places its own data between these fields and the channel. Compare checks base state,
 * the two types, the offsets exactly and the color points within TOLERANCE. PropertyTexts shows
 * the types through factory text and the offsets as percentages.
 */
using Quaneno.Audio.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="QColorPowerGaugeSignalActionBlock" />.
    /// </summary>
    [Serializable]
    internal class QColorPowerGaugeSignalActionBlock : NormalSignalActionBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QColorPowerGaugeSignalActionBlock"/> class.
        /// </summary>
        /// <param name="offset">The offset<see cref="byte"/>.</param>
        /// <param name="colorType">The colorType<see cref="ColorType"/>.</param>
        /// <param name="circlePaletteColorType">The circlePaletteColorType<see cref="CirclePaletteColorType"/>.</param>
        /// <param name="colorPoints">The colorPoints<see cref="IEnumerable{Point}"/>.</param>
        /// <param name="startAddress">The startAddress<see cref="long"/>.</param>
        /// <param name="endAddress">The endAddress<see cref="long"/>.</param>
        /// <param name="channel">The channel<see cref="byte[]"/>.</param>
        internal QColorPowerGaugeSignalActionBlock(byte[] offset, ColorType colorType, CirclePaletteColorType circlePaletteColorType, IEnumerable<System.Windows.Point> colorPoints, long startAddress, long endAddress, byte[] channel)
            : this(startAddress, endAddress)
        {
            // The offset and channel arrays are kept by reference, while the color points are
            // copied into a new list.
            this.Offset = offset;
            this.ColorType = colorType;
            this.CirclePaletteColorType = circlePaletteColorType;
            this.ColorPoints = new List<System.Windows.Point>();

            foreach (var item in colorPoints)
            {
                // Each point is rebuilt from its coordinates, so the list holds its own entries,
                // independent of the caller's sequence.
                this.ColorPoints.Add(new Point(item.X, item.Y));
            }

            Channel = channel;
        }

        /// <summary>
        /// Gets the Offset.
        /// </summary>
        internal byte[] Offset { get; private set; } = new byte[3];

        /// <summary>
        /// Gets the ColorType.
        /// </summary>
        internal ColorType ColorType { get; private set; }

        /// <summary>
        /// Gets the CirclePaletteColorType.
        /// </summary>
        internal CirclePaletteColorType CirclePaletteColorType { get; private set; }

        /// <summary>
        /// Gets the ColorPoints.
        /// </summary>
        internal List<System.Windows.Point> ColorPoints { get; } = new List<System.Windows.Point>();

        /// <summary>
        /// Gets or sets the Channel.
        /// </summary>
        internal byte[] Channel { get; set; } = new byte[3];

        /// <summary>
        /// Gets the PropertyTexts.
        /// </summary>
        public override List<KeyValuePair<string, string>> PropertyTexts
        {
            get
            {
                List<KeyValuePair<string, string>> data = base.PropertyTexts.ToList();

                // Enum names are used as text keys, so every enum value needs a matching entry in
                // TelrevanPropertyFactory.
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("PALETTE_COLOR_TYPE"), TelrevanPropertyFactory.GetText(CirclePaletteColorType.ToString())));
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("TYPE"), TelrevanPropertyFactory.GetText(ColorType.ToString())));
                // Exactly three offsets are shown, so Offset must hold at least three bytes.
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("SIGNAL_1_OFFSET"), $"{Offset[0]}%"));
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("SIGNAL_2_OFFSET"), $"{Offset[1]}%"));
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("SIGNAL_3_OFFSET"), $"{Offset[2]}%"));

                return data;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QColorPowerGaugeSignalActionBlock"/> class.
        /// </summary>
        /// <param name="startAddress">The startAddress<see cref="long"/>.</param>
        /// <param name="endAddress">The endAddress<see cref="long"/>.</param>
        internal QColorPowerGaugeSignalActionBlock(long startAddress, long endAddress)
            : base(LevelType.QCOLOR_POWERGAUGE, startAddress, endAddress)
        {
        }

        /// <summary>
        /// The Compare.
        /// </summary>
        /// <param name="other">The other<see cref="ISignalActionBlock"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool Compare(ISignalActionBlock other)
        {
            var compareTarget = other as QColorPowerGaugeSignalActionBlock;

            // base.Compare runs before any color field is checked.
            if (!base.Compare(other) || null == compareTarget)
            {
                return false;
            }
            else if (compareTarget.ColorType != ColorType)
            {
                return false;
            }
            else if (compareTarget.CirclePaletteColorType != CirclePaletteColorType)
            {
                return false;
            }
            else if (compareTarget.ColorPoints.Count != ColorPoints.Count)
            {
                return false;
            }
            else if (compareTarget.Offset.Length != Offset.Length)
            {
                return false;
            }
            else if (Offset.Where((t, index) => t != compareTarget.Offset[index]).Any())
            {
                return false;
            }
            else if (ColorPoints.Where((t, index) => Math.Abs(t.X - compareTarget.ColorPoints[index].X) > TOLERANCE || Math.Abs(t.Y - compareTarget.ColorPoints[index].Y) > TOLERANCE).Any())
            {
                // Coordinates are doubles, so they are compared within the TOLERANCE margin
                // instead of for exact equality; the count check above keeps the indexed lookup in
                // range.
                return false;
            }

            // Channel is not part of the comparison.
            return true;
        }

        /// <summary>
        /// The Unserialize.
        /// </summary>
        /// <param name="reader">The reader<see cref="BinaryReader"/>.</param>
        /// <param name="infoChunk">The infoChunk<see cref="RiffChunk"/>.</param>
        /// <param name="version">The version<see cref="Version"/>.</param>
        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            // The read order mirrors Serialize: type, shared color fields, channel, then address.
            base.ReadType(reader);
            this.BaseUnserialize(reader);

            if (version.Minor > 0)
            {
                // Three channel bytes are read only when version.Minor is above zero; otherwise
                // the three-byte default stays.
                Channel = reader.ReadBytes(3);
            }

            ReadAddress(reader, version);
        }

        /// <summary>
        /// The BaseUnserialize.
        /// </summary>
        /// <param name="reader">The reader<see cref="BinaryReader"/>.</param>
        protected void BaseUnserialize(BinaryReader reader)
        {
            // Offset is always three bytes in the data, matching the three bytes BaseSerialize
            // writes.
            this.Offset = reader.ReadBytes(3);
            // The stored bytes pass through the same converters that BaseSerialize uses in the
            // other direction.
            this.ColorType = ColorTypeConverter.Convert(reader.ReadByte());
            this.CirclePaletteColorType = CirclePaletteColorTypeConverter.Convert(reader.ReadByte());

            // Points are appended to ColorPoints without clearing it, so the list must be empty
            // before this call, as it is on a block built by the two-argument constructor.
            var countOfColor = reader.ReadInt32();
            for (int i = 0; i < countOfColor; i++)
            {
                // Each point is two doubles; C# evaluates arguments left to right, so the first
                // double read becomes X.
                ColorPoints.Add(new System.Windows.Point(reader.ReadDouble(), reader.ReadDouble()));
            }
        }

        /// <summary>
        /// The Serialize.
        /// </summary>
        /// <param name="writer">The writer<see cref="RiffFileWriter"/>.</param>
        /// <returns>The <see cref="long"/>.</returns>
        public override long Serialize(RiffFileWriter writer)
        {
            // The channel is written at its full length, which is three bytes with the default
            // array.
            return WriteType(writer)
                + BaseSerialize(writer)
                + writer.Write(Channel, 0, Channel.Length)
                + WriteAddress(writer);
        }

        /// <summary>
        /// The BaseSerialize.
        /// </summary>
        /// <param name="writer">The writer<see cref="RiffFileWriter"/>.</param>
        /// <returns>The <see cref="long"/>.</returns>
        protected long BaseSerialize(RiffFileWriter writer)
        {
            // Only the first three Offset bytes are written; the returned total covers every field
            // written here, and callers add it to their own sizes.
            var fileSize = writer.Write(Offset, 0, 3);
            fileSize += writer.WriteValue8(ColorTypeConverter.Convert(this.ColorType));
            fileSize += writer.WriteValue8(CirclePaletteColorTypeConverter.Convert(this.CirclePaletteColorType));
            fileSize += writer.WriteValue32(ColorPoints.Count);

            // Points are written X then Y, the order in which BaseUnserialize reads them.
            foreach (var item in ColorPoints)
            {
                fileSize += writer.WriteDouble(item.X);
                fileSize += writer.WriteDouble(item.Y);
            }

            return fileSize;
        }
    }
}
