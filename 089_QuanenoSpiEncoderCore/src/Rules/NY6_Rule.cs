/*
 * Rules for demo voltage and per-section padding changes, plus static NY7Rule helpers for voice
 * sections. The voltage rule writes the new value to the registry. The padding rules only zero the
 * affected section's RomSize, so a padding change never leaves an old ROM size behind.
 * NY7Rule.ModifySectionData fills a voice section from its audio file, taken from the
 * AudioSourceRecord cache when present. NY7Rule.Section_PlaySpeedRule sets PlaySpeed from each
 * section's sample rate, and NX1Rule_ICBodyChange also calls it.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using System;

namespace Quaneno.SpiEncoder.Core.Rules
{
    #region 系統
    /// <summary>
    /// 當Demo版電壓設定更改時必須觸發的事件
    /// </summary>
    class NY6Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        /// <summary>
        /// 當Demo版電壓設定更改時必須觸發的事件的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NY6Rule_DemoVoltageSupplyChanged(SpiEncoderProject project) : base(project)
        {
        }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            //修改登錄檔中的電壓設定
            GlobalRule.ModifyRegistryVoltage(this.Value);
        }
    }
    /// <summary>
    /// 當VoiceSectionPadding更改時必須觸發的事件
    /// </summary>
    class NY6Rule_VoiceSectionPaddingChanged : AbstractSectionRule<int, Voice_Section>
    {
        /// <summary>
        /// 當VoiceSectionPadding更改時必須觸發的事件的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NY6Rule_VoiceSectionPaddingChanged(SpiEncoderProject project) : base(project)
        {
        }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            //清掉ROM大小
            this.Section.RomSize = 0;
        }
    }
    /// <summary>
    /// 當MidiSectionPadding更改時必須觸發的事件
    /// </summary>
    class NY6Rule_MidiSectionPaddingChanged : AbstractSectionRule<int, Midi_Section>
    {
        /// <summary>
        /// 當MidiSectionPadding更改時必須觸發的事件的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NY6Rule_MidiSectionPaddingChanged(SpiEncoderProject project) : base(project)
        {
        }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            //清掉ROM大小
            this.Section.RomSize = 0;
        }
    }
    /// <summary>
    /// 當ActionSectionPadding更改時必須觸發的事件
    /// </summary>
    class NY6Rule_ActionSectionPaddingChanged : AbstractSectionRule<int, Action_Section>
    {
        /// <summary>
        /// 當ActionSectionPadding更改時必須觸發的事件的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NY6Rule_ActionSectionPaddingChanged(SpiEncoderProject project) : base(project)
        {
        }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            //清掉ROM大小
            this.Section.RomSize = 0;
        }
    }
    /// <summary>
    /// 當UserDefinedSectionPadding更改時必須觸發的事件
    /// </summary>
    class NY6Rule_UserDefinedSectionPaddingChanged : AbstractUserDefined_SectionRule<int, UserDefined_Section>
    {
        /// <summary>
        /// 當UserDefinedSectionPadding更改時必須觸發的事件的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NY6Rule_UserDefinedSectionPaddingChanged(SpiEncoderProject project) : base(project)
        {
        }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            //清掉ROM大小
            this.Section.RomSize = 0;
        }
    }
    #endregion
    #region NY7專用
    /// <summary>
    /// VALRATRA 規則
    /// </summary>
    class NY7Rule
    {
        #region 處理Section必須執行的函式
        /// <summary>
        /// 修改音訊Section資料
        /// </summary>
        /// <param name="project">檔案資料</param>
        /// <param name="section">設定檔</param>
        public static void ModifySectionData(SpiEncoderProject project, Voice_Section section)
        {
            // Any failure in reading or applying the file is rethrown as a plain exception with
            // the same message.
            try
            {
                #region 讀檔            
                // Virtual paths and missing files leave the section's data unchanged.
                if (!section.IsVirtualPath && System.IO.File.Exists(section.Path))
                {
                    //檢查是不是支援的音訊檔
                    IRawAudioSource rawAudioSource;
                    // A cached source found by Search (Item2) is used as is, so the file is not
                    // decoded twice.
                    var resource = EncodeFactory.AudioSourceRecord.Search(section.Path);
                    if (resource.Item2 != null)
                    {
                        rawAudioSource = resource.Item2.Source;
                    }
                    else
                    {
                        // IsReadFormat is set on this read, which the plain reads in the NX1 rules
                        // leave at the default.
                        var configure = new AudioReadConfigure() { IsReadFormat = true };
                        // The section's progress handler is attached only for this read and
                        // detached right after it, so the configuration does not keep calling it.
                        configure.ProgressChange += section.OnProgressChange;
                        var result = AudioManager.Read(section.Path, configure);
                        configure.ProgressChange -= section.OnProgressChange;
                        // A failed read becomes an exception with the reader's message before any
                        // section data is touched.
                        if (!result.IsReadOk) throw new Exception(result.Message);
                        // The freshly read source is used only for this call; nothing is added to
                        // AudioSourceRecord here.
                        rawAudioSource = (IRawAudioSource)result.AudioSource;
                    }
                    #region 修改
                    // For TelrevanFile sources the sync count comes from the file header; any other
                    // source, or a missing header, falls back to 0x20. PCM files always report
                    // zero marks, whatever their mark list holds.
                    section.ModifySectionData(
                       rawAudioSource.Format.SamplesPerSecond,//取樣頻率 
                         rawAudioSource.Format.SampleCount, //持續時間 
                         rawAudioSource.FileType, //Section類別                                  
                         ((rawAudioSource as TelrevanFile)?.FileInfo?.SyncCount) ?? 0x20, //編碼參數
                         rawAudioSource.FileType != FileType.Pcm ? rawAudioSource.Marks.Count : 0);
                    #endregion
                }
                #endregion
            }

            catch (Exception ex)
            {
                // Only the message is kept, and the original exception type and stack are dropped.
                throw new Exception(ex.Message);
            }
        }
        #endregion
        #region 通用規則
        /// <summary>
        /// 處理Voice播放速度的規則
        /// </summary>
        /// <param name="sections">要處理的Section集合</param>
        internal static void Section_PlaySpeedRule(Option_Voice_Section sections)
        {
            // Every voice section is visited. Only those carrying an NY7Option are changed, and
            // the rest keep their values.
            foreach (Voice_Section section in sections.Items)
            {
                NY7Option option = section.Options.GetOption<NY7Option>();
                // Here PlaySpeed depends on SampleRate alone, with no algorithm or factor as in
                // the NX1 calculation.
                if (option != null) option.PlaySpeed.Value = GlobalRule_VALRATRA.GetPlaySpeed(section.SampleRate);
            }
        }
        #endregion
    }
    #endregion
}
