/*
 * Base for single-signal actions. It reads the fields that every such record shares from a
 * BinaryReader and formats them as indented text. Each subclass supplies its Type, reads its own
 * trailing fields after calling this Serialize, and turns the record into signal data in
 * CalculateSignal. Serialize must run before ToString or CalculateSignal, because until it fills
 * them all properties stay zero or false.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 抽象的聲控類型的樂符調整編碼
    /// </summary>
    abstract class AbstractGeneralplusAction : IBaseGeneralplusAction
    {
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
        public abstract GeneralplusActionType Type { get; }
        /// <inheritdoc />
        public virtual void Serialize(BinaryReader binaryReader)
        {
            // The shared header is 22 bytes, read in this order: four Int32 addresses, a UInt16
            // flag word, then the high and low levels. Subclasses rely on the reader being left
            // just after it.
            StartAddress = binaryReader.ReadInt32();
            EndAddress = binaryReader.ReadInt32();
            StartAddress2 = binaryReader.ReadInt32();
            EndAddress2 = binaryReader.ReadInt32();
            var property = binaryReader.ReadUInt16();
            // Bit 0 of the flag word sets Invert and bit 1 sets Reverse, so a word of 0x0003 sets
            // both; other bits are ignored here.
            Invert = (property & 0x0001) != 0;
            Reverse = (property & 0x0002) != 0;
            HighLevel = binaryReader.ReadUInt16();
            LowLevel = binaryReader.ReadUInt16();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            var info = new List<string>
            {
                $"    Type : {EnumEx.GetDescription(Type)},0x{(UInt16)Type:X2}",
                $"    Start Address : {StartAddress},0x{StartAddress:X8}",
                $"    End Address : {EndAddress},0x{EndAddress:X8}",
                $"    Start Address 2 : {StartAddress2},0x{StartAddress2:X8}",
                $"    End Address 2 : {EndAddress2},0x{EndAddress2:X8}",
                $"    Invert : {Invert}",
                $"    Reverse : {Reverse}",
                $"    High Level : {HighLevel}",
                $"    Low Level : {LowLevel}",
            };
            // Lines are joined with a bare newline, so subclasses can append their own lines after
            // one more newline.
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
    }
}
