using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// zh-TW : 定義 SPI bin 檔的參數。
    /// en-US : Defines the parameters of the SPI bin file.
    /// </summary>
    internal interface ISPIBinFIle
    {
        /// <summary>
        /// zh-TW : SPI bin 檔的段落檢查資訊。
        /// en-US : Segment inspection information for SPI bin files.
        /// </summary>
        SPIBinFileInfo SPIBinFIleInfo { get; }

        /// <summary>
        /// zh-TW : 流程表。
        /// en-US : Table of flow.
        /// </summary>
        Dictionary<Options.StepTableType, List<IStep>> Sentences { get; }

        /// <summary>
        /// zh-TW : 語音列表。
        /// en-US : List of voice.
        /// </summary>
        List<SpiVoiceSection> VoiceSections { get; }
        /// <summary>
        /// zh-TW : 音樂列表。
        /// en-US : List of music.
        /// </summary>
        List<SpiMidiSection> MidiSections { get; }
        /// <summary>
        /// zh-TW : 動作的列表。
        /// en-US : List of action.
        /// </summary>
        List<SpiActionSection> ActionSections { get; }
        /// <summary>
        /// zh-TW : 用戶定義的列表。
        /// en-US : List of user defined.
        /// </summary>
        List<SpiUserDefinedSection> UserDefinedSections { get; }
        /// <summary>
        /// zh-TW : 聲控資料的列表。
        /// en-US : List of Cyberon voice recognition.
        /// </summary>
        List<SpiCyberonVoiceRecognitionSection> CyberonVoiceRecognitionSections { get; }
        /// <summary>
        /// zh-TW : 錄音的列表。
        /// en-US : List of Record.
        /// </summary>
        List<SpiRecordSection> RecordSections { get; }
        /// <summary>
        /// zh-TW : LED 的列表。
        /// en-US : List of LED strip.
        /// </summary>
        List<SpiLEDStripSection> LEDStripSections { get; }
        /// <summary>
        /// zh-TW : 標記的列表。
        /// en-US : List of voice tag.
        /// </summary>
        List<SpiVoiceTagSection> VoiceTagSections { get; }
        /// <summary>
        /// zh-TW : 保留區的列表。
        /// en-US : List of reserved.
        /// </summary>
        List<SpiReservedSection> ReservedSections { get; }
    }
}
