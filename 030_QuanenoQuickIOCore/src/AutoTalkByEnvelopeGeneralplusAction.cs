/*
 * Reads the envelope variant of the single-signal record, which is a shared header, six skipped
 * bytes and an Envelope value, and appends that value to the base text.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// 聲控類型中的Envelope
    /// </summary>
    class AutoTalkByEnvelopeGeneralplusAction : AbstractGeneralplusAction
    {
        /// <inheritdoc />
        public override GeneralplusActionType Type => GeneralplusActionType.AutoTalkByEnvelope;

        internal ushort Envelope { get; private set; }
        /// <inheritdoc />
        public override void Serialize(System.IO.BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            // Six bytes between the header and the Envelope value are skipped unread, so the
            // UInt16 after them is taken as Envelope.
            binaryReader.ReadBytes(6);
            Envelope = binaryReader.ReadUInt16();
        }
        /// <inheritdoc />
        public override string ToString()
        {
            var info = new List<string>
            {
                $"    Envelope : {Envelope}",
            };

            // Base lines come first, and this one is joined after a newline.
            return base.ToString() + "\n" + string.Join("\n", info);
        }
        /// <inheritdoc />
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
        }
    }
}
