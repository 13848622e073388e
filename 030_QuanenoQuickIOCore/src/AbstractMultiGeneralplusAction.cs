/*
 * Base for actions that merge several signals. It reads a shared header from a BinaryReader,
 * formats it as text and provides a clone that subclasses extend. The header matches the
 * single-signal one except for an extra signed level offset between the flag word and the levels.
 * Subclasses call this Serialize first and then read their own fields. Clone copies every field as
 * is, so a subclass holding a list must replace it with its own copy.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 抽象的多個訊號合併的樂符調整編碼
    /// </summary>
    abstract class AbstractMultiGeneralplusAction : IMultiGeneralplusAction
    {
        /// <inheritdoc />
        public abstract MultiGeneralplusActionType Type { get; }
        /// <inheritdoc />
        public int StartAddress { get; private set; }

        /// <inheritdoc />
        public int EndAddress { get; private set; }
        /// <inheritdoc />
        public int StartAddress2 { get; private set; }
        /// <inheritdoc />
        public int EndAddress2 { get; private set; }
        /// <inheritdoc />
        public ushort HighLevel { get; private set; }
        /// <inheritdoc />
        public ushort LowLevel { get; private set; }
        /// <inheritdoc />
        public bool Invert { get; private set; }
        /// <inheritdoc />
        public bool Reverse { get; private set; }
        /// <inheritdoc />
        public short LevelOffset { get; private set; }
        /// <inheritdoc />
        public virtual void Serialize(BinaryReader binaryReader)
        {
            StartAddress = binaryReader.ReadInt32();
            EndAddress = binaryReader.ReadInt32();
            StartAddress2 = binaryReader.ReadInt32();
            EndAddress2 = binaryReader.ReadInt32();
            var property = binaryReader.ReadUInt16();
            Invert = (property & 0x0001) != 0;
            Reverse = (property & 0x0002) != 0;
            // The offset is stored as an unsigned magnitude with its sign in bit 2 of the flag
            // word: magnitude 10 with bit 2 set gives -10, and without it gives +10.
            LevelOffset = (short)(binaryReader.ReadUInt16() * ((property & 0x0004) != 0 ? -1 : 1));
            // High and low levels come after the offset, so this header is 24 bytes, two more than
            // the single-signal one.
            HighLevel = binaryReader.ReadUInt16();
            LowLevel = binaryReader.ReadUInt16();
        }
        /// <inheritdoc />
        public override string ToString()
        {
            var info = new List<string>
            {
                $"    Type : {EnumEx.GetDescription(Type)},0x{(UInt16)Type:X4}",
                $"    Start Address : {StartAddress},0x{StartAddress:X8}",
                $"    End Address : {EndAddress},0x{EndAddress:X8}",
                $"    Start Address 2 : {StartAddress2},0x{StartAddress2:X8}",
                $"    End Address 2 : {EndAddress2},0x{EndAddress2:X8}",
                $"    Invert : {Invert}",
                $"    Reverse : {Reverse}",
                $"    High Level : {HighLevel}",
                $"    Low Level : {LowLevel}",
                $"    Level Offset : {LevelOffset}",
            };
            return string.Join("\n", info);
        }
        /// <summary>
        /// 取得有效的對應結果通道資料集合
        /// </summary>
        /// <param name="sampleDatas">每個Sample的原始資料陣列</param>
        /// <param name="sampleRate">抽樣率</param>
        /// <param name="sync">Sync資訊</param>
        /// <param name="key">所指稱的Key</param>
        public abstract void CalculateSignal(short[] sampleDatas, int sampleRate, Audio.Telrevan.TelrevanSync sync, short key);
        /// <inheritdoc />
        public virtual object Clone()
        {
            // MemberwiseClone copies fields one by one, so reference-typed members stay shared
            // with the original until a subclass override replaces them.
            return (IMultiGeneralplusAction)this.MemberwiseClone();
        }
        /// <inheritdoc />
        IMultiGeneralplusAction ICloneable<IMultiGeneralplusAction>.Clone()
        {
            // The typed interface method goes through the virtual Clone, so a subclass override
            // with its own list copies is what runs.
            return (IMultiGeneralplusAction)this.Clone();
        }
    }
}
