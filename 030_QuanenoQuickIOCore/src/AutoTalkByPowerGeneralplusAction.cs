/*
 * Reads the power variant of the single-signal record, which is a shared header, six skipped
 * bytes, Sensitivity and Duration, and appends both to the base text.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 聲控類型中的Power
    /// </summary>
    class AutoTalkByPowerGeneralplusAction : AbstractGeneralplusAction
    {
        /// <inheritdoc />
        public override GeneralplusActionType Type => GeneralplusActionType.AutoTalkByPower;
        internal ushort Sensitivity { get; private set; }
        internal ushort Duration { get; private set; }
        /// <inheritdoc />
        public override void Serialize(System.IO.BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            // The gap is skipped unread, so Sensitivity is the first UInt16 after it and Duration
            // is the next.
            binaryReader.ReadBytes(6);
            Sensitivity = binaryReader.ReadUInt16();
            Duration = binaryReader.ReadUInt16();
        }
        /// <inheritdoc />
        public override string ToString()
        {
            var info = new List<string>
            {
                $"    Sensitivity : {Sensitivity}",
                $"    Duration : {Duration}",
            };

            // Subclass lines follow the base lines, separated by one newline.
            return base.ToString() + "\n" + string.Join("\n", info);
        }
        /// <inheritdoc />
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
        }
    }
}
