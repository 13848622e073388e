/*
 * Chip rule table filled with NX1 rules. The constructor creates one rule instance for each reload
 * property and each registered ItemType. Every instance is bound to the same project and reused
 * for each later event. Most path items, plus VRAdapt and ToneFile, appear in both dictionaries:
 * the before-change rule can refuse the value, and the on-change rule updates the section
 * afterwards. MidiSectionPath is registered only in the before-change table, so after a MIDI path
 * changes the lookup returns a NullRule.
 */
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Audio.Encode;
using Quaneno.Audio;
using Quaneno.QFile;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// NX1新規則表
    /// </summary>
    class RulesTable_NX1 : RulesTable
    {
        /// <summary>
        /// 當Section路徑更改完畢後執行此規則，
        /// </summary>
        public sealed override IRule VoiceSectionsReloadRule { get; protected set; }
        /// <summary>
        /// 當Section路徑更改完畢後執行此規則，
        /// </summary>
        public sealed override IRule MidiSectionsReloadRule { get; protected set; }
        /// <summary>
        /// 當音調路徑更改完畢後執行此規則，
        /// </summary>
        public sealed override IRule ToneFileReloadRule { get; protected set; }
        /// <summary>
        /// 當UserDefinedSection路徑更改完畢後執行此規則，
        /// </summary>
        public sealed override IRule UserDefinedSectionsReloadRule { get; protected set; }
        /// <summary>
        /// 當CyberonVoiceRecognitionSection路徑更改完畢後執行此規則，
        /// </summary>
        public sealed override IRule CyberonVoiceRecognitionsSectionReloadRule { get; protected set; }
        /// <summary>
        /// 當ActionSection路徑更改完畢後執行此規則，
        /// </summary>
        public sealed override IRule ActionSectionsReloadRule { get; protected set; }
        /// <summary>
        /// 當UserDefinedSection路徑更改完畢後執行此規則，
        /// </summary>
        public sealed override IRule UserDefinedSectionReloadRule { get; protected set; }
        /// <summary>
        /// 當LEDStripSection路徑更改完畢後執行此規則
        /// </summary>
        public sealed override IRule LEDStripSectionReloadRule { get; protected set; }
        /// <summary>
        /// NX1新規則表的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        public RulesTable_NX1(SpiEncoderProject project) : base(project)
        {
            // Reload rules are separate properties, not dictionary entries, so they are reached
            // directly rather than through an ItemType lookup.
            this.VoiceSectionsReloadRule = new NX1Rule_VoiceReloadSection(project);
            // The MIDI reload rule is set here even though no on-change rule is registered for
            // MIDI paths.
            this.MidiSectionsReloadRule = new NX1Rule_MidiReloadSection(project);
            // The plural rule loops over every data section, using the same single-section logic
            // as the next property.
            this.UserDefinedSectionsReloadRule = new NX1Rule_UserDefinedReloadSections(project);
            // This instance handles one data section, whichever one its Section property points at
            // when it runs.
            this.UserDefinedSectionReloadRule = new NX1Rule_UserDefinedReloadSection(project);
            // Reloads every speech recognition section whose file timestamp has changed.
            this.CyberonVoiceRecognitionsSectionReloadRule = new NX1Rule_CyberonVoiceRecognitionReloadSection(project);
            // The tone file reload rule is bound here like the others, one instance shared for the
            // life of this table.
            this.ToneFileReloadRule = new NX1Rule_ToneFileReloadSection(project);
            // The action sections reload rule is set alongside the rest, so no reload property is
            // left unset.
            this.ActionSectionsReloadRule = new NX1Rule_ActionReloadSection(project);
            // LED strip sections are reloaded by the same timestamp comparison as the other reload
            // rules.
            this.LEDStripSectionReloadRule = new NX1Rule_LEDStripReloadSection(project);
            //ICBODY改變
            this.RuleTable_OnValueChange[ItemType.ICBody] = new NX1Rule_ICBodyChange(project);
            //當聲控Section路徑更改完畢後執行此規則
            this.RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NX1Rule_VoiceSectionPathChanged(project);
            //當動作Section路徑更改完畢後執行此規則
            this.RuleTable_OnValueChange[ItemType.ActionSectionPath] = new NX1Rule_ActionSectionPathChanged(project);
            //當刪除Section時
            this.RuleTable_OnValueChange[ItemType.RemoveSection] = new NX1Rule_RemoveSection(project);
            //演算法更改時
            this.RuleTable_OnValueChange[ItemType.Algorithm] = new NX1Rule_SectionAlgorithmChanged(project);
            //RAMCodec降噪功能更變時
            this.RuleTable_OnValueChange[ItemType.NoiseFilter] = new NX1Rule_SectionNoiseFilterChanged(project);
            //MARK時
            this.RuleTable_OnValueChange[ItemType.Mark] = new NX1Rule_SectionMarkChanged(project);
            //優化器時
            this.RuleTable_OnValueChange[ItemType.Optimizer] = new NX1Rule_SectionOptimizerChanged(project);
            //Factor更改時
            this.RuleTable_OnValueChange[ItemType.FactorNX1] = new NX1Rule_SectionFactorChanged(project);
            //子頻位元率更改時
            this.RuleTable_OnValueChange[ItemType.BitRate] = new NX1Rule_SectionSubbandBitRateChanged(project);
            //子頻頻寬更改時
            this.RuleTable_OnValueChange[ItemType.Bandwidth] = new NX1Rule_SectionSubbandBandwidthChanged(project);
            //循環播放更改時
            this.RuleTable_OnValueChange[ItemType.PlayLoop] = new NX1Rule_SectionPlayLoopChanged(project);
            //QIO編號更改時
            this.RuleTable_OnValueChange[ItemType.QIONumber] = new NX1Rule_SectionQIONumberChanged(project);
            //當Tone File路徑更改完畢後執行此規則
            this.RuleTable_OnValueChange[ItemType.ToneFile] = new NX1Rule_ToneFileChanged(project);
            //當Data路徑更改完畢後執行此規則
            this.RuleTable_OnValueChange[ItemType.UserDefinedSectionPath] = new NX1Rule_UserDefinedSectionPathChanged(project);
            //當聲控辨識正音檔路徑更改完畢後執行此規則
            this.RuleTable_OnValueChange[ItemType.CyberonVoiceRecognitionSectionPath] = new NX1Rule_CyberonVoiceRecognitionSectionPathChanged(project);
            //當LED字串表路徑更改完畢後執行此規則
            this.RuleTable_OnValueChange[ItemType.LEDStringSectionPath] = new NX1Rule_LEDStringSectionPathChanged(project);
            //當Resource保留區路徑更改完畢後執行此規則
            this.RuleTable_OnValueChange[ItemType.ReservedSectionPath] = new NX1Rule_ReservedSectionPathChanged(project);
            //當路徑更改完畢後執行此規則
            this.RuleTable_OnValueChange[ItemType.LEDStripSectionPath] = new NX1Rule_LEDStripSectionPathChanged(project);
            //當VRAdapt設定更改時
            this.RuleTable_OnValueChange[ItemType.VRAdapt] = new NX1Rule_VRAdaptChanged(project);
            //當Demo版聲音輸出設定更改時
            this.RuleTable_OnValueChange[ItemType.DemoVoiceOutput] = new NX1Rule_DemoVoiceOutputChanged(project);
            // The dictionary indexer adds or replaces an entry, so assigning the same ItemType
            // twice would keep only the later rule.
            this.RuleTable_OnValueChange[ItemType.N25QSeriesOnly] = new NX1Rule_N25QSeriesOnlyChanged(project);
            //當Demo版電壓設定更換時
            this.RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new NX1Rule_DemoVoltageSupplyChanged(project);
            //當DemoBody改變時
            this.RuleTable_OnValueChange[ItemType.DemoBody] = new NX1Rule_DemoBodyChanged(project);
            //當匯出Format改變時
            this.RuleTable_OnValueChange[ItemType.Format] = new NX1Rule_FormatChanged(project);
            //當FileColorOrder時
            this.RuleTable_OnValueChange[ItemType.FileColorOrder] = new NX1Rule_FileColorOrderChanged(project);
            //各區Padding改變時
            this.RuleTable_OnValueChange[ItemType.VoiceSectionPadding] = new NX1Rule_VoiceSectionPaddingChanged(project);
            // Each section kind has its own padding item, so a padding change is handled only for
            // the kind it belongs to.
            this.RuleTable_OnValueChange[ItemType.MidiSectionPadding] = new NX1Rule_MidiSectionPaddingChanged(project);
            // Action section padding gets its own rule instance, separate from the voice and MIDI
            // ones.
            this.RuleTable_OnValueChange[ItemType.ActionSectionPadding] = new NX1Rule_ActionSectionPaddingChanged(project);
            // LED strip and speech recognition padding are registered here too, so every padding
            // item has a rule.
            this.RuleTable_OnValueChange[ItemType.LEDStripSectionPadding] = new NX1Rule_LEDStripSectionPaddingChanged(project);
            // The speech recognition padding item is mapped to its own rule instance.
            this.RuleTable_OnValueChange[ItemType.CyberonVoiceRecognitionSectionPadding] = new NX1Rule_CyberonVoiceRecognitionSectionPaddingChanged(project);
            // User-defined padding is the last on-change entry. The before-change entries follow.
            this.RuleTable_OnValueChange[ItemType.UserDefinedSectionPadding] = new NX1Rule_UserDefinedSectionPaddingChanged(project);
            //當聲控Section路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NX1Rule_BeforeVoiceSectionPathChanged(project);
            //當MIDI Section路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.MidiSectionPath] = new NX1Rule_BeforeMidiSectionPathChanged(project);
            //當動作Section路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.ActionSectionPath] = new NX1Rule_BeforeActionSectionPathChanged(project);
            //當Data路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.UserDefinedSectionPath] = new NX1Rule_BeforeResourceSectionPathChanged(project);
            //當聲控辨識正音檔路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.CyberonVoiceRecognitionSectionPath] = new NX1Rule_BeforeCyberonVoiceRecognitionSectionPathChanged(project);
            //當LED字串表路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.LEDStringSectionPath] = new NX1Rule_BeforeLEDStringSectionPathChanged(project);
            //當LED燈條檔路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.LEDStripSectionPath] = new NX1Rule_BeforeLEDStripSectionPathChanged(project);
            //當保留區路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.ReservedSectionPath] = new NX1Rule_BeforeReservedSectionPathChanged(project);
            //當VRAdapt設定即將更改時
            this.RuleTable_BeforeValueChange[ItemType.VRAdapt] = new NX1Rule_BeforeVRAdaptChanged(project);
            //當Tone File路徑即將更改時觸發此規則
            this.RuleTable_BeforeValueChange[ItemType.ToneFile] = new NX1Rule_BeforeToneFileChanged(project);
        }
    }
}
