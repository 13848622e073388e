using Quaneno.Audio.Telrevan;
using Quaneno.Util;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Action for Daltaza chips, read from binary data and turned into I/O signal bytes.
    /// </summary>
    interface IDaltazaAction : ICloneable<IDaltazaAction>
    {
        DaltazaActionType Type { get; }

        /// <summary>
        /// Sound demo 的開始位址
        /// </summary>
        int StartAddress { get; }

        /// <summary>
        /// Sound demo 的結束位址
        /// </summary>
        int EndAddress { get; }

        /// <summary>
        /// Despite the name, this reads the action's fields from the reader.
        /// </summary>
        void Serialize(BinaryReader binaryReader);

        /// <summary>
        /// Generate IO signal
        /// </summary>
        /// <param name="sampleDatas">wave 的取樣點</param>
        /// <param name="sampleRate">wave 的取樣頻率</param>
        /// <param name="sync">同步字</param>
        /// <param name="key">1 ~ 8</param>
        /// <param name="groupInformation">最多10個Group</param>
        void CalculateSignal(short[] sampleDatas, int sampleRate, TelrevanSync sync, short key, List<IDaltazaAction> groupInformation, List<byte[]> groups);
    }
}
