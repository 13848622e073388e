using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// zh-TW : 定義 QTone bin 檔的參數。
    /// en-US : Defines the parameters of the QTone bin file.
    /// </summary>
    internal interface IQToneBinFile
    {
        /// <summary>
        /// zh-TW : QTone bin 檔的段落檢查資訊。
        /// en-US : Segment inspection information for QTone bin files.
        /// </summary>
        NY2BinFileBaseInfo QToneBinFileInfo { get; }

        /// <summary>
        /// zh-TW : 語音列表。
        /// en-US : List of voice.
        /// </summary>
        List<NY2VoiceSection> VoiceSections { get; }
        /// <summary>
        /// zh-TW : 音樂列表。
        /// en-US : List of music.
        /// </summary>
        List<MidiSection> MidiSections { get; }
        /// <summary>
        /// zh-TW : 靜音的列表。
        /// en-US : List of mute.
        /// </summary>
        List<NY2MuteSection> MuteSections { get; }

        /// <summary>
        /// zh-TW : 流程表。
        /// en-US : Table of flow.
        /// </summary>
        Dictionary<Options.StepTableType, List<IStep>> Sentences { get; }
        /// <summary>
        /// zh-TW : 流程表 - 第二區。
        /// en-US : table of flow-2nd.
        /// </summary>
        Dictionary<Options.StepTableType, List<IStep>> Sentences_2nd { get; }

        /// <summary>
        /// zh-TW : 範圍。
        /// en-US : Range.
        /// </summary>
        Dictionary<Options.StepTableType, int> Range { get; }
        /// <summary>
        /// zh-TW : 範圍 - 第二區。
        /// en-US : Range-2nd.
        /// </summary>
        Dictionary<Options.StepTableType, int> Range_2nd { get; }

        /// <summary>
        /// zh-TW : 跳躍點。
        /// en-US : Pin.
        /// </summary>
        Dictionary<Options.PinType, IRange> Pin_Sentence { get; }
        /// <summary>
        /// zh-TW : 跳躍點 - 第二區。
        /// en-US : Pin-2nd.
        /// </summary>
        Dictionary<Options.PinType, IRange> Pin_Sentence_2nd { get; }

        /// <summary>
        /// zh-TW : 跳躍。
        /// en-US : Jump.
        /// </summary>
        IRange Jump_Sentence { get; }
        /// <summary>
        /// zh-TW : 跳躍 - 第二區。
        /// en-US : Jump-2nd.
        /// </summary>
        IRange Jump_Sentence_2nd { get; }

        /// <summary>
        /// zh-TW : 返回。
        /// en-US : Return.
        /// </summary>
        IRange POP_Sentence { get; }
        /// <summary>
        /// zh-TW : 返回 - 第二區。
        /// en-US : Return-2nd.
        /// </summary>
        IRange POP_Sentence_2nd { get; }

        /// <summary>
        /// zh-TW : 矩陣。
        /// en-US : Matrix.
        /// </summary>
        Dictionary<Options.MatrixSentenceType, IRange> Matrix_Sentence { get; }
        /// <summary>
        /// zh-TW : 矩陣 - 第二區。
        /// en-US : Matrix-2nd.
        /// </summary>
        Dictionary<Options.MatrixSentenceType, IRange> Matrix_Sentence_2nd { get; }
    }
}
