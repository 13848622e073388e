/*
 * Holds one level-control action: a level byte shown as a percent, plus the type and address range
 * the base class keeps. Unserialize and Serialize use the same field order. Compare and
 * PropertyTexts each add the level to the base class's checks and texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Audio.Factory;
using Quaneno.Core;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// A constant output level in percent over the block's address range. Stored as the type byte,
    /// the level byte, then the start and end addresses.
    /// </summary>
    [Serializable()]
    class LevelControlSignalActionBlock : NormalSignalActionBlock
    {
        internal LevelControlSignalActionBlock(Byte level, Int64 startAddress, Int64 endAddress)
            : this(startAddress, endAddress)
        {
            this.Level = level;
        }

        /// <summary>
        /// Leaves Level at 0; Unserialize fills it from the stream.
        /// </summary>
        internal LevelControlSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : base(LevelType.LEVEL_CONTROL, startAddress, endAddress)
        {
        }

        internal Byte Level { get; private set; }

        public override Boolean Compare(ISignalActionBlock other)
        {
            // && stops early, so the pattern and level tests run only when the base fields already
            // match; a block of another class is never equal.
            return base.Compare(other) &&
                other is LevelControlSignalActionBlock block &&
                block.Level == this.Level;
        }

        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            this.ReadType(reader);
            // The level sits between the type and the address, so these three reads keep the order
            // that Serialize writes.
            this.Level = reader.ReadByte();
            this.ReadAddress(reader, version);
        }

        public override Int64 Serialize(RiffFileWriter writer)
        {
            Int64 size = 0;
            size += base.WriteType(writer);
            size += writer.WriteValue8(this.Level);
            size += base.WriteAddress(writer);
            return size;
        }

        public override List<KeyValuePair<String, String>> PropertyTexts
        {
            get
            {
                // ToList makes a new list, so adding the level never changes the base class's
                // list; a level of 75 reads "75%".
                List<KeyValuePair<String, String>> result = base.PropertyTexts.ToList();
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("LEVEL"), String.Format("{0}%", this.Level)));
                return result;
            }
        }
    }
}
