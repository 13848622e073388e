using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Factory;
using Quaneno.Core;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// Block of one level type over an address range, with no settings of its own; the other
    /// blocks add their settings to it. Stored as the type byte, the block's own fields, then the
    /// start and end addresses.
    /// </summary>
    [Serializable()]
    class NormalSignalActionBlock : ISignalActionBlock
    {
        /// <summary>
        /// Doubles such as frequencies are equal when they differ by less than this.
        /// </summary>
        protected const Double TOLERANCE = 0.000001;

        private readonly LevelType type;

        internal NormalSignalActionBlock(LevelType type, Int64 startAddress, Int64 endAddress)
        {
            this.type = type;
            this.StartAddress = startAddress;
            this.EndAddress = endAddress;
        }

        public virtual LevelType Type => this.type;

        public Int64 StartAddress { get; private set; }

        public Int64 EndAddress { get; private set; }

        /// <summary>
        /// Same type and same address range.
        /// </summary>
        public virtual Boolean Compare(ISignalActionBlock other)
        {
            return other != null &&
                other.Type == this.Type &&
                other.StartAddress == this.StartAddress &&
                other.EndAddress == this.EndAddress;
        }

        public virtual void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            this.ReadType(reader);
            this.ReadAddress(reader, version);
        }

        public virtual Int64 Serialize(RiffFileWriter writer)
        {
            Int64 size = 0;

            size += this.WriteType(writer);
            size += this.WriteAddress(writer);

            return size;
        }

        /// <summary>
        /// The type byte is read past; the block class already fixes the type.
        /// </summary>
        protected void ReadType(BinaryReader reader)
        {
            reader.ReadByte();
        }

        protected void ReadAddress(BinaryReader reader, Version version)
        {
            this.StartAddress = reader.ReadInt64();
            this.EndAddress = reader.ReadInt64();
        }

        protected Int64 WriteType(RiffFileWriter writer)
        {
            return writer.WriteValue8(LevelTypeConverter.Convert(this.Type));
        }

        protected Int64 WriteAddress(RiffFileWriter writer)
        {
            Int64 size = 0;

            size += writer.WriteValue64(this.StartAddress);
            size += writer.WriteValue64(this.EndAddress);

            return size;
        }

        public virtual List<KeyValuePair<String, String>> PropertyTexts
        {
            get
            {
                return new List<KeyValuePair<String, String>>
                {
                    new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("TYPE"), TelrevanPropertyFactory.GetText(this.Type.ToString())),
                };
            }
        }

        /// <summary>
        /// Scales the addresses by targetLength / originalLength; for example a block from 1000 to
        /// 1500 becomes 2000 to 3000 when the length doubles.
        /// </summary>
        public virtual void ChangeLength(Int64 originalLength, Int64 targetLength)
        {
            Double rate = targetLength / (Double)originalLength;

            this.StartAddress = Convert.ToInt64(Math.Round(this.StartAddress * rate, MidpointRounding.AwayFromZero));
            this.EndAddress = Convert.ToInt64(Math.Round(this.EndAddress * rate, MidpointRounding.AwayFromZero));
        }
    }
}
