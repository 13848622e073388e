/*
 * Represents a record whose type is reported as Unknown and keeps that record's raw type code for
 * display. CalculateSignal leaves the sync unchanged, and Serialize reads only the two base
 * addresses.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Quick_IO.Core
{
    class UnknownDaltazaAction : AbstractDaltazaAction
    {
        internal byte TypeValue { get; private set; }
        public override DaltazaActionType Type { get { return DaltazaActionType.Unknown; } }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups)
        {

        }
        public override void Serialize(BinaryReader binaryReader)
        {
            // The type code is expected three bytes before the current position, so the stream
            // must be seekable; the position is restored so that the base read starts where the
            // caller left it.
            long position = binaryReader.BaseStream.Position;
            binaryReader.BaseStream.Position -= 3;
            this.TypeValue = binaryReader.ReadByte();
            binaryReader.BaseStream.Position = position;
            base.Serialize(binaryReader);
        }
        public override string ToString()
        {
            List<string> lines = new List<string>
            {
                string.Format("    Type : {0},0x{1:X2}", this.Type.GetDescription(), TypeValue),
                string.Format("    StartAddress : {0},0x{1:X8}", this.StartAddress, this.StartAddress),
                string.Format("    End Address : {0},0x{1:X8}", this.EndAddress,this.EndAddress)
            };
            return string.Join("\n", lines);
        }
    }
}
