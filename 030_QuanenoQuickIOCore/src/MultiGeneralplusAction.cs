/*
 * Reads a multi action record, which carries only an Index after the base fields, and prints that
 * Index.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Telrevan;

namespace Quaneno.Quick_IO.Core
{
    internal class MultiGeneralplusAction : AbstractGeneralplusAction
    {
        public override GeneralplusActionType Type => GeneralplusActionType.Multi;

        /// <summary>
        /// Skips 4 bytes after the base fields, then reads Index as a 32-bit signed integer.
        /// </summary>
        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);
            binaryReader.ReadBytes(4);
            Index = binaryReader.ReadInt32();
        }

        public override string ToString()
        {
            List<string> strings = new List<string>
            {
                $"    Index : {Index}"
            };
            return $"{base.ToString()}\n{string.Join("\n", strings)}";
        }
        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {

        }
    }
}
