/*
 * Holds a record whose type the reader does not recognise, so its raw type value can be shown. It
 * reads only the type word and the shared fields; the file reader skips the rest of the record.
 * CalculateSignal does nothing, and the reader rejects any file containing such a record before
 * signals are calculated.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Util;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core {
    internal class UnknownGeneralplusAction() : AbstractGeneralplusAction() {
        public override GeneralplusActionType Type => GeneralplusActionType.Unknown;
        internal ushort TypeValue { get; private set; }

        public override void Serialize(BinaryReader binaryReader) {
            // The reader has already consumed the type word, so this steps back two bytes to keep
            // it, and the base fields then follow from the usual position.
            binaryReader.BaseStream.Position -= 2;
            TypeValue = binaryReader.ReadUInt16();
            base.Serialize(binaryReader);
        }

        /// <summary>
        /// Shows the raw type value instead of the enum, and leaves out the second addresses and
        /// the level offset.
        /// </summary>
        public override string ToString() {
            var description = new List<string>() {
                string.Format("    Type : {0},0x{1:X4}",Type.GetDescription(),(ushort)TypeValue),
                string.Format("    StartAddress : {0},0x{1:X8}",StartAddress,StartAddress),
                string.Format("    End Address : {0},0x{1:X8}",EndAddress,EndAddress),
                string.Format("    Invert : {0}",Invert),
                string.Format("    Reverse : {0}",Reverse),
                string.Format("    High Level : {0}",HighLevel),
                string.Format("    Low Level : {0}",LowLevel)
            };
            return string.Join("\n", description);
        }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key) { }
    }
}
