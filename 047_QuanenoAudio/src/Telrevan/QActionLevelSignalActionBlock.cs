/*
 * Describes a block with a level byte, a delay and a duration. It is created from explicit values,
 * or from addresses followed by Unserialize. The stored layout is the type, the level byte, a
 * 32-bit delay, a 32-bit duration and then the address, written and read in that order. Compare
 * requires all three values to match on top of the base comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Audio.Factory;
using Quaneno.Core;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    [Serializable()]
    class QActionLevelSignalActionBlock : NormalSignalActionBlock
    {
        internal Int32 Delay { get; private set; }

        internal Int32 Duration { get; private set; }

        internal QActionLevelSignalActionBlock(Byte level, Int32 delay, Int32 duration, Int64 startAddress, Int64 endAddress)
            : this(startAddress, endAddress)
        {
            this.Level = level;
            this.Delay = delay;
            this.Duration = duration;
        }

        /// <summary>
        /// Level defaults to 60 for a block built from addresses alone, while Delay and Duration
        /// start at 0.
        /// </summary>
        internal Byte Level { get; private set; } = 60;

        internal QActionLevelSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : base(LevelType.QACTION_LEVEL, startAddress, endAddress)
        {

        }

        public override Boolean Compare(ISignalActionBlock other)
        {
            QActionLevelSignalActionBlock block = other as QActionLevelSignalActionBlock;

            return base.Compare(other) &&
                block != null &&
                block.Level == this.Level &&
                block.Delay == this.Delay &&
                block.Duration == this.Duration;
        }

        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            // Each value is read purely by position, so this order must stay identical to the one
            // in Serialize.
            this.ReadType(reader);
            this.Level = reader.ReadByte();
            this.Delay = reader.ReadInt32();
            this.Duration = reader.ReadInt32();
            this.ReadAddress(reader, version);
        }

        public override Int64 Serialize(RiffFileWriter writer)
        {
            Int64 size = 0;

            size += base.WriteType(writer);
            size += writer.WriteValue8(this.Level);
            size += writer.WriteValue32(this.Delay);
            size += writer.WriteValue32(this.Duration);
            size += base.WriteAddress(writer);

            return size;
        }

        public override List<KeyValuePair<String, String>> PropertyTexts
        {
            get
            {
                List<KeyValuePair<String, String>> result = base.PropertyTexts.ToList();

                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("LEVEL"), String.Format("{0}%", this.Level)));
                // Duration is labelled with the RELEASE_TIME text and Delay with the
                // MECHANICAL_DELA text. Both are followed by the MILLI_SECOND unit text rather
                // than a fixed suffix.
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("RELEASE_TIME"), String.Format("{0}{1}", this.Duration, TelrevanPropertyFactory.GetText("MILLI_SECOND"))));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("MECHANICAL_DELA"), String.Format("{0}{1}", this.Delay, TelrevanPropertyFactory.GetText("MILLI_SECOND"))));

                return result;
            }
        }
    }
}
