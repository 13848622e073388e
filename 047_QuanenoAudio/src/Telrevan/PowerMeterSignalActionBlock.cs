/*
 * Describes a power meter signal action block holding signal levels, a release time, a mechanical
 * delay and a channel array. Unserialize and Serialize share one field order. Unserialize reads
 * the channel bytes only for versions whose minor number is above zero, while Serialize always
 * writes them. Compare checks base state and then time, delay and levels, and PropertyTexts turns
 * these values into labelled display strings.
 */
using Quaneno.Audio.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Defines the <see cref="PowerMeterSignalActionBlock" />.
    /// </summary>
    [Serializable]
    internal class PowerMeterSignalActionBlock : NormalSignalActionBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerMeterSignalActionBlock"/> class.
        /// </summary>
        /// <param name="levels">The levels<see cref="byte[]"/>.</param>
        /// <param name="time">The time<see cref="int"/>.</param>
        /// <param name="delay">The delay<see cref="int"/>.</param>
        /// <param name="startAddress">The startAddress<see cref="long"/>.</param>
        /// <param name="endAddress">The endAddress<see cref="long"/>.</param>
        /// <param name="channel">The channel<see cref="byte[]"/>.</param>
        internal PowerMeterSignalActionBlock(byte[] levels, int time, int delay, long startAddress, long endAddress, byte[] channel)
            : this(startAddress, endAddress)
        {
            // The arrays are stored as given, not copied, so the caller still holds the same
            // levels and channel arrays.
            this.Levels = levels;
            this.Time = time;
            this.Delay = delay;
            this.Channel = channel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerMeterSignalActionBlock"/> class.
        /// </summary>
        /// <param name="startAddress">The startAddress<see cref="long"/>.</param>
        /// <param name="endAddress">The endAddress<see cref="long"/>.</param>
        internal PowerMeterSignalActionBlock(long startAddress, long endAddress)
            : base(LevelType.POWER_METER, startAddress, endAddress)
        {
        }

        /// <summary>
        /// Gets the Levels.
        /// </summary>
        internal byte[] Levels { get; private set; } = new byte[] { 33, 66 };

        /// <summary>
        /// Gets the Time.
        /// </summary>
        internal int Time { get; private set; }

        /// <summary>
        /// Gets the Delay.
        /// </summary>
        internal int Delay { get; private set; }

        /// <summary>
        /// Gets or sets the Channel.
        /// </summary>
        internal byte[] Channel { get; set; } = new byte[0];

        /// <summary>
        /// Gets the PropertyTexts.
        /// </summary>
        public override List<KeyValuePair<string, string>> PropertyTexts
        {
            get
            {
                List<KeyValuePair<string, string>> data = base.PropertyTexts.ToList();

                // One entry is added per level, labelled with its one-based position and shown as
                // a percentage; the levels {33, 66} give entries numbered 1 and 2 with the values
                // 33% and 66%.
                data.AddRange(Levels.Select((t, index) => new KeyValuePair<string, string>($"{TelrevanPropertyFactory.GetText("SIGNAL")}{index + 1}{TelrevanPropertyFactory.GetText("SIGNAL_LEVEL")}", $"{t}%")));
                // Time and Delay are both shown with the millisecond suffix.
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("RELEASE_TIME"), $"{Time}{TelrevanPropertyFactory.GetText("MILLI_SECOND")}"));
                data.Add(new KeyValuePair<string, string>(TelrevanPropertyFactory.GetText("MECHANICAL_DELA"), $"{Delay}{TelrevanPropertyFactory.GetText("MILLI_SECOND")}"));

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
            var compareTarget = other as PowerMeterSignalActionBlock;

            // A block of another type, or one that fails base.Compare, is never equal.
            if (!base.Compare(other) || null == compareTarget)
            {
                return false;
            }
            else if (compareTarget.Time != Time)
            {
                return false;
            }
            else if (compareTarget.Delay != Delay)
            {
                return false;
            }
            else if (compareTarget.Levels.Length != Levels.Length)
            {
                return false;
            }
            else if (Levels.Where((t, index) => t != compareTarget.Levels[index]).Any())
            {
                // Levels are compared element by element at matching indexes; the length check
                // above keeps the indexes in range.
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
            base.ReadType(reader);

            // Levels are stored as a one-byte count followed by that many bytes, so at most 255
            // levels fit.
            var count = reader.ReadByte();
            this.Levels = reader.ReadBytes(count);
            this.Time = reader.ReadInt32();
            this.Delay = reader.ReadInt32();

            // Channel data is read only when version.Minor is above zero; for older data Channel
            // keeps its empty default.
            if (version.Minor > 0)
            {
                count = reader.ReadByte();
                Channel = reader.ReadBytes(count);
            }

            ReadAddress(reader, version);
        }

        /// <summary>
        /// The Serialize.
        /// </summary>
        /// <param name="writer">The writer<see cref="RiffFileWriter"/>.</param>
        /// <returns>The <see cref="long"/>.</returns>
        public override long Serialize(RiffFileWriter writer)
        {
            // Fields are written in the order Unserialize reads them, and each array is prefixed
            // by its length as one byte. The channel block is always written, so the output has
            // the layout that is read when version.Minor is above zero. Array lengths above 255
            // are cut to their low byte by the cast.
            return WriteType(writer) + writer.WriteValue8((byte)Levels.Length) +
                   writer.Write(Levels, 0, Levels.Length) +
                   writer.WriteValue32(Time) +
                   writer.WriteValue32(Delay) +
                   writer.WriteValue8((byte)Channel.Length) +
                   writer.Write(Channel, 0, Channel.Length) +
                   WriteAddress(writer);
        }
    }
}
