/*
 * Keeps an NX1 project consistent when one of its values changes or its linked files are reloaded.
 * Each class is bound to one SpiEncoderProject and does its work in Excuse, reading the changed
 * Value or the affected Section it inherits from its base class. The reload rules walk a section
 * collection and act only on real paths whose file exists and whose last-write time differs from
 * the stored one. They refresh the section from the file, clear RomSize, and on failure blank the
 * path and rethrow. Before-change rules throw to refuse a new path, and after-change rules hand
 * the section to NX1Rule or GlobalRule helpers.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.QFile;
using System;
using System.IO;
using Quaneno.Bin.Core;

namespace Quaneno.SpiEncoder.Core.Rules
{
    #region IC Body更改
    /// <summary>
    /// 當IC版本改變時必須觸發的事件
    /// </summary>
    class NX1Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        /// <summary>
        /// 當IC版本改變時必須觸發的事件的建構式
        /// </summary>
        /// <param name="project"></param>
        public NX1Rule_ICBodyChange(SpiEncoderProject project) : base(project)
        {
        }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            //執行檔案類別設定規則
            GlobalRule.SectionFunctionRule(this.Project);
            //切換規則表
            this.Project.ChangeRuleTable(this.Value);
            //台詞最大靜音規則
            GlobalRule_NY6.Section_MaxMuteRule(this.Value, this.Project.Sentences);
            //優化器規則
            GlobalRule_NX1.Section_OptimizerRule(this.Project);
            //播放速度規則
            GlobalRule.Section_PlaySpeedRule(this.Value, this.Project.VoiceSection);
            // Both the general play speed rule and the VALRATRA play speed rule run; the VALRATRA one only
            // affects sections that carry an NY7Option.
            NY7Rule.Section_PlaySpeedRule(this.Project.VoiceSection);
            //更新匯出及Demo版清單
            GlobalRule.ModifyExportList(this.Value, this.Project.Info.Export);
            // The Demo IC body list is updated from the new chip series after the export list, so
            // all three lists follow the same chip value.
            GlobalRule.ModifyDemoICBodyList(this.Value, this.Project.Info.ICBody);
            // The OTP body helper is given Info.MaskRomBody, so the mask ROM body list is the one
            // updated from the chip series.
            GlobalRule.ModifyDemoOtpBodyList(this.Value, this.Project.Info.MaskRomBody);
            //動作時基規則
            GlobalRule.ActionSection_TimeBaseRule(this.Value, this.Project.ActionSection.TimeBase);
            //資源區對齊與Padding
            GlobalRule.ModifyResourceSectionAlignment(this.Project);
            // Alignment is adjusted before padding. ClearRomSize runs after every other setting
            // has been rewritten, so no ROM size worked out for the previous chip is kept.
            GlobalRule.ModifyResourceSectionPadding(this.Project);
            //清掉ROM大小
            GlobalRule.ClearRomSize(this.Project);
        }
    }
    #endregion
    #region 檔案
    /// <summary>
    /// 重讀Section的規則
    /// </summary>
    class NX1Rule_VoiceReloadSection : AbstractRule<string>
    {
        /// <summary>
        /// 重讀Section的規則建構式
        /// </summary>
        /// <param name="project">欲儲存FileHash的檔案</param>
        public NX1Rule_VoiceReloadSection(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            // The loop has no guard of its own. The first section whose reload throws ends the
            // whole pass, and later sections are not checked until the rule runs again.
            foreach (Voice_Section section in this.Project.VoiceSection.Items)
            {
                // 如果不為空白，就作判斷
                if (!section.IsVirtualPath && File.Exists(section.Path))
                {
                    // Everything from the support check to the option rules sits inside this try,
                    // so any exception takes the catch path that unlinks the section.
                    try
                    {
                        //是否是支援的音訊檔                     
                        EncodeFactory.IsSupportVoiceFile(section.Path, this.Project.Info.Chip.Value);
                        //驗證檔案是否有修改過
                        DateTime lastWriteTime = File.GetLastWriteTime(section.Path);
                        // Only a changed timestamp triggers a reload. For example, if
                        // LastWriteTime already equals the time on disk, the section keeps its
                        // data, options and RomSize. Any write to the file moves that time and
                        // forces the full refresh below.
                        if (section.LastWriteTime != lastWriteTime)
                        {
                            //檢查是不是支援的音訊檔
                            var result = AudioManager.Read(section.Path, new AudioReadConfigure());
                            // A failed read becomes an exception carrying the reader's message,
                            // and the catch below then detaches the section.
                            if (!result.IsReadOk) throw new Exception(result.Message);
                            var _source = (IRawAudioSource)result.AudioSource;
                            // The decoded source is cached under the section path. The
                            // path-changed rule and NY7Rule.ModifySectionData look it up with
                            // Search before reading the file again.
                            if (_source != null) EncodeFactory.AudioSourceRecord.Add(section.Path, _source);
                            #region 修改
                            // Reload stores the new timestamp with the freshly read format. The
                            // sync count comes from a TelrevanFile header when there is one and
                            // falls back to 0x20 otherwise. A PCM file reports zero marks,
                            // whatever its mark list holds.
                            section.Reload(
                               lastWriteTime, //最後修改日期
                               _source.Format.SamplesPerSecond,//取樣頻率            
                               _source.Format.SampleCount, //持續時間                      
                               result.AudioSource.FileType, //Section類別                               
                               ((result.AudioSource as TelrevanFile)?.FileInfo?.SyncCount) ?? 0x20, //編碼參數
                               result.AudioSource.FileType != FileType.Pcm ? _source.Marks.Count : 0);//Mark數量
                            #endregion
                            // PlaySpeed is recomputed after Reload because it depends on
                            // SampleRate, which the reload may have just changed. Sections without
                            // an NX1Option skip this step.
                            NX1Option option = section.Options.GetOption<NX1Option>();
                            if (option != null) option.PlaySpeed.Value = GlobalRule_NX1.GetPlaySpeed(option.Algorithm.Value, option.Factor.Value, section.SampleRate);
                            // The option rules run in a fixed order: subband bandwidth, bandwidth,
                            // factor, bit rates, loop, QIO number, then mark. Here they get false
                            // where NX1Rule_VoiceSectionPathChanged passes true.
                            NX1Rule.SubbandBandwidthRule(section, false);
                            NX1Rule.BandwidthRule(section);
                            NX1Rule.FactorRule(section, false);
                            NX1Rule.SubbandBitRate(section);
                            NX1Rule.BitRateRule(section);
                            NX1Rule.LoopRule(section, false);
                            NX1Rule.QioNumberRule(section, false);
                            NX1Rule.MarkRule(section);
                            //儲存檔案大小
                            if (!String.IsNullOrEmpty(section.Path)) section.FileSize = new FileInfo(section.Path).Length;
                            //清掉ROM大小
                            section.RomSize = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        //回復原始值
                        foreach (Step step in this.Project.Sentences.Items)
                        {
                            // Every sentence step that points at the failed section is cleared.
                            // The null check keeps steps that have no section from being compared.
                            if (step.Section.Value != null && step.Section.Value.Equals(section))
                                step.Section.Value = null;
                        }
                        // Blanking the path makes later passes skip this section, because
                        // File.Exists returns false for an empty string.
                        section.Path = String.Empty;
                        //清掉ROM大小
                        section.RomSize = 0;
                        // Only the message is carried into the new exception. Callers see the
                        // original text but not the original exception type or stack.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 當刪除Section時
    /// </summary>
    class NX1Rule_RemoveSection : AbstractSectionRule<ISection>
    {
        /// <summary>
        /// 當刪除Section時的建構式
        /// </summary>
        /// <param name="project">欲刪除資料的檔案</param>
        public NX1Rule_RemoveSection(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            // Removal is delegated entirely to GlobalRule_NX1.RemoveSection, given the project and
            // the section being removed.
            GlobalRule_NX1.RemoveSection(this.Project, this.Section);
        }
    }
    /// <summary>
    /// 聲音檔Section路徑會改變時執行此規則
    /// </summary>
    class NX1Rule_BeforeVoiceSectionPathChanged : AbstractSectionRule<string, Voice_Section>
    {
        /// <summary>
        /// 聲音檔Section路徑會改變時執行此規則的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NX1Rule_BeforeVoiceSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            // Runs before the new path is stored, and throwing here is how the path is refused. A
            // virtual section or a path whose file does not exist passes without any check.
            try
            {
                if (!this.Section.IsVirtualPath && File.Exists(this.Value))
                {
                    // A non-null result is taken as the name of another entry already using this
                    // file. The change is then refused with error E0000, formatted from the new
                    // path and that name.
                    string name = this.Project.VoiceSection.IsDuplicatedFile(this.Value, this.Section);
                    if (name != null)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, new string[2] { this.Value, name }));
                    // The format is checked against the project's current chip series. The return
                    // value is unused, so this step matters only through an exception it raises.
                    EncodeFactory.IsSupportVoiceFile(this.Value, this.Project.Info.Chip.Value);
                }
            }
            catch (Exception ex)
            {
                // Rewrapping keeps the message text but drops the original exception type and
                // stack.
                throw new Exception(ex.Message);
            }
        }
    }
    /// <summary>
    /// MIDI Section路徑會改變時執行此規則
    /// </summary>
    class NX1Rule_BeforeMidiSectionPathChanged : AbstractSectionRule<string, Midi_Section>
    {
        /// <summary>
        /// MIDI Section路徑會改變時執行此規則的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NX1Rule_BeforeMidiSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            try
            {
                // Works like the voice check, but only duplicates are refused. No format support
                // check is made for MIDI paths.
                if (!this.Section.IsVirtualPath && File.Exists(this.Value))
                {
                    string name = this.Project.MidiSection.IsDuplicatedFile(this.Value, this.Section);
                    if (name != null)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, new string[2] { this.Value, name }));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
    /// <summary>
    /// 當聲音檔Section路徑更改完畢後執行此規則
    /// </summary>
    class NX1Rule_VoiceSectionPathChanged : AbstractSectionRule<string, Voice_Section>
    {
        /// <summary>
        /// 當聲音檔Section路徑更改完畢後執行此規則的建構式
        /// </summary>
        /// <param name="project">需進行處理的檔案</param>
        public NX1Rule_VoiceSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            //修改Section
            NX1Rule.ModifySectionData(this.Project, this.Section);
            // ModifySectionData runs first so that SampleRate reflects the new file before
            // PlaySpeed is derived from algorithm, factor and sample rate.
            NX1Option option = this.Section.Options.GetOption<NX1Option>();
            if (option != null) option.PlaySpeed.Value = GlobalRule_NX1.GetPlaySpeed(option.Algorithm.Value, option.Factor.Value, this.Section.SampleRate);
            //路徑非空白的情況進行處理
            if (!this.Section.IsVirtualPath && File.Exists(this.Section.Path))
            {
                //檔案大小
                this.Section.FileSize = new FileInfo(this.Section.Path).Length;
                //取樣點長度
                IRawAudioSource source;
                // When Search finds a cached entry (Item2), its source is reused. Otherwise the
                // file is read and stored under the key Search returned in Item1, so the next
                // lookup finds it.
                var resource = EncodeFactory.AudioSourceRecord.Search(this.Section.Path);
                if (resource.Item2 != null)
                {
                    source = resource.Item2.Source;
                }
                else
                {
                    // The as cast yields null when the read produced no raw audio source. Then
                    // nothing is cached and SampleDataLength keeps its old value.
                    source = AudioManager.Read(this.Section.Path, new AudioReadConfigure()).AudioSource as IRawAudioSource;
                    if (source != null) EncodeFactory.AudioSourceRecord.Add(resource.Item1, source);
                }
                if (source != null) this.Section.SampleDataLength = source.Format.SampleCount;
            }
            // The option rules run with true once the file data above is in place. RomSize is
            // zeroed last, so the old file's ROM size does not remain.
            NX1Rule.SubbandBandwidthRule(this.Section, true);
            NX1Rule.BandwidthRule(this.Section);
            NX1Rule.FactorRule(this.Section, true);
            NX1Rule.SubbandBitRate(this.Section);
            NX1Rule.BitRateRule(this.Section);
            NX1Rule.LoopRule(this.Section, true);
            NX1Rule.MarkRule(this.Section);
            NX1Rule.QioNumberRule(this.Section, true);
            //清掉ROM大小
            this.Section.RomSize = 0;
        }
    }
    /// <summary>
    /// 當動作Section路徑更改完畢後執行此規則
    /// </summary>
    class NX1Rule_ActionSectionPathChanged : AbstractActionSourceRule<string>
    {
        /// <summary>
        /// 當動作Section路徑更改完畢後執行此規則
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NX1Rule_ActionSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            //修改Section
            NX1Rule.ModifySectionData(this.Project, this.Source);
            //路徑非空白的情況進行處理
            if (!this.Source.IsVirtualPath && File.Exists(this.Source.Path.Value))
            {
                // File size is recorded only for real paths whose file exists.
                this.Source.FileSize = new FileInfo(this.Source.Path.Value).Length;
            }
        }
    }
    /// <summary>
    /// 當Data路徑更改完畢後執行此規則
    /// </summary>
    class NX1Rule_UserDefinedSectionPathChanged : AbstractUserDefined_SectionRule<string, UserDefined_Section>
    {
        /// <summary>
        /// 當Data路徑更改完畢後執行此規則的建構式
        /// </summary>
        /// <param name="project">需進行處理的檔案</param>
        public NX1Rule_UserDefinedSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            // Data sections use GlobalRule.ModifyUserDefinedSectionData, the same helper as the
            // LED string table and reserved rules below.
            GlobalRule.ModifyUserDefinedSectionData(this.Project, this.Section);
        }
    }
    /// <summary>
    /// 當LED字串表路徑更改完畢後執行此規則
    /// </summary>
    class NX1Rule_LEDStringSectionPathChanged : AbstractUserDefined_SectionRule<string, LEDString_Section>
    {
        /// <summary>
        /// 當LED字串表路徑更改完畢後執行此規則
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public NX1Rule_LEDStringSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            // Same helper as the data rule, bound here to an LED string table section.
            GlobalRule.ModifyUserDefinedSectionData(this.Project, this.Section);
        }
    }
    /// <summary>
    /// 保留區路徑更改完畢後執行此規則
    /// </summary>
    class NX1Rule_ReservedSectionPathChanged : AbstractUserDefined_SectionRule<string, Reserved_Section>
    {
        /// <summary>
        /// 保留區路徑更改完畢後執行此規則的建構式
        /// </summary>
        /// <param name="project">需進行處理的檔案</param>
        public NX1Rule_ReservedSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            // Same helper again, bound to a reserved section.
            GlobalRule.ModifyUserDefinedSectionData(this.Project, this.Section);
        }
    }
    /// <summary>
    /// LED 燈條檔路徑更改時執行此規則
    /// </summary>
    class NX1Rule_LEDStripSectionPathChanged : AbstractLEDStrip_SectionRule<string>
    {
        /// <summary>
        /// LED 燈條檔路徑更改時執行此規則的建構式
        /// </summary>
        /// <param name="project">欲處理的檔案</param>
        public NX1Rule_LEDStripSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            //修改資料
            NX1Rule.ModifyLEDStripSectionData(this.Project, this.Section);
        }
    }

    #endregion
    #region CyberSREFactory
    /// <summary>
    /// 聲控辨識檔路徑更改時設定此規則
    /// </summary>
    class NX1Rule_CyberonVoiceRecognitionSectionPathChanged : AbstractCyberonVoiceRecognition_SectionRule<string>
    {
        /// <summary>
        /// 聲控辨識檔路徑更改時設定此規則
        /// </summary>
        /// <param name="project">欲處理的檔案</param>

        public NX1Rule_CyberonVoiceRecognitionSectionPathChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 路徑改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            // Passes true for a path change, where NX1Rule_VRAdaptChanged passes false to the same
            // helper.
            NX1Rule.ModifyCyberonVoiceRecognitionSectionData(this.Project, this.Section, true);
        }
    }
    /// <summary>
    /// 當VRAdapt設定更改時觸發此規則
    /// </summary>
    class NX1Rule_VRAdaptChanged : AbstractCyberonVoiceRecognition_SectionRule<SwitchType>
    {
        /// <summary>
        /// 當VRAdapt設定更改時觸發此規則的建構式
        /// </summary>
        /// <param name="project">欲處理的檔案</param>
        public NX1Rule_VRAdaptChanged(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 設定改變時會執行此函式
        /// </summary>
        public override void Excuse()
        {
            // A VRAdapt change reruns the same data update as a path change, with false as the
            // last argument.
            NX1Rule.ModifyCyberonVoiceRecognitionSectionData(this.Project, this.Section, false);
        }
    }
    #endregion
    #region Data
    /// <summary>
    /// 重讀資料區的規則
    /// </summary>
    class NX1Rule_UserDefinedReloadSections : NX1Rule_UserDefinedReloadSection
    {
        /// <summary>
        /// 重讀資料區的規則建構式
        /// </summary>
        /// <param name="project">欲儲存FileHash的檔案</param>
        public NX1Rule_UserDefinedReloadSections(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            // The single-section rule is reused for the whole collection by pointing Section at
            // each item and calling the base Excuse. Because that method rethrows, one failing
            // section stops the loop and leaves Section pointing at it.
            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in this.Project.UserDefinedSection.Items)
            {
                this.Section = section;
                base.Excuse();
            }
        }
    }
    /// <summary>
    /// 重讀資料區的規則
    /// </summary>
    class NX1Rule_UserDefinedReloadSection : AbstractUserDefined_SectionRule<string, UserDefined_Section>
    {
        /// <summary>
        /// 重讀資料區的規則建構式
        /// </summary>
        /// <param name="project">欲儲存FileHash的檔案</param>
        public NX1Rule_UserDefinedReloadSection(SpiEncoderProject project) : base(project) { }

        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            // Virtual paths and missing files are skipped, and the section is left untouched.
            if (!this.Section.IsVirtualPath && File.Exists(this.Section.Path.Value))
            {
                try
                {
                    // An unchanged timestamp means the file is not parsed again and its RomSize is
                    // kept.
                    DateTime GetLastWriteTime = File.GetLastWriteTime(this.Section.Path.Value);
                    //如果相等代表檔案沒有修改就不觸發
                    if (Section.LastWriteTime != GetLastWriteTime)
                    {
                        // The support check runs before the reload, so a rejected file never
                        // reaches ReloadUserDefinedSectionData and instead lands in the catch.
                        EncodeFactory.IsSupportUserDefinedFile(this.Section.Path.Value, false);
                        //修改
                        GlobalRule.ReloadUserDefinedSectionData(this.Project, GetLastWriteTime, this.Section);
                        //儲存檔案大小
                        if (!String.IsNullOrEmpty(this.Section.Path.Value)) this.Section.FileSize = new FileInfo(this.Section.Path.Value).Length;
                        //清掉ROM大小
                        Section.RomSize = 0;
                    }
                }
                catch (Exception ex)
                {
                    //清掉路徑
                    this.Section.Path.Value = String.Empty;
                    //清掉ROM大小
                    Section.RomSize = 0;
                    // After the path and RomSize are blanked, the error is passed up with its
                    // message only.
                    throw new Exception(ex.Message);
                }
            }
        }
    }
    #endregion
    #region 聲控辨識正音檔
    /// <summary>
    /// 重讀聲控辨識正音檔的規則
    /// </summary>
    class NX1Rule_CyberonVoiceRecognitionReloadSection : AbstractRule<string>
    {
        /// <summary>
        /// 重讀聲控辨識正音檔的規則建構式
        /// </summary>
        /// <param name="project">欲儲存FileHash的檔案</param>
        public NX1Rule_CyberonVoiceRecognitionReloadSection(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            // Each speech recognition section is reloaded when its file time changes. The first
            // failure blanks that section's path and stops the pass.
            foreach (CyberonVoiceRecognition_Section section in this.Project.CyberonVoiceRecognitionSection.Items)
            {
                // 如果不為空白，就作判斷
                if (!section.IsVirtualPath && File.Exists(section.Path.Value))
                {
                    try
                    {
                        //驗證檔案是否有修改過
                        DateTime GetLastWriteTime = File.GetLastWriteTime(section.Path.Value);
                        if (section.LastWriteTime != GetLastWriteTime)
                        {
                            // The check depends on the section's VRAdapt setting. Its result is
                            // held until the data reload and file size succeed, then recorded
                            // under the path and VRAdapt.
                            CvrFileResult result = EncodeFactory.IsSupportCvrFile(section.Path.Value, section.VRAdapt.Value);
                            NX1Rule.ReloadCyberonVoiceRecognitionSectionData(this.Project, GetLastWriteTime, section);
                            //儲存檔案大小
                            if (!String.IsNullOrEmpty(section.Path.Value)) section.FileSize = new FileInfo(section.Path.Value).Length;
                            //清掉ROM大小
                            section.RomSize = 0;
                            //紀錄CSR
                            EncodeFactory.CyberonVoiceRecognitionSourceRecord.Add(section.Path.Value, result, section.VRAdapt.Value);
                        }
                    }
                    catch (Exception ex)
                    {
                        //清掉路徑
                        section.Path.Value = String.Empty;
                        //清掉ROM大小
                        section.RomSize = 0;
                        // The section is left with an empty path and no ROM size before the
                        // message is rethrown.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
    #endregion
    #region LED條燈檔
    /// <summary>
    /// 重讀LED條燈的規則
    /// </summary>
    class NX1Rule_LEDStripReloadSection : AbstractRule<string>
    {
        /// <summary>
        /// 重讀LED條燈的規則建構式
        /// </summary>
        /// <param name="project">欲儲存FileHash的檔案</param>
        public NX1Rule_LEDStripReloadSection(SpiEncoderProject project) : base(project) { }
        /// <summary>
        /// 執行函式
        /// </summary>
        public override void Excuse()
        {
            // LED strip sections follow the same pattern: reload on a changed timestamp, blank the
            // path on failure, stop at the first error.
            foreach (LEDStrip_Section section in this.Project.LEDStripSection.Items)
            {
                // 如果不為空白，就作判斷
                if (!section.IsVirtualPath && File.Exists(section.Path.Value))
                {
                    try
                    {
                        //驗證檔案是否有修改過
                        DateTime GetLastWriteTime = File.GetLastWriteTime(section.Path.Value);
                        if (section.LastWriteTime != GetLastWriteTime)
                        {
                            // The CSV check forwards its progress and user state to the section's
                            // OnProgressChange while it runs.
                            EncodeFactory.IsSupportCsvFile(section.Path.Value, (progress, userState) => { section.OnProgressChange(progress, userState); });
                            NX1Rule.ReloadLEDStripSectionData(this.Project, GetLastWriteTime, section);
                            //儲存檔案大小
                            if (!String.IsNullOrEmpty(section.Path.Value)) section.FileSize = new FileInfo(section.Path.Value).Length;
                            //清掉ROM大小
                            section.RomSize = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        //清掉路徑
                        section.Path.Value = String.Empty;
                        //清掉ROM大小
                        section.RomSize = 0;
                        // Rethrown with only its message after the path and RomSize are cleared.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
    }
    #endregion
}
