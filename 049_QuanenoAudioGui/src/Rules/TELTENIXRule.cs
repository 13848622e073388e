/*
 * Rules for the TELTENIX family: initialize, chip change, reload and the before-change path check,
 * plus the table that maps ItemType notifications to rules. The chip change swaps the project's
 * rule table and reapplies the GlobalRule section and info rules. Reload visits every section and
 * re-reads each file whose timestamp changed. It prefers an encoded V8L source from a path-keyed
 * cache when the tool is VALRATRA, otherwise it uses raw audio. It removes sections whose files no
 * longer exist, cannot be read or are unsupported. After new data loads, UpdateOption refreshes
 * the section's options, the info rates and its status.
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
    /// Implements IRule directly and only resets the project's info and then its section
    /// collection.
    /// </summary>
    internal class TELTENIXRule_Initialize : IRule
    {
        protected VoiceSectionProject Project { get; }

        public TELTENIXRule_Initialize(VoiceSectionProject project)
        {
            this.Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
            Project.VoiceSection.Initialize();
        }
    }
    internal class TELTENIXRule_ICBodyChange : AbstractRule<ChipFamily>
    {
        public TELTENIXRule_ICBodyChange(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Value is the chosen chip family. The table swap comes before every GlobalRule call, the
        /// section rules run before Info_Rule, and ClearStatus runs last over the whole collection.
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

    internal class TELTENIXRule_ReloadSection : AbstractRule<String>
    {

        public TELTENIXRule_ReloadSection(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// Re-reads sections whose file timestamp changed. Sections whose file no longer exists,
        /// whose read throws, or that yield neither a V8L nor a supported raw source are queued and
        /// then removed after the loop. Sections with an unchanged timestamp are left untouched.
        /// </summary>
        public override void Excuse()
        {
            List<Section> errSectionList = new List<Section>();

            foreach (Section section in Project.VoiceSection.Items)
            {
                if (System.IO.File.Exists(section.Path.Value))
                {
                    // 檔案變更 重新建立 誤差檔案
                    try
                    {
                        // Any exception in this block, including from UpdateOption, reaches the
                        // catch and queues the section.
                        DateTime newFileModifyTime = System.IO.File.GetLastWriteTime(section.Path.Value);
                        if (section.LastWriteTime != newFileModifyTime)
                        {
                            V8lxFile? encodedSource = null;
                            // The encoded V8L read is attempted only when the tool id equals
                            // ToolId.VALRATRA. Otherwise the file goes through the raw-audio path.
                            if (Project.VoiceSection.ToolId == ToolId.VALRATRA)
                            {
                                // Shares ENCODED_AUDIO_SOURCE_RECORDS with the other families. A
                                // record at this path whose Source is not a V8lxFile casts to
                                // null, so the raw path is used without a fresh V8L read.
                                var cache = EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Search(section.Path.Value);
                                if (cache.Item2 != null)
                                {
                                    encodedSource = cache.Item2.Source as V8lxFile;
                                }
                                else
                                {
                                    // Forces the V8L file type. A non-V8lxFile result becomes null
                                    // and is not cached, so the next reload tries this read again.
                                    encodedSource = AudioManager.Read(
                                        section.Path.Value, 
                                        new AudioReadConfigure()
                                        {
                                            FileType = FileType.V8L
                                        }).AudioSource as V8lxFile;

                                    if (encodedSource != null)
                                    {
                                        EncodeFactory.ENCODED_AUDIO_SOURCE_RECORDS.Add(section.Path.Value, encodedSource);
                                    }
                                }
                            }

                            if (encodedSource != null)
                            {
                                // Type V8L
                      
                                section.ModifySectionData(encodedSource, encodedSource.FileInfo.SamplesPerSecond);
                                // The section data is replaced before Reload receives the new
                                // timestamp and the source's SamplesPerSecond.
                                section.Reload(newFileModifyTime, encodedSource.FileInfo.SamplesPerSecond);

                                // 以下設定用 VS 切換編碼方式 為其餘Section定義的RomSize做計算
                                UpdateOption(section);


                            }
                            else
                            {
                                IRawAudioSource? rawSource;
                                // The raw cache is keyed by path. A successful read is added to it
                                // so later reloads reuse the source.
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


                                // Needs a source, an entry for the current chip family in
                                // CHIP_FAMILY_CONSTANT_COLLECTION, checked before the indexer, and
                                // encoder support for the generated file config. Any failure
                                // queues the section.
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

            // Reversing makes later sections go first. Example: with Index 2 and 5 queued, 5 is
            // removed before 2, so 2 stays valid even if removal renumbers the sections after it.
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
        /// Passes false to ModifyFunction and both NX1 rules, then recomputes the info rates and
        /// clears the section's status, in the same order as the NY7 reload.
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
    internal class TELTENIXRule_BeforeSectionPathChanged : AbstractSectionRule<string>
    {
        public TELTENIXRule_BeforeSectionPathChanged(VoiceSectionProject project) : base(project)
        {
        }

        /// <summary>
        /// A path that does not exist passes unchecked. An existing duplicate throws with E0005
        /// before EncodeFactory.IsSupportFile is asked about the current chip and tool.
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
    #endregion


    /// <summary>
    /// Maps TELTENIX change notifications to their rules. Only the path validation and initialization
    /// rules are defined in this file.
    /// </summary>
    internal class RuleTable_TELTENIX : RulesTable
    {
        /// <summary>
        /// The factor is keyed by ItemType.Factor, and the table has no NoiseFilter, Optimizer or
        /// Mark entries. Each indexer assignment leaves one shared rule instance per ItemType.
        /// </summary>
        public RuleTable_TELTENIX(VoiceSectionProject project) : base(project)
        {
            #region 初始化預設規則
            InitializeRule = new TELTENIXRule_Initialize(project); // 專案 項目 初始化規則
            VoiceSectionReloadRule = new TELTENIXRule_ReloadSection(project); // 重新讀取檔案 規則
            #endregion

            #region 對指定內部通知建立的單一 Rule, (Value Changed Event)
            // 1. 對 ICBody 
            RuleTable_OnValueChange[ItemType.ICBody] = new TELTENIXRule_ICBodyChange(project);
            // 2. 對 SectionPath 檔案的變更通知規則
            RuleTable_OnValueChange[ItemType.SectionPath] = new TELTENIXRule_SectionPathChanged(project);
            // 3. 對 Split 分割的變更通知規則
            RuleTable_OnValueChange[ItemType.Split] = new TELTENIXRule_SectionSplitChanged(project);
            // 4. 對 調整品質 的變更通知規則
            RuleTable_OnValueChange[ItemType.Factor] = new TELTENIXRule_SectionFactorChanged(project);
            // 5. 對 移除資料 的變更通知規則
            RuleTable_OnValueChange[ItemType.RemoveSection] = new TELTENIXRule_RemoveSectionChanged(project);
            // 6. 對 IsSelected 是否選取的變更通知規則
            RuleTable_OnValueChange[ItemType.IsSelected] = new TELTENIXRule_SectionIsSelectedChanged(project);
            #endregion

            #region 對指定內部通知建立的單一 Rule, (Before Value Changed Event)
            // 1. 對 SectionPath 檔案的變更前通知規則
            RuleTable_BeforeValueChange[ItemType.SectionPath] = new TELTENIXRule_BeforeSectionPathChanged(project);
            // 2. 對 Split 分割的變更通知規則
            RuleTable_BeforeValueChange[ItemType.Info_Split] = new TELTENIXRule_InfSplitChanged(project);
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
