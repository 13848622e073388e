using Quaneno.Bin.UpdateableResource.Data.Option;
using Quaneno.Bin.UpdateableResource.Data.Option.LedStrip;
using Quaneno.Bin.UpdateableResource.Data.Option.Reserve;
using Quaneno.Bin.UpdateableResource.Data.Section;
using Quaneno.Bin.UpdateableResource.Data.Version;
using Quaneno.Bin.UpdateableResource.Enum;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.UpdateableResource.File.Project
{
    /// <summary>
    /// Quaneno Project file
    /// </summary>
    public class ProjectFileInfo : IFileInfo
    {
        /// <summary>
        /// file full path 
        /// </summary>
        public string FilePath { get; set; } = null;
        /// <summary>
        /// Version of the tool that created the saved file.
        /// </summary>
        public VersionData ToolVersion { get; set; } = null;
        /// <summary>
        /// Reserve option Setting on the initial screen.
        /// </summary>
        public IapReserveOption IapReserveOption { set; get; } = null;
        /// <summary>
        /// A single string option setting on the LED option tab.
        /// </summary>
        public SingleStringOption LedSingleStringOption { get; set; } = null;
        /// <summary>
        /// Sync play option setting on the LED option tab.
        /// </summary>
        public SyncPlayOption LedSyncPlayOption { get; set; } = null;
        /// <summary>
        /// Scrolling text option setting on the LED option tab.
        /// </summary>
        public ScrollingTextOption LedScrollingTextOption { get; set; } = null;
        /// <summary>
        /// Audio section prioritySetting and write enable settings.
        /// </summary>
        public List<AudioData> AudioSource { get; set; } = null;
        /// <summary>
        /// QMD section settings.
        /// </summary>
        public QmdData QmdSource { get; set; } = null;
        /// <summary>
        /// Midi section instance settings.
        /// </summary>
        public List<MidiData> MidiSource { get; set; } = null;
        /// <summary>
        /// CVR section settings.
        /// </summary>
        public List<CvrData> CvrSource { get; set; } = null;
        /// <summary>
        /// Action section settings.
        /// </summary>
        public List<ActionData> ActionSource { get; set; } = null;
        /// <summary>
        /// UserDefined section settings.
        /// </summary>
        public List<UserDefinedData> UserDefinedSource { get; set; } = null;
        /// <summary>
        /// LedStrip section settings.
        /// </summary>
        public List<LedStripData> LedStripSource { get; set; } = null;
        /// <summary>
        /// VoiceTag map section settings.
        /// </summary>
        public List<VoiceTagData> VoiceTagSource { get; set; } = null;
        /// <summary>
        /// Record section settings.
        /// </summary>
        public List<RecordData> RecordSource { get; set; } = null;
        /// <summary>
        /// Reserve region setting
        /// <para> 
        /// {key} = QCode type(q10,q11...q1f)
        /// </para>
        /// <para> 
        /// {value} = Reserve QCode List
        /// </para>
        /// </summary>
        public Dictionary<int, List<SectionDefaultData>> QCodeReservedSource { get; set; } = null;
        /// <summary>
        /// Selected the Chip family at the time of saving progject file.
        /// </summary>
        public ChipFamily ChipFamily { get; set; } = ChipFamily.Sunplus_CI;
        /// <summary>
        /// Selected the model name at the time of saving progject file.
        /// </summary>
        public MaskRomId IcBody { get; set; } = MaskRomId.None;
    }
}
