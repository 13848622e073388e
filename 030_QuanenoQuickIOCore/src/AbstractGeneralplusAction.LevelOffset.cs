/*
 * Reads one action record's shared fields from a binary stream and gives the concrete action types
 * a common base. Subclasses supply Type and CalculateSignal and usually extend Serialize to read
 * their own trailing fields after calling the base. The file reader keeps one instance per action
 * type, reads each record into it, and then copies it with Clone. The copy matters because the
 * next record of the same type overwrites the same instance's properties.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core {
    internal abstract class AbstractGeneralplusAction : IGeneralplusAction, ICloneable<IGeneralplusAction>, ICloneable, IBaseGeneralplusAction {
        public abstract GeneralplusActionType Type { get; }
        public int StartAddress { get; private set; }
        public int EndAddress { get; private set; }
        public int StartAddress2 { get; private set; }
        public int EndAddress2 { get; private set; }
        public ushort HighLevel { get; private set; }
        public ushort LowLevel { get; private set; }
        public bool Invert { get; private set; }
        public bool Reverse { get; private set; }
        public short LevelOffset { get; private set; }
        /// <summary>
        /// Serialize never reads this; only subclasses can set it. The file reader uses it on Multi
        /// actions to pick an entry from the multi-action list.
        /// </summary>
        public int Index { get; protected set; }

        /// <summary>
        /// The layout is fixed at 24 bytes: four Int32 addresses, a flag word, an offset magnitude,
        /// then the high and low levels. Subclasses rely on the stream sitting just past LowLevel
        /// when this returns.
        /// </summary>
        public virtual void Serialize(BinaryReader binaryReader) {
            StartAddress = binaryReader.ReadInt32();
            EndAddress = binaryReader.ReadInt32();
            StartAddress2 = binaryReader.ReadInt32();
            EndAddress2 = binaryReader.ReadInt32();
            // Flag bit 0 sets Invert, bit 1 sets Reverse, and bit 2 gives the sign of the offset
            // that follows.
            var flag = binaryReader.ReadUInt16();
            Invert = (flag & (1 << 0)) != 0;
            Reverse = (flag & (1 << 1)) != 0;
            // The offset is stored as a magnitude with a separate sign bit. For example, flag
            // 0x0004 with magnitude 20 gives -20, and flag 0 with magnitude 20 gives +20.
            LevelOffset = (short)(binaryReader.ReadUInt16() * ((flag & (1 << 2)) != 0 ? -1 : 1));
            HighLevel = binaryReader.ReadUInt16();
            LowLevel = binaryReader.ReadUInt16();
        }

        public override string ToString() {
            var description = new List<string>() {
                string.Format("    Type : {0},0x{1:X4}",Type.GetDescription(),(ushort)Type),
                string.Format("    Start Address : {0},0x{1:X8}",StartAddress,StartAddress),
                string.Format("    End Address : {0},0x{1:X8}",EndAddress,EndAddress),
                string.Format("    Start Address 2 : {0},0x{1:X8}",StartAddress2,StartAddress2),
                string.Format("    End Address 2 : {0},0x{1:X8}",EndAddress2,EndAddress2),
                string.Format("    Invert : {0}",Invert),
                string.Format("    Reverse : {0}",Reverse),
                string.Format("    High Level : {0}",HighLevel),
                string.Format("    Low Level : {0}",LowLevel),
                string.Format("    Level Offset : {0}",LevelOffset)
            };
            return string.Join("\n", description);
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy of all properties, which detaches the result from
        /// the reused instance that the reader fills again.
        /// </summary>
        public virtual object Clone() {
            return (IGeneralplusAction)MemberwiseClone();
        }

        IGeneralplusAction ICloneable<IGeneralplusAction>.Clone() {
            return (IGeneralplusAction)Clone();
        }

        public abstract void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key);
    }
}
