/*
 * Reads a random action record, whose only field past the base is ItemTimes, and prints it in
 * milliseconds.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Telrevan;
namespace Quaneno.Quick_IO.Core
{
    internal class RandomGeneralplusAction : AbstractGeneralplusAction
    {
        public override GeneralplusActionType Type => GeneralplusActionType.Random;

        internal ushort ItemTimes { get; private set; }

        public override void Serialize(BinaryReader binaryReader)
        {
            base.Serialize(binaryReader);

            // Skips 4 bytes after the base fields, then reads ItemTimes as an unsigned 16-bit
            // value.
            binaryReader.ReadBytes(4);
            ItemTimes = binaryReader.ReadUInt16();
        }

        public override string ToString()
        {
            List<string> strings = new List<string>
            {
                $"    Item Times : {ItemTimes} ms"
            };
            return $"{base.ToString()}\n{string.Join("\n", strings)}";
        }

        public override void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key)
        {
            
        }
    }
}
