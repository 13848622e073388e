/*
 * Builds the rule table for this chip series. The constructor creates one rule instance per
 * project for initialization, IC recommendation, section reload and run-all. It registers
 * value-change rules in RuleTable_OnValueChange and one pre-change rule in
 * RuleTable_BeforeValueChange, each keyed by ItemType. The nested run-all rule replays the
 * registered value-change rules over the whole project in a fixed order, setting each rule's old
 * and new value to the current value so the data is brought back in line with the current options.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Rules;

namespace Quaneno.QTone.Core.Rules
{
    /// <summary>对 NYIDS2525系列 的规则管理器</summary>
    class RuleTable_NY2DA : Collection.RulesTable
    {
        #region V 重构
        
        /// <summary>初始化所使用的规则（通常使用用于配置页）</summary>
        public sealed override IRule InitializeRule { get; protected set; }

        /// <summary>系统当前选中的IC允许的功能列表~已经存在的数据</summary>
        public sealed override IRule ModifyRecommedIC { get; protected set; }

        /// <summary> 用于重新读取并制造项目范围的步长 </summary>
        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        /// <summary>处理所有规则以确保最后的数据是与所选择的物理选项相配合的</summary>
        public sealed override IRule RunAllRule { get; protected set; }

        #endregion

        /// <summary>
        /// RunAllRule is given this table and reads the dictionaries only when it runs, so entries
        /// registered after it is created are still used.
        /// </summary>
        public RuleTable_NY2DA(QToneProject project)
            : base(project)
        {
            /// Initialize Rule --------------------------------------->
            /// 初始化所使用的规则（通常使用用于配置页）
            InitializeRule = new NY2DARule_Initialize(project);
            /// Recommed IC Rule -------------------------------------->
            /// 系统当前选中的IC允许的功能列表~已经存在的数据
            ModifyRecommedIC = new NY2DARule_ModifyRecommedIC(project);
            /// 用于重新读取并制造项目范围的步长
            VoiceSectionReloadRule = new NY2DARule_ReloadSection(project);
            /// Run All Rule ------------------------------------------>
            /// 处理所有规则以确保最后的数据是与所选择的物理选项相配合的
            RunAllRule = new NY2DARule_RunAllRule(project, this);
            /// On Value Change Rule ---------------------------------->
            /// IC更改的时候产生对应的规则
            RuleTable_OnValueChange[ItemType.ICBody] = new NY2DARule_ICBody_Changed(project);
            /// IO更改的时候产生对应的规则
            RuleTable_OnValueChange[ItemType.PinIOMode] = new NY2DARule_IOMode_Changed(project);
            /// 当StandBy状态改变时产生的规则
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY2DARule_PowerOnPlay_Changed(project);
            /// 当内敛回路开关更改的时候产生的规则
            RuleTable_OnValueChange[ItemType.InternalFeedback] = new NY2DARule_InternalFeedback_Changed(project);
            /// 当输出模式更改时所处理的规则
            RuleTable_OnValueChange[ItemType.PinOutputType] = new NY2DARule_PIN_PinOutputType_Changed(project);
            /// 当检测[上拉/下拉]触发方式改变的时所负责的规则
            RuleTable_OnValueChange[ItemType.UH] = new NY2DARule_PIN_UH_Changed(project);
            /// 当MIDI数据源更改的时候产生的规则
            RuleTable_OnValueChange[ItemType.MidiSectionPath] = new NY2DARule_MidiSectionPath_Changed(project);
            /// 当控制台播放动作改变时产生的规则
            RuleTable_OnValueChange[ItemType.SectionMute] = new NY2DARule_SectionMute_Changed(project);
            /// 当项目播放节奏改变时产生的规则
            RuleTable_OnValueChange[ItemType.SectionPlayTempo] = new NY2DARule_SectionPlayTempo_Changed(project);
            /// 当步长内容更改时产生的规则
            RuleTable_OnValueChange[ItemType.StepSection] = new NY2DARule_StepSection_Changed(project);
            /// 当声音性质属性发生改变的时候产生的规则
            RuleTable_OnValueChange[ItemType.PatchSetting] = new NY2DARule_PatchSetting_Changed(project);
            /// 当音高内容编码是否使用音色内容时触发的规则
            RuleTable_OnValueChange[ItemType.Tone2PatchAsTone1] = new NY2DARule_Tone2PatchAsTone1_Changed(project);
            /// 当需要删除声音项目时产生的规则类
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY2DARule_RemoveSection(project);
            /// 当编码模式发生改变时要产生的动作。
            RuleTable_OnValueChange[ItemType.Channel] = new NY2DARule_Channel_Changed(project);
            /// 当MIDI文件路径发生更改时激发的规则
            RuleTable_BeforeValueChange[ItemType.MidiSectionPath] = new NY2DARule_Before_MidiSectionPath_Changed(project);
        }


        #region -<RuleTable_NY2DA>
        /// <summary>处理所有规则以确保最后的数据是与所选择的物理选项相配合的</summary>
        internal class NY2DARule_RunAllRule : IRule
        {
            #region ---------- 存储 ----------
            /// <summary>获取系统当前的改动控制器</summary>
            /// <value>获取 系统当前的改动控制器.</value>
            protected QToneProject Project {get;}
            /// <summary>获取当前的数据内容管理器</summary>
            /// <value>获取 当前的数据内容管理器.</value>
            protected Collection.RulesTable RuleTable {get;}
            #endregion


            #region ---------- 构造 ----------

            /// <summary>
            /// Keeps the project and the table; the rules themselves are looked up from the table
            /// each time Excuse runs.
            /// </summary>
            public NY2DARule_RunAllRule(QToneProject project, RuleTable_NY2DA ruleTable)
            {
                Project = project;
                RuleTable = ruleTable;
            }
            #endregion
            
            

            ///<summary>执行该Rule注解所说明的工作内容</summary>
            public void Excuse()
            {
                // Nothing is replayed unless the project option is an NY2Option.
                var option = Project.Option as NY2Option;
                if (option == null) return;

                // The IC rule runs first, so the ROM size and the channel and patch options it
                // sets are in place before the pin and section rules run.
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody],
                    (RuleOption<ICBody>)Project.Chip);
                // IO mode is replayed for every pin before PowerOnPlay and InternalFeedback, and
                // output types are replayed after them.
                foreach (var pin in Project.Pins)
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode],
                        (RuleOption<PinIoModeType>)pin.Value.IO, pin.Key);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay],
                    (RuleOption<SwitchType>)option.PowerOnPlay);
                RunRule(RuleTable.RuleTable_OnValueChange[ItemType.InternalFeedback],
                    (RuleOption<SwitchType>)option.InternalFeedback);
                foreach(var pin in Project.Pins)
                {
                    // Pins that are not an NY2Pin are skipped here, because the output type is
                    // read from NY2Pin.OutputOption.
                    var nypin = pin.Value as NY2Pin;
                    if(nypin != null)
                        RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType],
                            (RuleOption<PinOutputType>)nypin.OutputOption.OutputType, pin.Key);
                }
                foreach (var step in Project.MidiSection.Items.OfType<NY2MidiSection>())
                {
                    // PlayTempo is saved before the path rule and written back after Wait. This
                    // way the tempo rule replays the value the section had before its path was
                    // reprocessed.
                    var pt = step.PlayTempo.Value;
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MidiSectionPath],
                    (RuleOption<string>)step.Path, step);
                    step.Wait();
                    step.PlayTempo.Value = pt;
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionPlayTempo],
                        (RuleOption<PlayTempo>)step.PlayTempo, step);
                }
                // Mute sections replay the mute rule and then the tempo rule, with no wait between
                // them.
                foreach (var step in Project.MuteSection.Items.OfType<NY2MuteSection>())
                {
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionMute],
                      (RuleOption<int>)step.Mute, step);
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SectionPlayTempo],
                        (RuleOption<PlayTempo>)step.PlayTempo, step);
                }
                // Steps are taken from every table of Project.Sentences, flattened with
                // SelectMany.
                foreach (var step in Project.Sentences.Items.SelectMany(sentences => sentences.Value))
                {
                    RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection],
                        (RuleOption<NY2Section>)step.Section, step);
                }
            }
            #region -<-> 工具函数
            /// <summary>
            /// Each RunRule overload casts the rule to the matching abstract type and does nothing
            /// when the cast fails, so a mismatched registration is silently skipped. Value and
            /// ExValue are both set to the option's current value, so the rule sees no change
            /// between old and new; for example, a pin whose output type is Type_1 is replayed with
            /// Type_1 as both.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option)
            {
                var abrule = rule as AbstractRule<T>;
                if (abrule != null)
                {
                    abrule.Value = option.Value;
                    abrule.ExValue = option.Value;
                    abrule.Option = option;
                    abrule.Excuse();
                }
            }
            /// <summary>
            /// Works like the plain overload, but also sets the pin the rule applies to before
            /// Excuse, so the rule can look that pin up in Project.Pins.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
            {
                var abrule = rule as AbstractPinRule<T>;
                if (abrule != null)
                {
                    abrule.Value = option.Value;
                    abrule.ExValue = option.Value;
                    abrule.Option = option;
                    abrule.Pin = pinType;
                    abrule.Excuse();
                }
            }
            /// <summary>
            /// Used for MIDI and mute sections; the section is set before Excuse, which reads it as
            /// Section.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, NY2Section section)
            {
                var abrule = rule as AbstractSectionRule<T>;
                if (abrule != null)
                {
                    abrule.Value = option.Value;
                    abrule.ExValue = option.Value;
                    abrule.Option = option;
                    abrule.Section = section;
                    abrule.Excuse();
                }
            }
            /// <summary>
            /// Used for sentence steps; Step is set before Excuse so the step rule works on that
            /// step.
            /// </summary>
            private void RunRule<T>(IRule rule, RuleOption<T> option, NY2Step step)
            {
                var abrule = rule as AbstractStepRule<T>;
                if (abrule != null)
                {
                    abrule.Value = option.Value;
                    abrule.ExValue = option.Value;
                    abrule.Option = option;
                    abrule.Step = step;
                    abrule.Excuse();
                }
            }
            #endregion
        }
        
        #endregion
    }
}
