/*
 * Describes an offset block that carries one signed level. It is built either with the level or
 * from addresses alone, with Unserialize filling it in later. Serialize and Unserialize share the
 * order of type, level byte and address. Compare adds the level to the base comparison, and
 * PropertyTexts shows the level as a percentage.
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
    class OffsetSignalActionBlock : NormalSignalActionBlock
    {
        internal OffsetSignalActionBlock(sbyte level, Int64 startAddress, Int64 endAddress)
            : this(startAddress, endAddress)
        {
            this.Level = level;
        }

        internal SByte Level { get; private set; }

        internal OffsetSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : base(LevelType.OFFSET, startAddress, endAddress)
        {

        }

        public override Boolean Compare(ISignalActionBlock other)
        {
            OffsetSignalActionBlock block = other as OffsetSignalActionBlock;

            // A block of another type fails the null check, so only offset blocks with equal
            // levels and equal base fields compare true.
            return base.Compare(other) &&
                block != null &&
                block.Level == this.Level;
        }

        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            this.ReadType(reader);

            // The level is a signed byte, so stored values range from -128 to 127.
            this.Level = reader.ReadSByte();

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
                List<KeyValuePair<String, String>> result = base.PropertyTexts.ToList();

                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("OFFSET"), String.Format("{0}%", this.Level)));

                return result;
            }
        }
    }
}
