#region using
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Md2;
#endregion

namespace Quaneno.Audio.Midi
{
    /// <summary>
    /// MIDIファイルの情報検出結果
    /// </summary>
    public interface IMidiInfoResult
    {
        /// <summary>
        /// ファイルパス
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// チャンネルあたり最大値パート数
        /// </summary>
        int UsedChannelCount { get; }

        /// <summary>
        /// 最大パート数となるデータの位置
        /// </summary>
        MidiLocation MaxChannelCountLocation { get; }

        /// <summary>
        /// 音程ごとのパッチ音色
        /// </summary>
        Dictionary<int, MidiUsedPitch> InstrumentPatchList { get; }

        /// <summary>
        /// Percussion patches used, kept as a plain list of patch numbers.
        /// </summary>
        List<int> PercussionPatchList { get; }

        /// <summary>
        /// 各チャンネルの能力使用率
        /// </summary>
        Dictionary<int, CpuLoadingResult> CpuLoading { get; }

        /// <summary>
        /// チャンネルごとのノートナンバー重複判定
        /// </summary>
        Dictionary<int, bool> DuplicateSnNumberByChannel { get; }
    }
}
