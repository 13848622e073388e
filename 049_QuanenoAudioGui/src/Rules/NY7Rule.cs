/*
 * Rules for the NY7 family, which RuleTable_VALRATRA at the end maps to ItemType notifications,
 * plus the initialize and reload rules. A chip change swaps the project's rule table and reapplies
 * the GlobalRule section and info rules. Reload and path changes read a section's audio through
 * path-keyed caches in EncodeFactory; they prefer an encoded V7 source when the tool is VALRATRA
 * and otherwise use raw audio. After new data is loaded, UpdateOption recomputes the options, info
 * rates and status that depend on it. The per-section rules clear that section's status and, when
 * MultiChange is on, copy the value to the other sections under a Lock flag.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Section = Quaneno.Audio.Gui.Core.Section;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Gui.Rules
{
    /// <summary>
    /// Implements IRule directly rather than deriving from AbstractRule, keeps only the project,
    /// and resets the project's info and then its section collection.
    /// </summary>
    internal class NY7Rule_Initialize : IRule
    {
        protected VoiceSectionProject Project { get; }

        public NY7Rule_Initialize(VoiceSectionProject project)
        {
            this.Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
            Project.VoiceSection.Initialize();
        }
    }
    internal class NY7Rule_ICBodyChange : AbstractRule<ChipFamily>
    {
        public NY7Rule_ICBodyChange(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Value is the chip family just chosen. The rule table is swapped before any GlobalRule
        /// call. The section rules run before Info_Rule, and the NX1 factor is computed before the
        /// NX1 bit rate and bandwidth. ClearStatus runs after all the others, over the whole
        /// collection.
        /// </summary>
        public override void Excuse()
        {
            // 切換編碼方式
            Project.ChangeRuleTable(Value);

            GlobalRule.Section_NX1SubbandBandwidthRule(Project.VoiceSection);
            GlobalRule.Section_NX1SubbandBitRateRule(Project.VoiceSection);

            GlobalRule.Section_QIOSignalRule(Project.VoiceSection, Project.Info.Chip.Value);

            GlobalRule.Section_MarkRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            GlobalRule.Section_SplitRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            GlobalRule.Section_AD5Rule(Project.VoiceSection, false);
            GlobalRule.Section_PCTRule(Project.VoiceSection, false);
            GlobalRule.Section_LoopRule(Project.VoiceSection, Project.Info.Chip.Value, false);
            GlobalRule.Section_FactorRule(Project.VoiceSection, Value);
            GlobalRule.Section_OptimizerRule(Project.VoiceSection, Value);

            GlobalRule.Info_Rule(Project.VoiceSection, Value, Project.Info);

            GlobalRule.Section_NX1FactorRule(Project.VoiceSection); // 計算NX1品質和任意RomSize 有連動
            GlobalRule.Section_NX1BitRateRule(Project.VoiceSection);
            GlobalRule.Section_NX1BandwidthRule(Project.VoiceSection);

            GlobalRule.ClearStatus(Project.VoiceSection, Project.Info.Chip.Value);
        }
    }

    internal class NY7Rule_ReloadSection : AbstractRule<String>
    {

        public NY7Rule_ReloadSection(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Re-reads each section whose file timestamp changed and queues for removal the sections
        /// that cannot be kept. A section is dropped when its file no longer exists, when reading
        /// throws, or when neither an encoded source nor a supported raw source is obtained.
        /// Example: in three sections where the second file was deleted and the third edited, the
        /// first is left as is, the second is queued, and the third is re-read and updated.
        /// </summary>
        public override void Excuse()
        {
            // Removal waits until the loop ends, so Items is not altered while it is being
            // enumerated.
            List<Section> errSectionList = new List<Section>();

            foreach (Section section in Project.VoiceSection.Items)
            {
                if (System.IO.File.Exists(section.Path.Value))
                {
                    // 檔案變更 重新建立 誤差檔案
                    try
                    {
                        // An exception anywhere in this block, including from UpdateOption's
                        // GlobalRule calls, reaches the catch below and queues the section for
                        // removal.
                        DateTime newFileModifyTime = System.IO.File.GetLastWriteTime(section.Path.Value);
                        // An exact comparison, so any difference, earlier or later, causes a
                        // reload; an unchanged timestamp leaves the section untouched.
                        if (section.LastWriteTime != newFileModifyTime)
                        {
                            V7xFile? encodedSource = null;
                            // The encoded V7 format is tried only for the VALRATRA tool. Any other tool
                            // goes straight to the raw-audio path.
                            if (Project.VoiceSection.ToolId == ToolId.VALRATRA)
                            {
                                // Search returns a pair whose second item is the record cached for
                                // this path, or null. A cached record whose Source is not a
                                // V7xFile casts to null, so the raw path is taken without reading
                                // the file as V7 again.
                                var cache = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(section.Path.Value);
                                if (cache.Item2 != null)
                                {
                                    encodedSource = cache.Item2.Source as V7xFile;
                                }
                                else
                                {
                                    // Forces the V7 file type. A result that is not a V7xFile
                                    // becomes null and is not cached, so the next reload tries
                                    // this read again.
                                    encodedSource = AudioManager.Read(
                                        section.Path.Value, 
                                        new AudioReadConfigure()
                                        {
                                            FileType = FileType.V7
                                        }).AudioSource as V7xFile;

                                    if (encodedSource != null)
                                    {
                                        EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(section.Path.Value, encodedSource);
                                    }
                                }
                            }

                            if (encodedSource != null)
                            {
                                // Type V7
                      
                                section.ModifySectionData(encodedSource, encodedSource.FileInfo.SamplesPerSecond);
                                // The section data is replaced first, and then Reload gets the new
                                // timestamp and the source's SamplesPerSecond.
                                section.Reload(newFileModifyTime, encodedSource.FileInfo.SamplesPerSecond);

                                // 以下設定用 VS 切換編碼方式 為其餘Section定義的RomSize做計算
                                UpdateOption(section);


                            }
                            else
                            {
                                IRawAudioSource? rawSource;
                                // Uses the same Search contract as the encoded cache. A successful
                                // read is recorded under its path so that later reloads and path
                                // changes reuse it.
                                var cache = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(section.Path.Value);
                                if (cache.Item2 != null)
                                {
                                    rawSource = cache.Item2.Source; // 已保存的紀錄
                                }
                                else
                                {
                                    rawSource = AudioManager.Read(section.Path.Value).AudioSource as IRawAudioSource; // 讀取檔案
                                    if (rawSource != null)
                                    {
                                        EncodeFactory.AUDIO_SOURCE_RECORDS.Add(section.Path.Value, rawSource); // 進行記錄
                                    }
                                }


                                // Raw audio is kept only if it was read, the current chip family
                                // has an entry in CHIP_FAMILY_CONSTANT_COLLECTION, and the encoder
                                // supports the file config built from that entry. ContainsKey runs
                                // before the indexer, so a family with no entry never reaches the
                                // lookup. Failing any of the three checks queues the section.
                                if (rawSource != null
                                    && EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION.ContainsKey(Project.Info.Chip.Value)
                                    && VoiceEncodeManager.IsFileSupport(EncodeFactory.CHIP_FAMILY_CONSTANT_COLLECTION[Project.Info.Chip.Value].GenerateFileConfig(section.Path.Value, rawSource)))
                                {
                                    // Type Raw File

                                    section.ModifySectionData(rawSource);
                                    section.Reload(newFileModifyTime, rawSource);



                                    // 以下設定用 VS 切換編碼方式 為其餘Section定義的RomSize做計算
                                    UpdateOption(section);
                                }
                                else
                                {
                                    // 檔案類型不支援
                                    errSectionList.Add(section);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // 表示檔案無法讀取，可能已損毀
                        errSectionList.Add(section);
                    }
                }
                else
                {
                    // 檔案已不存在，將其列到移除列表
                    errSectionList.Add(section);
                }
            }

            // Sections were queued in Items order, so reversing removes the later ones first.
            // Example: with Index 1 and 3 queued, 3 goes before 1; if removal renumbers the
            // sections after it, the stored 1 is still right.
            errSectionList.Reverse();// 反轉
            if (errSectionList.Count > 0)
            {
                // 將已遺失檔案的 Section 移除
                foreach (var section in errSectionList)
                {
                    Project.RemoveVoiceSection(section.Index);
                }
            }
        }


        /// <summary>
        /// Recomputes what depends on a section's newly loaded data: its options through
        /// ModifyFunction, then the project-wide info rates, then its status and NX1 subband
        /// bandwidth and factor. This version passes false as the last argument to ModifyFunction
        /// and both NX1 rules, where the path-change rule passes true and Section.Editable.
        /// </summary>
        private void UpdateOption(Section section)
        {

            GlobalRule.ModifyFunction(section, Project.Info.Chip.Value, false);

            // 設置調整碼率
            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);


            GlobalRule.ClearSectionStatus(section, Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.Section_NX1SubbandBandwidthRule(section, false);
            GlobalRule.Section_NX1FactorRule(section, false);
        }
    }

    #region Info's rules 
    internal class NY7Rule_InfNoiseFilterChanged : AbstractSectionRule<bool>
    {
        public NY7Rule_InfNoiseFilterChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Before-change rule for the project-wide noise filter switch. True applies the enabled
        /// rule to the section collection and false the disabled rule, and each receives the
        /// current Info.NoiseFilter.Enabled.
        /// </summary>
        public override void Excuse()
        {
            if (Value)
            {
                GlobalRule.Section_NoiseFilter_EnabledRule(Project.VoiceSection, Project.Info.NoiseFilter.Enabled);
            }
            else
            {
                GlobalRule.Section_NoiseFilter_DisabledRule(Project.VoiceSection, Project.Info.NoiseFilter.Enabled);
            }
        }
    }
    internal class NY7Rule_InfSplitChanged : AbstractSectionRule<bool>
    {
        public NY7Rule_InfSplitChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Same dispatch as the noise filter rule, for the project-wide split switch, using
        /// Info.Split.Enabled.
        /// </summary>
        public override void Excuse()
        {
            if (Value)
            {
                GlobalRule.Section_Split_EnabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
            }
            else
            {
                GlobalRule.Section_Split_DisabledRule(Project.VoiceSection, Project.Info.Split.Enabled);
            }
        }
    }
    internal class NY7Rule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public NY7Rule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// A path that does not exist passes with no check. An existing path is rejected with
        /// E0005, naming the duplicated file, when IsDuplicatedFile returns a name. Only after that
        /// is it passed to EncodeFactory.IsSupportFile for the current chip and tool.
        /// </summary>
        public override void Excuse()
        {
            // 確認檔案類型有效性
            if (System.IO.File.Exists(Value))
            {
     
                // 檢查檔案是否已存在
                var duplicatedFileName = Project.VoiceSection.IsDuplicatedFile(Value);
                if (duplicatedFileName != null)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0005, Value, duplicatedFileName));
                }

                EncodeFactory.IsSupportFile(Value, Project.Info.Chip.Value, Project.VoiceSection.ToolId);
            }
        }
    }

    internal class NY7Rule_SectionPathChanged : AbstractSectionRule<string>
    {
        public NY7Rule_SectionPathChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Loads the new file's audio into this section. Nothing changes when the path does not
        /// exist or no source can be read. Unlike reload, this sets no timestamp and makes no chip
        /// support check; the before-change rule has already called IsSupportFile.
        /// </summary>
        public override void Excuse()
        {
            // 檔案改變
            if (System.IO.File.Exists(Value))
            {
                V7xFile? encodedSource = null;
                var rawCache = EncodeFactory.AUDIO_SOURCE_RECORDS.Search(Value);
                // The V7 read is tried only for the VALRATRA tool and only when no raw source is
                // cached for this path. A path already cached as raw audio therefore stays on the
                // raw path.
                if (Project.VoiceSection.ToolId == ToolId.VALRATRA && rawCache.Item2 == null)
                {
                    var cache = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(Value);
                    if (cache.Item2 != null)
                    {
                        encodedSource = cache.Item2.Source as V7xFile;
                    }
                    else
                    {
                        encodedSource = AudioManager.Read(
                            Value,
                            new AudioReadConfigure()
                            {
                                FileType = FileType.V7
                            }).AudioSource as V7xFile;

                        if (encodedSource != null)
                        {
                            EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(Value, encodedSource);
                        }
                    }
                }
                if (encodedSource != null)
                {
                    // Type V7
                    Section.ModifySectionData(encodedSource, encodedSource.FileInfo.SamplesPerSecond);

                    UpdateOption();
                }
                else
                {
                    IRawAudioSource? rawSource;
                    // Reuses the raw-cache lookup made before the V7 attempt instead of searching
                    // again.
                    if (rawCache.Item2 != null)
                    {
                        rawSource = rawCache.Item2.Source; // 已保存的紀錄
                    }
                    else
                    {
                        rawSource = AudioManager.Read(Value).AudioSource as IRawAudioSource; // 讀取檔案
                        if (rawSource != null)
                        {
                            EncodeFactory.AUDIO_SOURCE_RECORDS.Add(Value, rawSource); // 進行記錄
                        }
                    }


                    if (rawSource != null)
                    {
                        // Type WAVE
                        Section.ModifySectionData(rawSource);

                        UpdateOption();

                    }
                }

            }
        }

        /// <summary>
        /// Runs the same steps in the same order as the reload version, but passes true to
        /// ModifyFunction and Section.Editable to the two NX1 rules.
        /// </summary>
        private void UpdateOption()
        {

            GlobalRule.ModifyFunction(Section, Project.Info.Chip.Value, true);

            // 設置調整碼率
            GlobalRule.Info_Rule(Project.VoiceSection, Project.Info.Chip.Value, Project.Info);


            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);


            GlobalRule.Section_NX1SubbandBandwidthRule(Section, Section.Editable);
            GlobalRule.Section_NX1FactorRule(Section, Section.Editable);


        }
    }

    internal class NY7Rule_RemoveSectionChanged : AbstractRule<Section>
    {
        public NY7Rule_RemoveSectionChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// After a section is removed, the info-level split and noise filter rules run over the
        /// project's sections, and then the ROM size is recalculated.
        /// </summary>
        public override void Excuse()
        {
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);
            GlobalRule.Info_NoiseFilterRule(Project.VoiceSection, Project.Info);
            GlobalRule.CalculateRomSize(Project.VoiceSection);
        }
    }
    #endregion

    #region Section's rules
    internal class NY7Rule_SectionNoiseFilterChanged : AbstractSectionRule<bool>
    {

        /// <summary>
        /// Set only while this instance copies the noise filter setting to other sections. Because
        /// the table holds a single shared instance, a notification that comes back during the copy
        /// does not start another one.
        /// </summary>
        protected bool Lock { get; private set; }
        public NY7Rule_SectionNoiseFilterChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// The info-level noise filter rule runs first. Then this section's status is cleared and
        /// OptimizerRule is reapplied to it, and the copy to other sections comes last, only when
        /// MultiChange is on and no copy is running.
        /// </summary>
        public override void Excuse()
        {
            
            GlobalRule.Info_NoiseFilterRule(Project.VoiceSection, Project.Info);

            // 修飾器 / 優化器 和 降噪濾波器兩者有相依性
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            GlobalRule.OptimizerRule(Section);


            // 沒有複寫標記通知就直接往下通知
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true; // 避免正在嘗試通知時，再次觸發通知

                GlobalRule.Sections_NoiseFilterRule(Section, Project.VoiceSection, Value);

                Lock = false; // 解除避免正在嘗試通知時
            }

        }
    }

    internal class NY7Rule_SectionOptimizerChanged : AbstractSectionRule<NoiseFilterEqOptimizerType>
    {

        protected bool Lock { get; private set; }
        public NY7Rule_SectionOptimizerChanged(VoiceSectionProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Same pattern as the noise filter rule but with no info-level step: clear this
            // section's status, then copy the optimizer type to the others if MultiChange allows.
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);


            // 沒有複寫標記通知就直接往下通知
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true; // 避免正在嘗試通知時，再次觸發通知

                GlobalRule.Sections_OptimizerRule(Section, Project.VoiceSection, Value);

                Lock = false; // 解除避免正在嘗試通知時
            }

        }
    }

    internal class NY7Rule_SectionSplitChanged : AbstractSectionRule<bool>
    {

        protected bool Lock { get; private set; }
        public NY7Rule_SectionSplitChanged(VoiceSectionProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The info-level split rule runs before this section's status is cleared and before
            // any copy to the other sections.
            GlobalRule.Info_SplitRule(Project.VoiceSection, Project.Info);


            // 先清空 Section 狀態
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            // 沒有複寫標記通知就直接往下通知
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true; // 避免正在嘗試通知時，再次觸發通知

                GlobalRule.Sections_SplitRule(Section, Project.VoiceSection, Value);

                Lock = false; // 解除避免正在嘗試通知時
            }
        }
    }

    /// <summary>
    /// When a section's VALRATRA quality factor changes, its status is cleared. If MultiChange is on,
    /// the factor is copied to the other sections.
    /// </summary>
    internal class NY7Rule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>
    {

        protected bool Lock { get; private set; }
        public NY7Rule_SectionFactorChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// If Sections_NY7FactorRule changes another section and that notification reaches this
        /// same instance, Lock is already set, so only that section's status is cleared.
        /// </summary>
        public override void Excuse()
        {
            // 先清空 Section 狀態
            GlobalRule.ClearSectionStatus(Section, Project.VoiceSection, Project.Info.Chip.Value);
            // 沒有複寫標記通知就直接往下通知
            if (!Lock && Project.Info.MultiChange.Value)
            {
                Lock = true; // 避免正在嘗試通知時，再次觸發通知

                GlobalRule.Sections_NY7FactorRule(Section, Project.VoiceSection, Value);

                Lock = false; // 解除避免正在嘗試通知時
            }
        }
    }

    internal class NY7Rule_SectionIsSelectedChanged : AbstractSectionRule<bool>
    {
        public NY7Rule_SectionIsSelectedChanged(VoiceSectionProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Recomputed from every item, so the total is 0 when nothing is selected and is right
            // whichever section changed.
            Project.VoiceSection.SelectedRomSize = Project.VoiceSection.Items
                .Where(item => item.IsSelected.Value)
                .Sum(item => item.RomSize);

        }
    }
    #endregion
    /// <summary>
    /// Maps VALRATRA change notifications to their rules. Noise filter and optimizer are handled only in
    /// this table.
    /// </summary>
    internal class RuleTable_VALRATRA : RulesTable
    {
        /// <summary>
        /// Registers the NY7 rules. The factor is keyed by ItemType.NY7Factor, and there is no Mark
        /// or Info_Mark entry. Assigning by indexer means each ItemType maps to one shared rule
        /// instance.
        /// </summary>
        public RuleTable_VALRATRA(VoiceSectionProject project) : base(project)
        {
            #region 初始化預設規則
            InitializeRule = new NY7Rule_Initialize(project); // 專案 項目 初始化規則
            VoiceSectionReloadRule = new NY7Rule_ReloadSection(project); // 重新讀取檔案 規則
            #endregion

            #region 對指定內部通知建立的單一 Rule, (Value Changed Event)
            // 1. 對 ICBody 
            RuleTable_OnValueChange[ItemType.ICBody] = new NY7Rule_ICBodyChange(project);
            // 2. 對 SectionPath 檔案的變更通知規則
            RuleTable_OnValueChange[ItemType.SectionPath] = new NY7Rule_SectionPathChanged(project);
            // 3. 對 Split 分割的變更通知規則
            RuleTable_OnValueChange[ItemType.Split] = new NY7Rule_SectionSplitChanged(project);
            // 3-5. 對 NoiseFilter 的變更通知規則
            RuleTable_OnValueChange[ItemType.NoiseFilter] = new NY7Rule_SectionNoiseFilterChanged(project);
            // 3-6 對濾波係數優化器
            RuleTable_OnValueChange[ItemType.Optimizer] = new NY7Rule_SectionOptimizerChanged(project);
            // 4. 對 NY7Factor 調整品質 的變更通知規則
            RuleTable_OnValueChange[ItemType.NY7Factor] = new NY7Rule_SectionFactorChanged(project);
            // 5. 對 移除資料 的變更通知規則
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY7Rule_RemoveSectionChanged(project);
            // 6. 對 IsSelected 是否選取的變更通知規則
            RuleTable_OnValueChange[ItemType.IsSelected] = new NY7Rule_SectionIsSelectedChanged(project);
            #endregion

            #region 對指定內部通知建立的單一 Rule, (Before Value Changed Event)
            // 1. 對 SectionPath 檔案的變更前通知規則
            RuleTable_BeforeValueChange[ItemType.SectionPath] = new NY7Rule_BeforeSectionPathChanged(project);
            // 2. 對 Split 分割的變更通知規則
            RuleTable_BeforeValueChange[ItemType.Info_Split] = new NY7Rule_InfSplitChanged(project);
            // 3. 對 NoiseFilter的變更通知規則
            RuleTable_BeforeValueChange[ItemType.Info_NoiseFilter] = new NY7Rule_InfNoiseFilterChanged(project);
            #endregion

        }

        /// <summary>
        /// Sealed auto-properties set in the constructor, so a subclass cannot replace the
        /// initialize or reload rule.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
    }
}
