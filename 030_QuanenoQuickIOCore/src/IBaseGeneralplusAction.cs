/*
 * Members shared by single and multi Generalplus actions: an address range, level bounds, offset
 * and flags, a binary read step, and a signal calculation over wave samples.
 */
using Quaneno.Audio.Telrevan;
using System.IO;

namespace Quaneno.Quick_IO.Core
{
    interface IBaseGeneralplusAction
    {
        /// <summary>
        /// 動作的開始位址
        /// </summary>
        int StartAddress { get; }

        /// <summary>
        /// 動作的結束位址
        /// </summary>
        int EndAddress { get; }

        ushort HighLevel { get; }
        ushort LowLevel { get; }
        bool Invert { get; }
        bool Reverse { get; }
        short LevelOffset { get; }

        /// <summary>
        /// Takes a BinaryReader, so implementations load their fields from the stream here.
        /// </summary>
        void Serialize(BinaryReader binaryReader);

        void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key);
    }
}
