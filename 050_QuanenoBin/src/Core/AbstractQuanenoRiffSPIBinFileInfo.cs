/*
 * Holds the full in-memory contents of an SPI bin file: a settings object, step tables keyed by
 * table type, and one list per kind of section. Every collection starts empty, so a derived class
 * can fill or serialize it without null checks. When it is built from an existing SPIBaseBinFile,
 * it takes over that file's objects by reference instead of copying them. Edits made through
 * either side are then seen by both. Serialization is left entirely to derived classes.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal abstract class AbstractQuanenoRiffSPIBinFileInfo : IRiffFormatSerializable, ISPIBinFIle
    {
        #region Public Member Functions
        /// <summary>
        /// Returns a byte count, like the other Serialize methods here that add up the writer's
        /// results.
        /// </summary>
        public abstract long Serialize(RiffFileWriter writer);

        /// <summary>
        /// SPI資訊
        /// </summary>
        public SPIBinFileInfo SPIBinFIleInfo { get; protected set; } = new SPIBinFileInfo();

        /// <summary>
        /// 腳步
        /// </summary>
        public Dictionary<StepTableType, List<IStep>> Sentences { get; protected set; } = new Dictionary<StepTableType, List<IStep>>();

        /// <summary>
        /// 語音編碼表
        /// </summary>
        public List<SpiVoiceSection> VoiceSections { get; protected set; } = new List<SpiVoiceSection>();

        /// <summary>
        /// 靜音編碼表
        /// </summary>
        public List<MuteSection> MuteSections { get; protected set; } = new List<MuteSection>();

        /// <summary>
        /// midi編碼表
        /// </summary>
        public List<SpiMidiSection> MidiSections { get; protected set; } = new List<SpiMidiSection>();

        /// <summary>
        /// 動作編碼表
        /// </summary>
        public List<SpiActionSection> ActionSections { get; protected set; } = new List<SpiActionSection>();

        /// <summary>
        /// 使用者自訂表
        /// </summary>
        public List<SpiUserDefinedSection> UserDefinedSections { get; protected set; } = new List<SpiUserDefinedSection>();

        /// <summary>
        /// Cyberon編碼表
        /// </summary>
        public List<SpiCyberonVoiceRecognitionSection> CyberonVoiceRecognitionSections { get; protected set; } = new List<SpiCyberonVoiceRecognitionSection>();

        /// <summary>
        /// 錄音編碼表
        /// </summary>
        public List<SpiRecordSection> RecordSections { get; protected set; } = new List<SpiRecordSection>();

        /// <summary>
        /// LED燈條表
        /// </summary>
        public List<SpiLEDStripSection> LEDStripSections { get; protected set; } = new List<SpiLEDStripSection>();

        /// <summary>
        /// 訊息碼編碼表
        /// </summary>
        public List<SpiVoiceTagSection> VoiceTagSections { get; protected set; } = new List<SpiVoiceTagSection>();

        /// <summary>
        /// 保留編碼表
        /// </summary>
        public List<SpiReservedSection> ReservedSections { get; protected set; } = new List<SpiReservedSection>();
        #endregion

        #region ConstructorFunction
        /// <summary>
        /// With a null argument, every property keeps its empty initial value.
        /// </summary>
        internal AbstractQuanenoRiffSPIBinFileInfo(SPIBaseBinFile binFile = null)
        {
            if (binFile != null)
            {
                // These assignments share references rather than copies; MuteSections is not among
                // them and keeps its own empty list.
                SPIBinFIleInfo = binFile.SPIBinFIleInfo;
                Sentences = binFile.Sentences;
                VoiceSections = binFile.VoiceSections;
                MidiSections = binFile.MidiSections;
                ActionSections = binFile.ActionSections;
                UserDefinedSections = binFile.UserDefinedSections;
                CyberonVoiceRecognitionSections = binFile.CyberonVoiceRecognitionSections;
                RecordSections = binFile.RecordSections;
                LEDStripSections = binFile.LEDStripSections;
                VoiceTagSections = binFile.VoiceTagSections;
                ReservedSections = binFile.ReservedSections;
            }

        }
        #endregion
    }
}
