/*
 * Handles a multi-signal record whose type code is not recognised. It keeps the raw code for
 * display and reads only the shared header.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 未知的多個訊號合併的樂符調整編碼
    /// </summary>
    class UnknownMultiGeneralplusAction : AbstractMultiGeneralplusAction
    {
        internal ushort TypeValue { get; private set; }
        /// <inheritdoc />
        public override MultiGeneralplusActionType Type => MultiGeneralplusActionType.Unknown;
        /// <inheritdoc />
        public override void Serialize(BinaryReader binaryReader)
        {
            // The two bytes just before the reader's position, already consumed as the type code,
            // are read again, so the stream must be seekable.
            binaryReader.BaseStream.Position -= 2;
            TypeValue = binaryReader.ReadUInt16();
            // Only the shared header is read, so any bytes specific to the unrecognised type stay
            // unread.
            base.Serialize(binaryReader);
        }
        /// <inheritdoc />
        public override string ToString()
        {
            // The raw code is printed because Type itself always reports Unknown; the second
            // address pair and the level offset are left out.
            var info = new List<string>
            {
                $"    Type : {EnumEx.GetDescription(Type)},0x{TypeValue:X4}",
                $"    StartAddress : {StartAddress},0x{StartAddress:X8}",
                $"    End Address : {EndAddress},0x{EndAddress:X8}",
                $"    Invert : {Invert}",
                $"    Reverse : {Reverse}",
                $"    High Level : {HighLevel}",
                $"    Low Level : {LowLevel}",
            };
            return string.Join("\n", info);
        }
        /// <inheritdoc />
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
        }
    }
}
