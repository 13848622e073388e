/*
 * Sets up the rules for the NY3LA variant, the only table here reporting a single section table.
 * The wiring matches the other tables: four fixed rules, then ItemType-keyed rules for after a
 * value changes, then one before-change rule for the section path. The item kinds differ from the
 * others. It maps PWM toggle, loop, play speed, mute, VDD and noise-trigger kinds. It maps none of
 * the motor-recover, SC, LVR, one-wire or sentence-type kinds.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;


namespace Quaneno.QSpeech.Core
{
    internal class RuleTable_NY3LA : RulesTable
    {
        /// <summary>
        /// A sealed override with a protected setter, filled in the constructor. The other fixed
        /// slots below follow the same pattern.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        public sealed override IRule ModifyRecommedIC { get; protected set; }

        /// <summary>
        /// Returns the constant 1, the only value below 2 among these tables.
        /// </summary>
        public override int SectionTableCount => 1;

        public sealed override IRule NewRule { get; protected set; }
        public sealed override IRule RunAllRule { get; protected set; }


        /// <summary>
        /// The base constructor runs first, so the rule tables indexed below already exist. Every
        /// rule shares this project.
        /// </summary>
        public RuleTable_NY3LA(QSpeechProject project) : base(project)
        {
            InitializeRule = new NY3LARule_Initialize(project);
            ModifyRecommedIC = new NY3LARule_ModifyRecommedIC(project);
            VoiceSectionReloadRule = new NY3LARule_ReloadSection(project);
            // RunAllRule receives this table before any value-change entry is added. A lookup it
            // made during its own construction would find the table empty.
            RunAllRule = new NY3LARule_RunAllRule(project, this);

            RuleTable_OnValueChange[ItemType.ICBody] = new NY3LARule_ICBodyChanged(project);
            RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3LARule_PIN_IOModeChanged(project);
            RuleTable_OnValueChange[ItemType.UH] = new NY3LARule_UHChanged(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3LARule_PowerOnPlayChanged(project);
            // PowerOnPlay, PowerOnLoop and POPInterrupt are three separate keys. Each has its own
            // rule.
            RuleTable_OnValueChange[ItemType.PowerOnLoop] = new NY3LARule_PowerOnLoopChanged(project);
            RuleTable_OnValueChange[ItemType.POPInterrupt] = new NY3LARule_POPInterrupt(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3LARule_SectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3LARule_SectionPlaySpeedChanged(project);
            RuleTable_OnValueChange[ItemType.SectionMute] = new NY3LARule_SectionMuteChanged(project);
            RuleTable_OnValueChange[ItemType.VDD] = new NY3LARule_VDDChanged(project);
            RuleTable_OnValueChange[ItemType.PinOutputType] = new NY3LARule_PIN_OutputTypeChanged(project);
            RuleTable_OnValueChange[ItemType.PinNoiseTrigger] = new NY3LARule_NoiseTriggerChanged(project);
            RuleTable_OnValueChange[ItemType.Factor] = new NY3LARule_SectionFactorChanged(project);
            RuleTable_OnValueChange[ItemType.Sentence] = new NY3LARule_SentenceChange(project);
            // The PWM toggle, its key and its debounce each map to their own rule classes. These
            // are separate from the general Toggle and PIN_Debounce rules further down.
            RuleTable_OnValueChange[ItemType.PWMToggle] = new NY3LARule_PWMOnOffChanged(project);
            RuleTable_OnValueChange[ItemType.PWMToggleKey] = new NY3LARule_PWMOnOffKeyChanged(project);
            RuleTable_OnValueChange[ItemType.PWMToggleDebounce] = new NY3LARule_PWMDebounceChanged(project);
            RuleTable_OnValueChange[ItemType.Toggle] = new NY3LARule_ToggleOnOffChanged(project);
            // EdgeLoop, LoopOnOff and LoopEnd are distinct keys, each with its own rule.
            RuleTable_OnValueChange[ItemType.EdgeLoop] = new NY3LARule_EdgeLoopChanged(project);
            RuleTable_OnValueChange[ItemType.LoopOnOff] = new NY3LARule_LoopOnOffChanged(project);
            RuleTable_OnValueChange[ItemType.LoopEnd] = new NY3LARule_LoopEndChanged(project);
            // PlaySpeed is a different key from SectionPlaySpeed above and has its own rule class.
            RuleTable_OnValueChange[ItemType.PlaySpeed] = new NY3LARule_PlaySpeedChanged(project);
            RuleTable_OnValueChange[ItemType.StepSection] = new NY3LARule_StepSectionChanged(project);
            RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY3LARule_PIN_TriggerFunctionChanged(project);
            RuleTable_OnValueChange[ItemType.PIN_Debounce] = new NY3LARule_PIN_DeounceChanged(project);
            // Section removal is routed through the value-change table under
            // ItemType.RemoveSection, like an ordinary value change.
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3LARule_RemoveSection(project);

            //before
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3LARule_BeforeSectionPathChanged(project);
        }

    }
}
