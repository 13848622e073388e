/*
 * A signal action block that adds two level bytes to the type and address range kept by its base
 * class. Reading and writing must keep the same field order. Compare and the property list extend
 * the base versions with the two levels.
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
    /// An output level that rises in a straight line from the initial to the final level (percent)
    /// across the block's address range. Stored as the type byte, the initial and final level
    /// bytes, then the start and end addresses.
    /// </summary>
    [Serializable()]
    class AscendSignalActionBlock : NormalSignalActionBlock
    {
        /// <summary>
        /// Builds a block with both levels set, while the chained constructors fix the level type
        /// to ASCEND.
        /// </summary>
        internal AscendSignalActionBlock(Byte initialLevel, Byte finalLevel, Int64 startAddress, Int64 endAddress)
            : this(startAddress, endAddress)
        {
            this.InitialLevel = initialLevel;
            this.FinalLevel = finalLevel;
        }

        internal AscendSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : this(LevelType.ASCEND, startAddress, endAddress)
        {
        }

        /// <summary>
        /// Protected so that a derived block can reuse this layout under a different level type.
        /// </summary>
        protected AscendSignalActionBlock(LevelType type, Int64 startAddress, Int64 endAddress)
            : base(type, startAddress, endAddress)
        {
        }

        internal Byte InitialLevel { get; private protected set; }

        internal Byte FinalLevel { get; private protected set; }

        public override Boolean Compare(ISignalActionBlock other)
        {
            // Equal only when the base fields match, the other block is an ascend block or derives
            // from one, and both levels agree.
            return base.Compare(other) &&
                other is AscendSignalActionBlock block &&
                block.InitialLevel == this.InitialLevel &&
                block.FinalLevel == this.FinalLevel;
        }

        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            this.ReadType(reader);
            this.InitialLevel = reader.ReadByte();
            this.FinalLevel = reader.ReadByte();
            // The address encoding depends on the file version, which is why the version is passed
            // through.
            this.ReadAddress(reader, version);
        }

        /// <summary>
        /// Returns the number of bytes written, in the order Unserialize reads them: type, initial
        /// level, final level, then addresses.
        /// </summary>
        public override Int64 Serialize(RiffFileWriter writer)
        {
            Int64 size = 0;
            size += base.WriteType(writer);
            size += writer.WriteValue8(this.InitialLevel);
            size += writer.WriteValue8(this.FinalLevel);
            size += base.WriteAddress(writer);
            return size;
        }

        public override List<KeyValuePair<String, String>> PropertyTexts
        {
            get
            {
                // The base block's properties come first, followed by the two levels shown as
                // percentages, so a level of 80 reads "80%".
                List<KeyValuePair<String, String>> result = base.PropertyTexts.ToList();
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("INITIAL_LEVEL"), String.Format("{0}%", this.InitialLevel)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("FINAL_LEVEL"), String.Format("{0}%", this.FinalLevel)));
                return result;
            }
        }
    }
}
