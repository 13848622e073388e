/*
 * Per-chip table that maps project events to rules. A subclass fills the reload-rule properties
 * and two dictionaries keyed by ItemType, one for checks before a value changes and one for work
 * after it changes. Lookups fall back to a NullRule for unmapped items, so callers can run the
 * result without a null check. InitializeRule resets the project's info, every section collection,
 * the sentences and the tone file, then reruns the section function rule.
 */
using Quaneno.Audio;
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.Tools;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Core.Rules
{
    /// <summary>
    /// 規則表
    /// </summary>
    public abstract class RulesTable
    {
        /// <summary>
        /// 當Section路徑更改完畢後執行此規則，
        /// </summary>
        public abstract IRule VoiceSectionsReloadRule { get; protected set; }
        /// <summary>
        /// 當Section路徑更改完畢後執行此規則，
        /// </summary>
        public abstract IRule MidiSectionsReloadRule { get; protected set; }
        /// <summary>
        /// 當音調路徑更改完畢後執行此規則，
        /// </summary>
        public abstract IRule ToneFileReloadRule { get; protected set; }
        /// <summary>
        /// 當UserDefinedSection路徑更改完畢後執行此規則，
        /// </summary>
        public abstract IRule UserDefinedSectionsReloadRule { get; protected set; }
        /// <summary>
        /// 當CyberonVoiceRecognitionSection路徑更改完畢後執行此規則，
        /// </summary>
        public abstract IRule CyberonVoiceRecognitionsSectionReloadRule { get; protected set; }
        /// <summary>
        /// 當ActionSection路徑更改完畢後執行此規則，
        /// </summary>
        public abstract IRule ActionSectionsReloadRule { get; protected set; }
        /// <summary>
        /// 當LEDStripSection路徑更改完畢後執行此規則
        /// </summary>
        public abstract IRule LEDStripSectionReloadRule { get; protected set; }
        /// <summary>
        /// 當UserDefinedSection路徑更改完畢後執行此規則，
        /// </summary>
        public abstract IRule UserDefinedSectionReloadRule { get; protected set; }
        /// <summary>
        /// 值改變時所有觸發的事件
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_OnValueChange { get; }
        /// <summary>
        /// 值改變前所有觸發的事件
        /// </summary>
        protected Dictionary<ItemType, IRule> RuleTable_BeforeValueChange { get; }
        /// <summary>
        /// 處理的檔案
        /// </summary>
        protected SpiEncoderProject Project { get; private set; }
        /// <summary>
        /// 初始化<see cref="SpiEncoderProject"/>的規則
        /// </summary>
        /// <value>初始化<see cref="SpiEncoderProject"/>的規則</value>
        /// <remarks>
        /// 重設以下項目至預設狀態<br/>
        /// SpiEncoderInfo、Voice Section、Midi Section、ActionSection、UserDefinedSection、CyberonVoiceRecognitionSection、Tone File、台詞
        /// </remarks>
        public IRule InitializeRule { get; protected set; }
        /// <summary>
        /// 初始化<see cref="RulesTable"/>的建構式
        /// </summary>
        /// <param name="project">處理的檔案</param>
        protected RulesTable(SpiEncoderProject project)
        {
            // Both dictionaries start empty. Only a subclass constructor fills them, through the
            // protected getters.
            this.Project = project;
            this.RuleTable_OnValueChange = new Dictionary<ItemType, IRule>();
            this.RuleTable_BeforeValueChange = new Dictionary<ItemType, IRule>();
            // The initialize rule is the same for every chip, so the base class creates it instead
            // of each subclass.
            this.InitializeRule = new GlobalRule_Initialize(project);
        }
        /// <summary>
        /// 取得當值改變時要處理的事件
        /// </summary>
        /// <param name="item">來源的Item</param>
        /// <returns>此值改變時的規則</returns>
        internal IRule GetOnValueChangeRule(ItemType item)
        {
            // An unmapped item gets a new NullRule on every call, and nothing is stored for it in
            // the dictionary.
            if (!this.RuleTable_OnValueChange.ContainsKey(item)) return new NullRule();
            return this.RuleTable_OnValueChange[item];
        }
        /// <summary>
        /// 取得當值改變之前要處理的事件
        /// </summary>
        /// <remarks>通常進行檢查作業</remarks>
        /// <param name="item">來源的Item</param>
        /// <returns>此值改變時的規則</returns>
        internal IRule GetBeforeValueChangeRule(ItemType item)
        {
            // Same lookup as the on-change table, against the before-change dictionary.
            if (!this.RuleTable_BeforeValueChange.ContainsKey(item)) return new NullRule();
            return this.RuleTable_BeforeValueChange[item];
        }       
        /// <summary>
        /// 初始化檔案的全域規則
        /// </summary>
        class GlobalRule_Initialize : IRule
        {
            /// <summary>
            /// Holds the project the rule resets, fixed once in the constructor.
            /// </summary>
            SpiEncoderProject Project { get; }
            /// <summary>
            /// 初始化檔案的全域規則的建構式
            /// </summary>
            /// <param name="project">需處理的檔案</param>
            public GlobalRule_Initialize(SpiEncoderProject project)
            {
                this.Project = project;
            }

            /// <summary>
            /// 執行函式
            /// </summary>
            public void Excuse()
            {
                // Info is reset first, then each section collection, the sentences and the tone
                // file.
                Project.Info.Initialize();
                Project.VoiceSection.Initialize();
                Project.MidiSection.Initialize();
                Project.ActionSection.Initialize();
                Project.UserDefinedSection.Initialize();
                Project.CyberonVoiceRecognitionSection.Initialize();
                Project.RecordSection.Initialize();
                Project.VoiceTagSection.Initialize();
                Project.LEDStringSection.Initialize();
                Project.LEDStripSection.Initialize();
                Project.Sentences.Initialize();
                Project.ToneFile.Initialization();
                // SectionFunctionRule runs last, after every collection it reads has been reset to
                // its default state.
                GlobalRule.SectionFunctionRule(Project);
            }
        }
    }
}
