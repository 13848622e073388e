/*
 * Keeps an NY6 project's sections in step with the files they name and with a change of chip.
 * RuleTable_NY6 creates one rule object per reload kind and fills two ItemType-keyed tables. The
 * before-change table holds validators that throw to reject a proposed path. The after-change
 * table holds rules that re-read file data and set RomSize to 0, which marks a size for
 * recomputation. Each rule works in Excuse on Project and on the Value, Section or Source its base
 * class supplies. The shared NY6Rule helpers re-read voice audio and action files, and the reload
 * rules rethrow failures only after they clear the broken path and unlink sentence steps.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Action = System.Action;
using Action_Section = Quaneno.SpiEncoder.Core.Action_Section;
using VioFile = Quaneno.Action.VioFile;

namespace Quaneno.SpiEncoder.Core.Rules
{
    #region ModifySectionData

    /// <summary>
    /// Static helpers shared by the path-changed rules. NY6Rule_VoiceSectionPathChanged calls the
    /// Voice_Section overload and NY6Rule_ActionSectionPathChanged calls the ActionSource overload,
    /// each before doing its own follow-up work.
    /// </summary>
    internal class NY6Rule
    {
        #region ModifySectionData

        /// <summary>
        /// 音声セクションのデータ内容を訂正する
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        /// <param name="section">音声セクション</param>
        public static void ModifySectionData(SpiEncoderProject project, Voice_Section section)
        {
            // Any failure from the lookup, the read or the cast reaches the caller as a plain
            // Exception that carries only the original message text.
            try
            {
                // A virtual path or a file that no longer exists leaves the section's data exactly
                // as it was, with no error.
                if (!section.IsVirtualPath && File.Exists(section.Path))
                {
                    IRawAudioSource audioSource = null;
                    // Item2 of the search result holds a source already recorded for this path, so
                    // a file read earlier is reused without being decoded again.
                    var ares = EncodeFactory.AudioSourceRecord.Search(section.Path);
                    if (ares.Item2 != null) { audioSource = ares.Item2.Source; }
                    else
                    {
                        // The progress handler is attached only around the read and detached right
                        // after it, so the section gets progress events from this one read only.
                        var cfg = new AudioReadConfigure() { IsReadFormat = true };
                        cfg.ProgressChange += section.OnProgressChange;
                        var asr = AudioManager.Read(section.Path, cfg);
                        cfg.ProgressChange -= section.OnProgressChange;
                        // A read that reports failure is turned into an exception carrying the
                        // reader's message, so the section data is never updated from a failed
                        // read.
                        if (!asr.IsReadOk) { throw new Exception(asr.Message); }
                        // A source that does not implement IRawAudioSource makes this cast throw,
                        // and the catch below rethrows that as a plain message.
                        audioSource = (IRawAudioSource)asr.AudioSource;
                    }
                    // SyncCount falls back to 32 when the source is not a TelrevanFile or has no file
                    // info. A TelrevanDirectory always reports 0 marks, whatever its Marks holds.
                    section.ModifySectionData(audioSource.Format.SamplesPerSecond
                                            , audioSource.Format.SampleCount
                                            , audioSource.FileType
                                            , (audioSource as TelrevanFile)?.FileInfo?.SyncCount ?? 32
                                            , (audioSource.FileType == FileType.TelrevanDirectory) ? 0 : audioSource.Marks.Count);
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }

        /// <summary>
        /// アクションセクション群のデータ内容を訂正する
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        /// <param name="source">スタンプソース</param>
        internal static void ModifySectionData(SpiEncoderProject project, ActionSource source)
        {
            // Re-reads the action file behind one ActionSource and points each section that uses
            // it at the channel with the same label in the new file.
            try
            {
                // Every section of this source gets RomSize 0 before the file check, so its size
                // is recomputed even when the file turns out to be virtual or missing.
                foreach (Action_Section section in project.ActionSection.Items)
                {
                    // The call is written as source.Equals(...) so that a section whose
                    // ActionSource is null is simply skipped, with nothing called on that null.
                    if (source.Equals(section.ActionSource)) { section.RomSize = 0; }
                }

                if (!source.IsVirtualPath && File.Exists(source.Path.Value))
                {
                    VioFile vio = EncodeFactory.Read(source.Path.Value);
                    // The query is materialised with ToList, so the matching sections, their
                    // channel indexes and their labels are captured once, before the source is
                    // modified below.
                    var datas = project.ActionSection.Items
                                           .Where(section => source.Equals(section.ActionSource))
                                           .Select(section => Tuple.Create(section, section.ActionChannelIndex, section.ActionLabel))
                                           .ToList();
                    // Each pair holds a section and the index of its label in the new file's
                    // channel list, ready to be applied once the source has been updated.
                    List<Tuple<Action_Section, int>> resorts = new List<Tuple<Action_Section, int>>();
                    // For each section the first channel with an equal label wins. A section whose
                    // label is not in the new file gets no pair and keeps its old
                    // ActionChannelIndex. For example, label "B" at old index 0 with new channels
                    // [A, B] gives the pair (section, 1).
                    foreach (Tuple<Action_Section, int, string> Data in datas)
                    {
                        foreach (var channel in vio.Channels)
                        {
                            if (channel.Label == Data.Item3)
                            {
                                // IndexOf finds the position of the matched channel in the new
                                // list, and break stops the search at the first match.
                                resorts.Add(Tuple.Create(Data.Item1, vio.Channels.IndexOf(channel)));
                                break;
                            }
                        }
                    }
                    // The source takes the new channels, frame rate and time base first. The
                    // indexes are written only afterwards, and they are positions in vio.Channels.
                    source.ModifyActionSourceData(vio.Channels, vio.FrameRate, vio.TimeBase);
                    foreach (Tuple<Action_Section, int> Data in resorts)
                    {
                        // Only sections whose labels were found are changed here.
                        Data.Item1.ActionChannelIndex = Data.Item2;
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// NY6用規則集
    /// </summary>
    internal class RuleTable_NY6 : RulesTable
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public RuleTable_NY6(SpiEncoderProject project) : base(project)
        {
            // 各規則インスタンス
            VoiceSectionsReloadRule = new NY6Rule_VoiceReloadSection(project);
            MidiSectionsReloadRule = new NY6Rule_MidiReloadSection(project);
            ActionSectionsReloadRule = new NY6Rule_ActionReloadSection(project);
            UserDefinedSectionsReloadRule = new NY6Rule_UserDefinedReloadSections(project);
            UserDefinedSectionReloadRule = new NY6Rule_UserDefinedReloadSection(project);
            ToneFileReloadRule = new NY6Rule_ToneFileReloadSection(project);

            // 各規則 RuleTable_OnValueChange
            RuleTable_OnValueChange[ItemType.ICBody]                    = new NY6Rule_ICBodyChange(project);
            // Each entry ties an ItemType to the rule object whose Excuse handles a change of that
            // item. Assigning by key replaces any rule already stored under that ItemType.
            RuleTable_OnValueChange[ItemType.VoiceSectionPath]          = new NY6Rule_VoiceSectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.ActionSectionPath]         = new NY6Rule_ActionSectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.RemoveSection]             = new NY6Rule_RemoveSection(project);
            RuleTable_OnValueChange[ItemType.FactorNY6]                 = new NY6Rule_SectionFactorChanged(project);
            RuleTable_OnValueChange[ItemType.NoiseFilter]               = new NY6Rule_SectionNoiseFilterChanged(project);
            RuleTable_OnValueChange[ItemType.Optimizer]                 = new NY6Rule_SectionOptimizerChanged(project);
            RuleTable_OnValueChange[ItemType.DemoVoiceOutput]           = new NY6Rule_DemoVoiceOutputChanged(project);
            RuleTable_OnValueChange[ItemType.ToneFile]                  = new NY6Rule_ToneFileChanged(project);
            RuleTable_OnValueChange[ItemType.UserDefinedSectionPath]    = new NY6Rule_UserDefinedSectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply]         = new NY6Rule_DemoVoltageSupplyChanged(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPadding]       = new NY6Rule_VoiceSectionPaddingChanged(project);
            RuleTable_OnValueChange[ItemType.MidiSectionPadding]        = new NY6Rule_MidiSectionPaddingChanged(project);
            RuleTable_OnValueChange[ItemType.ActionSectionPadding]      = new NY6Rule_ActionSectionPaddingChanged(project);
            RuleTable_OnValueChange[ItemType.UserDefinedSectionPadding] = new NY6Rule_UserDefinedSectionPaddingChanged(project);

            // 各規則 RuleTable_BeforeValueChange
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath]       = new NY6Rule_BeforeVoiceSectionPathChanged(project);
            // This table holds the checks for the voice, action and user-defined section paths and
            // the tone file. Each check throws to refuse the proposed Value.
            RuleTable_BeforeValueChange[ItemType.ActionSectionPath]      = new NY6Rule_BeforeActionSectionPathChanged(project);
            RuleTable_BeforeValueChange[ItemType.UserDefinedSectionPath] = new NY6Rule_BeforeUserDefinedSectionPathChanged(project);
            RuleTable_BeforeValueChange[ItemType.ToneFile]               = new NY6Rule_BeforeToneFileChanged(project);
        }
        #endregion

        #region RuleTable

        /// <summary>
        /// 音声セクションを再読込したときの規則
        /// </summary>
        public sealed override IRule VoiceSectionsReloadRule { get; protected set; }

        /// <summary>
        /// Midiセクションを再読込したときの規則
        /// </summary>
        public sealed override IRule MidiSectionsReloadRule { get; protected set; }

        /// <summary>
        /// 全音色ファイルを再読込したときの規則
        /// </summary>
        public sealed override IRule ToneFileReloadRule { get; protected set; }

        /// <summary>
        /// 音声認識セクションを再読込したときの規則
        /// </summary>
        public override IRule CyberonVoiceRecognitionsSectionReloadRule { get; protected set; }

        /// <summary>
        /// アクションセクションを再読込したときの規則
        /// </summary>
        public sealed override IRule ActionSectionsReloadRule { get; protected set; }

        /// <summary>
        /// ユーザー定義セクションを再読込したときの規則
        /// </summary>
        public sealed override IRule UserDefinedSectionReloadRule { get; protected set; }

        /// <summary>
        /// ユーザー定義セクション郡を再読込したときの規則
        /// </summary>
        public sealed override IRule UserDefinedSectionsReloadRule { get; protected set; }

        /// <summary>
        /// LEDストリップセクションを再読込したときの規則
        /// </summary>
        public sealed override IRule LEDStripSectionReloadRule { get; protected set; }
        #endregion
    }
    #region on value changed

    /// <summary>
    /// IC本体が変更されたときの規則
    /// </summary>
    internal class NY6Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_ICBodyChange(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // 共通機能セクションを再フォーマットする
            GlobalRule.SectionFunctionRule(Project);

            // 規則集をIC本体に合わせて切り替える
            Project.ChangeRuleTable(this.Value);

            // 音声セクション群の圧縮率を訂正する
            NX1Rule.Section_FactorRule(Project.VoiceSection);

            // 音声セクション群のサブバンド伝送帯域を訂正する
            NX1Rule.Section_SubbandBandwidthRule(Project.VoiceSection);

            // 音声セクション郡のサブバンド伝送速度を訂正する
            NX1Rule.Section_SubbandBitRate(Project.VoiceSection);

            // 台詞リストの最大無音表示を訂正する
            GlobalRule_NY6.Section_MaxMuteRule(this.Value, Project.Sentences);

            // 技適認証の帯域の整合性をNX1に合わせる
            GlobalRule_NX1.Section_BandwidthRule(Project);

            // 技適認証のビットレートの整合性をNX1に合わせる
            GlobalRule_NX1.Section_BitRateRule(Project);

            // 技適認識のノイズフィルターオプティマイザーの整合性をNX1に合わせる
            GlobalRule_NX1.Section_OptimizerRule(Project);

            // 音声セクション群の再生速度を訂正する
            GlobalRule.Section_PlaySpeedRule(Value, Project.VoiceSection);

            // NX1向け音声セクション群の再生速度を訂正する
            NX1Rule.Section_PlaySpeedRule(Project.VoiceSection);

            // デモコードエクスポートリストの参照を切り替える
            GlobalRule.ModifyExportList(Value, Project.Info.Export);

            // デモコードICBodyリストの参照を切り替える
            GlobalRule.ModifyDemoICBodyList(Value, Project.Info.ICBody);

            // デモコードOTPボディリストの参照を切り替える
            GlobalRule.ModifyDemoOtpBodyList(Value, Project.Info.MaskRomBody);

            // アクションセクションのタイムベースを訂正する
            GlobalRule.ActionSection_TimeBaseRule(Value, Project.ActionSection.TimeBase);

            // 資源セクション群のスペースと配置を訂正する
            GlobalRule.ModifyResourceSectionAlignment(Project);

            // 資源セクション群のパディングを訂正する
            GlobalRule.ModifyResourceSectionPadding(Project);

            // 音色RomSizeをクリアする
            GlobalRule.ClearRomSize(Project);
        }
        #endregion
    }

    /// <summary>
    /// セクションが削除されたときの規則
    /// </summary>
    internal class NY6Rule_RemoveSection : AbstractSectionRule<ISection>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_RemoveSection(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Removing a section is handed over in full to the shared GlobalRule_VALRATRA routine.
            GlobalRule_VALRATRA.RemoveSection(Project, Section);
        }
        #endregion
    }

    /// <summary>
    /// 所属する音声セクションのファイルパスが訂正されたときの規則
    /// </summary>
    internal class NY6Rule_VoiceSectionPathChanged : AbstractSectionRule<string, Voice_Section>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_VoiceSectionPathChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // The helper refreshes the sample rate, sample count, file type, sync count and mark
            // count first. The PlaySpeed on the next line is derived from that updated SampleRate,
            // so these two lines must keep this order.
            NY6Rule.ModifySectionData(Project, Section);
            Section.PlaySpeed.Value = GlobalRule_NY6.GetPlaySpeed(Section.SampleRate);
            if (!Section.IsVirtualPath && File.Exists(Section.Path))
            {
                IRawAudioSource audioSource;
                // Unlike the helper, this branch records a newly read source in AudioSourceRecord
                // under the search key ares.Item1, so a later Search on the same path finds it.
                var ares = EncodeFactory.AudioSourceRecord.Search(Section.Path);
                if (ares.Item2 != null) { audioSource = ares.Item2.Source; }
                else
                {
                    // The as-cast yields null, not an exception, when the read gives no raw
                    // source. In that case nothing is recorded and SampleDataLength keeps its old
                    // value.
                    audioSource = AudioManager.Read(Section.Path, new AudioReadConfigure()).AudioSource as IRawAudioSource;
                    if (audioSource != null) { EncodeFactory.AudioSourceRecord.Add(ares.Item1, audioSource); }
                }
                if (audioSource != null) { Section.SampleDataLength = audioSource.Format.SampleCount; }
                // FileSize is the on-disk length in bytes of the file at the new path.
                Section.FileSize = new System.IO.FileInfo(Section.Path).Length;
            }
            // The NX1 rules are reused to bring subband bandwidth, loop, QIO number and marks into
            // line with the data just read from the new file.
            NX1Rule.SubbandBandwidthRule(Section, true);
            NX1Rule.LoopRule(Section, true);
            NX1Rule.QioNumberRule(Section, true);
            NX1Rule.MarkRule(Section);
            // A new file changes the encoded size, so RomSize is cleared to have it recomputed.
            Section.RomSize = 0;
        }
        #endregion
    }

    /// <summary>
    /// 音声セクションの圧縮率が変更されたときの規則
    /// </summary>
    internal class NY6Rule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor, Voice_Section>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_SectionFactorChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // A new compression factor changes only the encoded size, so clearing RomSize is the
            // whole of this rule.
            Section.RomSize = 0;
        }
        #endregion
    }

    /// <summary>
    /// 音声セクションのノイズフィルターが変更されたときの規則
    /// </summary>
    internal class NY6Rule_SectionNoiseFilterChanged : AbstractSectionRule<bool, Voice_Section>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_SectionNoiseFilterChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // The optimizer's Enabled flag mirrors the noise filter, so switching the filter off
            // also disables the optimizer choice.
            Section.Optimizer.Enabled = Section.NoiseFilter.Value;
            Section.RomSize = 0;
        }
        #endregion
    }

    /// <summary>
    /// 音声セクションのオプティマイザーが変更されたときの規則
    /// </summary>
    internal class NY6Rule_SectionOptimizerChanged : AbstractSectionRule<NoiseFilterEqOptimizerType, Voice_Section>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_SectionOptimizerChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Changing the optimizer type changes only the encoded output, so clearing RomSize is
            // the whole of this rule.
            Section.RomSize = 0;
        }
        #endregion
    }

    /// <summary>
    /// デモコードの音声出力が変更されたときの規則
    /// </summary>
    internal class NY6Rule_DemoVoiceOutputChanged : AbstractRule<VoiceOutputTypes>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_DemoVoiceOutputChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // The rule does not use its own Value. It reads the VoiceOutput stored in the
            // project's NY6 option entry, so that entry must already hold the new output when this
            // runs, and it must be an NY6InformationOption or the casts throw.
            GlobalRule.ModifyPwm(((NY6InformationOption)Project.Info.Options[ChipSeries.NY6]).PWM
                               , ((NY6InformationOption)Project.Info.Options[ChipSeries.NY6]).VoiceOutput.Value);
        }
        #endregion
    }

    /// <summary>
    /// 所属するユーザー定義セクションのファイルパスが訂正されたときの規則
    /// </summary>
    internal class NY6Rule_UserDefinedSectionPathChanged : AbstractUserDefined_SectionRule<string, UserDefined_Section>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_UserDefinedSectionPathChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // All the work of re-reading the user-defined file for this section is done in the
            // shared GlobalRule routine.
            GlobalRule.ModifyUserDefinedSectionData<UserDefined_Section>(Project, Section);
        }
        #endregion
    }

    /// <summary>
    /// 所属するアクションセクションのファイルパスが訂正されたときの規則
    /// </summary>
    internal class NY6Rule_ActionSectionPathChanged : AbstractActionSourceRule<string>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_ActionSectionPathChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // The shared helper remaps channels and clears RomSize for this source's sections.
            // Only the file size is left to update here, and only when the file exists on disk.
            NY6Rule.ModifySectionData(Project, Source);
            if (!Source.IsVirtualPath && File.Exists(Source.Path.Value))
            {
                Source.FileSize = new System.IO.FileInfo(Source.Path.Value).Length;
            }
        }
        #endregion
    }

    /// <summary>
    /// 全音色ファイルが変更されたときの規則
    /// </summary>
    internal class NY6Rule_ToneFileChanged : AbstractRule<string>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_ToneFileChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // The catch below leaves the project with the empty tone entry selected before it
            // rethrows, so a failed change never leaves a bad path selected.
            try
            {
                // A virtual tone file path passes without any check or change.
                if (Project.ToneFile.IsVirtualPath) { return; }
                if (File.Exists(Value))
                {
                    // The support check runs before the MIDI sections are rebuilt from the file,
                    // so an exception it raises stops the rebuild.
                    EncodeFactory.IsSupportToneFile(Value, Project.Info.Chip.Value, false);
                    GlobalRule.ModifyMidiSection(Project, Value);
                    // Once a real tone file is applied, the empty placeholder entry that the catch
                    // block adds is taken out of the list again.
                    if (Project.ToneFile.List.ContainsKey(string.Empty))
                    {
                        Project.ToneFile.List.Remove(string.Empty);
                    }
                }
                else
                {
                    // A missing file with a non-empty name is refused with E0002 and the file
                    // name, unless the value equals the Browse entry, which passes without error.
                    if (!string.IsNullOrEmpty(Value) && Value != Project.ToneFile.Browse)
                    { throw new Exception(MessageFactory.GetMaessage(Quaneno.SpiEncoder.Core.Collection.ErrorCode.E0002, new object[] { Path.GetFileName(Value) })); }
                    if (string.IsNullOrEmpty(Value))
                    {
                        // An empty value removes every MIDI section by removing index 0 again and
                        // again. The loop ends only because each RemoveMidiSection call shrinks
                        // Items by one.
                        while (Project.MidiSection.Items.Count != 0)
                        {
                            Project.RemoveMidiSection(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the empty placeholder entry is added if it is absent, then selected
                // and the list sorted. For example, a missing "x.bin" raises E0002 and
                // ToneFile.Value ends up empty.
                if (!Project.ToneFile.List.ContainsKey(string.Empty))
                {
                    Project.ToneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
                }
                Project.ToneFile.Value = string.Empty;
                Project.ToneFile.Sort();
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
    #endregion

    #region reload

    /// <summary>
    /// 音声ファイルを再読込したときの規則
    /// </summary>
    internal class NY6Rule_VoiceReloadSection : AbstractRule<string>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_VoiceReloadSection(SpiEncoderProject project) : base(project) { }
        #endregion 

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // The first section that fails is reset and the exception rethrown, which ends the
            // loop, so the sections after it are not reloaded in this call.
            foreach (Voice_Section section in this.Project.VoiceSection.Items)
            {
                if (!section.IsVirtualPath && File.Exists(section.Path))
                {
                    try
                    {
                        // The support check runs for every existing file, including files whose
                        // write time has not changed.
                        EncodeFactory.IsSupportVoiceFile(section.Path, Project.Info.Chip.Value);
                        var mtime = File.GetLastWriteTime(section.Path);
                        // Only a file whose last write time differs from the stored one is decoded
                        // again. Unchanged files cost only the support check and a timestamp read.
                        if (section.LastWriteTime != mtime)
                        {
                            var asr = AudioManager.Read(section.Path, new AudioReadConfigure());
                            if (!asr.IsReadOk)
                            { throw new Exception(asr.Message); }
                            var source = (IRawAudioSource)asr.AudioSource;

                            // The freshly read source is recorded under the section path, so later
                            // Search calls reuse it and do not read the file again.
                            if (source != null) { EncodeFactory.AudioSourceRecord.Add(section.Path, source); }
                            section.Reload(mtime
                                            , source.Format.SamplesPerSecond
                                            , source.Format.SampleCount
                                            , asr.AudioSource.FileType
                                            , (asr.AudioSource as TelrevanFile)?.FileInfo?.SyncCount ?? 32
                                            , (asr.AudioSource.FileType == FileType.TelrevanDirectory) ? 0 : source.Marks.Count);
                            // PlaySpeed is derived after Reload because Reload may have changed
                            // SampleRate.
                            section.PlaySpeed.Value = GlobalRule_NY6.GetPlaySpeed(section.SampleRate);
                            if (!string.IsNullOrEmpty(section.Path)) { section.FileSize = new System.IO.FileInfo(section.Path).Length; }
                            // The audio content has changed, so the stored ROM size no longer
                            // applies.
                            section.RomSize = 0;
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure, every sentence step pointing at this section is unlinked,
                        // and the path is cleared so the broken file is not retried, before the
                        // message is rethrown.
                        foreach (var step in Project.Sentences.Items)
                        {
                            if (step.Section.Value != null
                                && step.Section.Value.Equals(section))
                            { step.Section.Value = null; }
                        }
                        section.Path = string.Empty;
                        section.RomSize = 0;
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// アクションファイルを再読込したときの規則
    /// </summary>
    internal class NY6Rule_ActionReloadSection : AbstractRule<string>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_ActionReloadSection(SpiEncoderProject project) : base(project) { }
        #endregion 

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Mirrors the voice reload. An action source whose file has a new write time is
            // re-read, and the first failure resets that source and ends the loop.
            foreach (ActionSource source in Project.ActionSection.ActionSources)
            {
                if (!source.IsVirtualPath && File.Exists(source.Path.Value))
                {
                    try
                    {
                        var mtime = File.GetLastWriteTime(source.Path.Value);
                        if (source.LastWriteTime != mtime)
                        {
                            // 読込戦略を参照する
                            NX1Rule.ReloadActionSectionData(Project, mtime, source, Project.ActionSection?.ChangeActionSectionAction);
                            // After a successful re-read the file size is refreshed and every
                            // section using this source gets RomSize 0.
                            if (!string.IsNullOrEmpty(source.Path.Value)) { source.FileSize = new System.IO.FileInfo(source.Path.Value).Length; }
                            foreach (var section in Project.ActionSection.Items)
                            {
                                if (section.ActionSource.Equals(source))
                                {
                                    section.RomSize = 0;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the source path is cleared. Each section using it loses its
                        // path and its ROM size, gets ActionChannelIndex -1 and is unlinked from
                        // sentence steps, and then the message is rethrown.
                        source.Path.Value = string.Empty;
                        foreach (var section in Project.ActionSection.Items)
                        {
                            if (section.ActionSource.Equals(source))
                            {
                                section.Path = string.Empty;
                                section.RomSize = 0;
                                section.ActionChannelIndex = -1;
                                foreach (var step in Project.Sentences.Items)
                                {
                                    if (step.Section.Value != null
                                        && step.Section.Value.Equals(section))
                                    { step.Section.Value = null; }
                                }
                            }
                        }
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// ユーザー定義セクション郡を再読込したときの規則
    /// </summary>
    internal class NY6Rule_UserDefinedReloadSections : NY6Rule_UserDefinedReloadSection
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_UserDefinedReloadSections(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Reuses the single-section reload by setting Section to each item in turn and calling
            // base.Excuse. Section is left at the last item handled, and the first failure ends
            // the loop.
            foreach (Abstract_UserDefined_Section<UserDefined_Section> section in Project.UserDefinedSection.Items)
            {
                Section = section;
                base.Excuse();
            }
        }
        #endregion
    }

    /// <summary>
    /// ユーザー定義セクションファイルを再読込したときの規則
    /// </summary>
    internal class NY6Rule_UserDefinedReloadSection : AbstractUserDefined_SectionRule<string, UserDefined_Section>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_UserDefinedReloadSection(SpiEncoderProject project) : base(project) { }
        #endregion 

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // The write time is compared first, so the support check and the reload run only for a
            // file that has changed, unlike the voice reload.
            if (!Section.IsVirtualPath && File.Exists(Section.Path.Value))
            {
                try
                {
                    var mtime = File.GetLastWriteTime(Section.Path.Value);
                    if (Section.LastWriteTime != mtime)
                    {
                        EncodeFactory.IsSupportUserDefinedFile(Section.Path.Value, false);
                        // The shared routine reloads the section and receives mtime along with it.
                        // File size and RomSize are then refreshed here.
                        GlobalRule.ReloadUserDefinedSectionData(Project, mtime, Section);
                        if (!string.IsNullOrEmpty(Section.Path.Value)) { Section.FileSize = new System.IO.FileInfo(Section.Path.Value).Length; }
                        Section.RomSize = 0;
                    }
                }
                catch (Exception ex)
                {
                    // On failure the path is cleared and the size reset before the message is
                    // rethrown, so the section no longer points at the broken file.
                    Section.Path.Value = string.Empty;
                    Section.RomSize = 0;
                    throw new Exception(ex.Message);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 全音色ファイルを再読込したときの規則
    /// </summary>
    internal class NY6Rule_ToneFileReloadSection : AbstractRule<string>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_ToneFileReloadSection(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // A tone file that does not exist on disk makes this rule do nothing, and no cleanup
            // happens.
            if (File.Exists(Project.ToneFile.Value))
            {
                try
                {
                    // The support check runs on every reload. The write-time comparison then
                    // decides whether the tone file and the MIDI sections are rebuilt.
                    EncodeFactory.IsSupportToneFile(Project.ToneFile.Value, Project.Info.Chip.Value, false);
                    var mtime = File.GetLastWriteTime(Project.ToneFile.Value);
                    if (Project.ToneFile.LastWriteTime != mtime)
                    {
                        Project.ToneFile.Reload(mtime);
                        GlobalRule.ModifyMidiSection(Project, Project.ToneFile.Value);
                        foreach (Midi_Section section in Project.MidiSection.Items)
                        {
                            // ROMサイズを再計算させる
                            section.RomSize = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failure cleanup: make sure the empty entry exists, drop entries for files
                    // that have vanished, drop the current file, select the empty entry and clear
                    // all MIDI data.
                    if (!Project.ToneFile.List.ContainsKey(string.Empty))
                    {
                        Project.ToneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
                    }
                    // ToList materialises the paths to drop before any Remove call, so the
                    // dictionary is not changed while the query is still enumerating it. Empty
                    // paths and the Browse entry are kept.
                    foreach (string path in Project.ToneFile.List
                                                           .Where(path => (!string.IsNullOrEmpty(path.Value.Value.FilePath)
                                                                        && path.Value.Value.FilePath != Project.ToneFile.Browse
                                                                        && !File.Exists(path.Value.Value.FilePath)))
                                                           .Select(path => path.Value.Value.FilePath)
                                                           .ToList())
                    {
                        Project.ToneFile.List.Remove(path);
                    }
                    // The current tone file is dropped from the list even if it still exists on
                    // disk, because it just failed to load.
                    if (Project.ToneFile.List.ContainsKey(Project.ToneFile.Value))
                    {
                        Project.ToneFile.List.Remove(Project.ToneFile.Value);
                    }
                    Project.ToneFile.Value = string.Empty;
                    Project.ToneFile.Sort();
                    // Items is cleared directly here, whereas the tone-change rule removes the
                    // sections one at a time through RemoveMidiSection.
                    Project.MidiSection.Items.Clear();
                    // Only steps linked to a MIDI section are unlinked. Steps that point at other
                    // section types stay as they are.
                    foreach (var step in Project.Sentences.Items.Where(step => step.Section.Value != null && step.Section.Value.SectionType == SectionTypes.Midi))
                    { step.Section.Value = null; }
                    throw new Exception(ex.Message);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Midiファイルを再読込したときの規則
    /// </summary>
    internal class NY6Rule_MidiReloadSection : AbstractRule<string>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_MidiReloadSection(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse() { }
        #endregion
    }
    #endregion

    #region on value before changed

    /// <summary>
    /// 所属する音声セクションのファイルパスが訂正される前の規則
    /// </summary>
    internal class NY6Rule_BeforeVoiceSectionPathChanged : AbstractSectionRule<string, Voice_Section>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_BeforeVoiceSectionPathChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Only an existing, non-virtual file is checked. A missing path passes here and is
            // handled by the after-change rule.
            try
            {
                if (!Section.IsVirtualPath && File.Exists(Value))
                {
                    // IsDuplicatedFile returns the name of another voice section already using
                    // this file, or null. A non-null name refuses the change with E0000, which
                    // carries the path and that name.
                    string name = Project.VoiceSection.IsDuplicatedFile(Value, Section);
                    if (name != null) { throw new Exception(MessageFactory.GetMaessage(Quaneno.SpiEncoder.Core.Collection.ErrorCode.E0000, new object[] { Value, name })); }
                    // The chip-support check runs after the duplicate check, so a duplicate is
                    // reported as such even when the file is also unsupported.
                    EncodeFactory.IsSupportVoiceFile(Value, Project.Info.Chip.Value);
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }
        #endregion
    }

    /// <summary>
    /// 所属するユーザー定義セクションのファイルパスが訂正される前の規則
    /// </summary>
    internal class NY6Rule_BeforeUserDefinedSectionPathChanged : AbstractUserDefined_SectionRule<string, UserDefined_Section>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_BeforeUserDefinedSectionPathChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Same checks as the voice path rule, applied against the user-defined sections and
            // the user-defined file support test.
            try
            {
                if (!Section.IsVirtualPath && File.Exists(Value))
                {
                    string name = Project.UserDefinedSection.IsDuplicatedFile(Value, Section);
                    if (name != null) { throw new Exception(MessageFactory.GetMaessage(Quaneno.SpiEncoder.Core.Collection.ErrorCode.E0000, new object[] { Value, name })); }
                    // The support check runs only after the duplicate test has passed.
                    EncodeFactory.IsSupportUserDefinedFile(Value, false);
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }
        #endregion
    }

    /// <summary>
    /// 所属するアクションセクションのファイルパスが訂正される前の規則
    /// </summary>
    internal class NY6Rule_BeforeActionSectionPathChanged : AbstractActionSourceRule<string>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_BeforeActionSectionPathChanged(SpiEncoderProject project) : base(project) { }


        #endregion 
        #region Excuse

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Unlike the voice and user-defined checks, this one tests only File.Exists and does
            // not check IsVirtualPath.
            try
            {
                if (File.Exists(Value))
                {
                    // The proposed file is parsed once, and that same VioFile is used for both the
                    // duplicate test and the channel-label test.
                    VioFile vioFile = EncodeFactory.Read(Value);
                    //重複ファイルの検出
                    string name = Project.ActionSection.IsDuplicatedFile(ExValue, Value, vioFile);
                    // A non-null name means another action source already uses this file, so the
                    // change is refused with E0000 naming the path and that source.
                    if (name != null) { throw new Exception(MessageFactory.GetMaessage(Quaneno.SpiEncoder.Core.Collection.ErrorCode.E0000, new object[] { Value, name })); }

                    //動的に削除される可能性のあるチャンネルの検出
                    var hasChannelLabels = Project.ActionSection
                                                         .Items
                                                         .Where(section => Source.Equals(section.ActionSource) && !string.IsNullOrEmpty(section.ActionLabel))
                                                         .Select(section => section.ActionLabel)
                                                         .ToList();
                    // The count is of this source's section labels that still exist as a channel
                    // label in the new file. For example, labels [A, B, C] against channels [A, C]
                    // give 2, which differs from 3.
                    int falseCount = hasChannelLabels.Select(label => vioFile.Channels.Any(channel => channel.Label == label))
                                                     .Count(isok => isok);
                    // A missing label refuses the change with E0012 only when no
                    // ChangeActionSectionAction is set. With one set, labels that have disappeared
                    // are allowed through to the reload.
                    if (Project.ActionSection?.ChangeActionSectionAction == null && hasChannelLabels.Count != falseCount)
                    {
                        throw new Exception(MessageFactory.GetMaessage(Quaneno.SpiEncoder.Core.Collection.ErrorCode.E0012, new object[] { Value }));
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }
        #endregion
    }

    /// <summary>
    /// 所属する全音色ファイルのファイルパスが訂正される前の規則
    /// </summary>
    internal class NY6Rule_BeforeToneFileChanged : AbstractRule<string>
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="project">プロジェクト情報</param>
        public NY6Rule_BeforeToneFileChanged(SpiEncoderProject project) : base(project) { }
        #endregion

        #region Excuse 

        /// <summary>
        /// Excuse
        /// </summary>
        public override void Excuse()
        {
            // Applies the same acceptance test as NY6Rule_ToneFileChanged but changes nothing in
            // the project, so a bad path is refused before it is stored.
            try
            {
                // A virtual tone file path skips all checks.
                if (Project.ToneFile.IsVirtualPath) { return; }
                // An existing file must pass the chip-support check. A missing file with a
                // non-empty name is refused with E0002 unless it equals the Browse entry, and an
                // empty value is accepted.
                if (File.Exists(Value))
                { EncodeFactory.IsSupportToneFile(Value, Project.Info.Chip.Value, false); }
                else if (!string.IsNullOrEmpty(Value) && Value != Project.ToneFile.Browse)
                { throw new Exception(MessageFactory.GetMaessage(Quaneno.SpiEncoder.Core.Collection.ErrorCode.E0002, new object[] { Path.GetFileName(Value) })); }
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }
        #endregion
    }
    #endregion
}
