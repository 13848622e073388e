/*
 * Builds the NY2CA rule table: each ItemType key is bound to the rule object that runs when that
 * item changes, and two section-path items also get before-change rules. Four fixed rules cover
 * initialization, recommended IC, voice-section reload and a run-all pass. Many _2nd and page-2
 * keys point at the same instance as their first counterpart, so the Value, Option and context
 * fields of one object are overwritten by whichever key fires last. NY2CARule_RunAllRule replays
 * the table over the whole project in a fixed order: chip, pin I/O modes, MIDI and voice sections,
 * option switches and keys, pin output types and trigger functions, then every step of both
 * sentence tables.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core.Collection;

namespace Quaneno.QTone.Core.Rules
{
    internal class RuleTable_NY2CA : RulesTable
    {
        /// <summary>
        /// The four fixed rules are sealed overrides with protected setters, assigned once in the
        /// constructor.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule ModifyRecommedIC { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        public sealed override IRule RunAllRule { get; protected set; }

        /// <summary>
        /// Every rule object is created here with the same project, so the table is bound to that
        /// one project.
        /// </summary>
        public RuleTable_NY2CA( QToneProject project ) : base( project )
        {
            InitializeRule = new NY2CARule_Initialize( project );
            ModifyRecommedIC = new NY2CARule_ModifyRecommedIC( project );
            VoiceSectionReloadRule = new NY2CARule_ReloadSection( project );
            // The run-all rule gets this table so it can fetch and invoke the per-item rules
            // registered below.
            RunAllRule = new NY2CARule_RunAllRule( project, this );

            RuleTable_OnValueChange[ ItemType.ICBody ] = new NY2CARule_ICBody_Changed( project );
            RuleTable_OnValueChange[ ItemType.PinIOMode ] = new NY2CARule_PIN_IOMode_Changed( project );
            RuleTable_OnValueChange[ ItemType.UH ] = new NY2CARule_PIN_UH_Changed( project );

            RuleTable_OnValueChange[ ItemType.PowerOnPlay ] = new NY2CARule_PowerOnPlay_Changed( project );

            RuleTable_OnValueChange[ ItemType.InternalFeedback ] = new NY2CARule_InternalFeedback_Changed( project );
            RuleTable_OnValueChange[ ItemType.InternalFeedbackKey ] = new NY2CARule_InternalFeedback_Key_Changed( project );
            // A _2nd key is bound to the existing instance, not a new one, so both keys reach one
            // shared rule object.
            RuleTable_OnValueChange[ ItemType.InternalFeedback_2nd ] = RuleTable_OnValueChange[ ItemType.InternalFeedback ];
            RuleTable_OnValueChange[ ItemType.InternalFeedbackKey_2nd ] = RuleTable_OnValueChange[ ItemType.InternalFeedbackKey ];

            RuleTable_OnValueChange[ ItemType.VoiceSelect ] = new NY2CARule_VoiceSelect_Changed( project );
            RuleTable_OnValueChange[ ItemType.VoiceSelect_2nd ] = RuleTable_OnValueChange[ ItemType.VoiceSelect ];
            RuleTable_OnValueChange[ ItemType.AlarmSnooze ] = new NY2CARule_AlarmSnooze_Changed( project );
            RuleTable_OnValueChange[ ItemType.AlarmSnoozeKey ] = new NY2CARule_AlarmSnooze_Key_Changed( project );
            RuleTable_OnValueChange[ ItemType.PinOutputType ] = new NY2CARule_PIN_PinOutputType_Changed( project );
            RuleTable_OnValueChange[ ItemType.LevelSequential ] = new NY2CARule_LevelSequential_Changed( project );
            RuleTable_OnValueChange[ ItemType.LevelSequential_2nd ] = RuleTable_OnValueChange[ ItemType.LevelSequential ];

            RuleTable_OnValueChange[ ItemType.Toggle ] = new NY2CARule_Toggle_Changed( project );
            RuleTable_OnValueChange[ ItemType.Toggle_2nd ] = RuleTable_OnValueChange[ ItemType.Toggle ];

            RuleTable_OnValueChange[ ItemType.EdgeLoop ] = new NY2CARule_EdgeLoop_Changed( project );
            RuleTable_OnValueChange[ ItemType.EdgeLoop_2nd ] = RuleTable_OnValueChange[ ItemType.EdgeLoop ];

            RuleTable_OnValueChange[ ItemType.ToggleKey ] = new NY2CARule_Toggle_Key_Changed( project );
            RuleTable_OnValueChange[ ItemType.ToggleKey_2nd ] = RuleTable_OnValueChange[ ItemType.ToggleKey ];

            RuleTable_OnValueChange[ ItemType.TriggerFunction ] = new NY2CARule_PIN_TriggerFunction_Changed( project );
            RuleTable_OnValueChange[ ItemType.VoiceSectionPath ] = new NY2CARule_VoiceSectionPath_Changed( project );
            RuleTable_OnValueChange[ ItemType.Factor ] = new NY2CARule_Factor_Changed( project );

            RuleTable_OnValueChange[ ItemType.MidiSectionPath ] = new NY2CARule_MidiSectionPath_Changed( project );
            RuleTable_OnValueChange[ ItemType.SectionPlayTempo ] = new NY2CARule_SectionPlayTempo_Changed( project );

            RuleTable_OnValueChange[ ItemType.StepSection ] = new NY2CARule_StepSection_Changed( project );
            RuleTable_OnValueChange[ ItemType.PatchSetting ] = new NY2CARule_PatchSetting_Changed( project );
            RuleTable_OnValueChange[ ItemType.Tone2PatchAsTone1 ] = new NY2CARule_Tone2PatchAsTone1_Changed( project );

            RuleTable_OnValueChange[ ItemType.RemoveSection ] = new NY2CARule_RemoveSection( project );
            RuleTable_OnValueChange[ ItemType.SectionPlaySpeed ] = new NY2CARule_SectionPlaySpeedChanged( project );

            RuleTable_OnValueChange[ ItemType.Sentence ] = new NY2CARule_Sentence_Changed( project );
            // Page-2 sentence changes use the very same rule object as page-1 sentence changes.
            RuleTable_OnValueChange[ ItemType.Sentence_Page2 ] = RuleTable_OnValueChange[ ItemType.Sentence ];
            RuleTable_OnValueChange[ ItemType.SentenceRange ] = new NY2CARule_Sentence_Range_Changed( project );
            RuleTable_OnValueChange[ ItemType.SentenceType ] = new NY2CARule_Sentence_Type_Changed( project );
            RuleTable_OnValueChange[ ItemType.SentenceType_2nd ] = RuleTable_OnValueChange[ ItemType.SentenceType ];

            // Unlike the shared _2nd entries, the two motor recover items get separate instances
            // of the same rule type.
            RuleTable_OnValueChange[ ItemType.MotorRecover1 ] = new NY2CARule_MotorRecover_Changed( project );
            RuleTable_OnValueChange[ ItemType.MotorRecover2 ] = new NY2CARule_MotorRecover_Changed( project );
            RuleTable_OnValueChange[ ItemType.MotorRecover1_SeneorInput ] = new NY2CARule_MotorRecover_SeneorInput_Changed( project );

            RuleTable_OnValueChange[ ItemType.ModeSwitch ] = new NY2CARule_ModeSwitch_Changed( project );
            RuleTable_OnValueChange[ ItemType.ModeSwitchInput ] = new NY2CARule_ModeSwitch_Key_Changed( project );

            RuleTable_OnValueChange[ ItemType.LoopOnOff ] = new NY2CARule_LoopOnOff_Changed( project );
            RuleTable_OnValueChange[ ItemType.LoopOnOff_2nd ] = RuleTable_OnValueChange[ ItemType.LoopOnOff ];
            RuleTable_OnValueChange[ ItemType.LoopEnd ] = new NY2CARule_LoopEnd_Changed( project );
            RuleTable_OnValueChange[ ItemType.LoopEnd_2nd ] = RuleTable_OnValueChange[ ItemType.LoopEnd ];
            RuleTable_OnValueChange[ ItemType.MatrixCombination ] = new NY2CARule_MatrixCombination_Changed( project );

            // Only the voice and MIDI section path items have entries in the before-change table.
            RuleTable_BeforeValueChange[ ItemType.VoiceSectionPath ] = new NY2CARule_Before_VoiceSectionPath_Changed( project );
            RuleTable_BeforeValueChange[ ItemType.MidiSectionPath ] = new NY2CARule_Before_MidiSectionPath_Changed( project );
        }

        #region Class NY2CARule_RunAllRule

        /// <summary>
        /// Re-applies the registered rules to the project's current values; each call passes the
        /// current value as both Value and ExValue.
        /// </summary>
        internal class NY2CARule_RunAllRule : IRule
        {
            protected QToneProject Project { get; }
            protected RulesTable RuleTable { get; }

            public NY2CARule_RunAllRule( QToneProject project, RuleTable_NY2CA ruleTable )
            {
                Project = project;
                RuleTable = ruleTable;
            }

            public void Excuse()
            {
                var defaultOption = Project.Option as NY2Option;
                // Without an NY2Option nothing runs at all, including the chip and pin rules that
                // come before any option rule.
                if ( defaultOption == null )
                {
                    return;
                }

                // The chip rule runs first, then the I/O mode rule once for each pin, keyed by its
                // PinType.
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.ICBody ], (RuleOption<ICBody>)Project.Chip );

                foreach ( var item in Project.Pins )
                {
                    RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.PinIOMode ], (RuleOption<PinIoModeType>)item.Value.IO, item.Key );
                }

                foreach ( var item in Project.MidiSection.Items.OfType<NY2MidiSection>() )
                {
                    // The tempo is saved before the path rule runs and written back after
                    // item.Wait(), so the section keeps the tempo it had; the tempo rule then runs
                    // with that restored value.
                    var playTempoBackup = item.PlayTempo.Value;
                    RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.MidiSectionPath ], (RuleOption<string>)item.Path, item );
                    item.Wait();

                    item.PlayTempo.Value = playTempoBackup;
                    RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.SectionPlayTempo ], (RuleOption<PlayTempo>)item.PlayTempo, item );
                }

                foreach ( var item in Project.VoiceSection.Items.OfType<NY2VoiceSection>() )
                {
                    // Voice sections with a null or empty path are skipped. Unlike the MIDI loop,
                    // no play-speed rule runs after PlaySpeed is restored.
                    if ( string.IsNullOrEmpty( item.Path.Value ) )
                    {
                        continue;
                    }

                    var playSpeedBackup = item.PlaySpeed.Value;
                    RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.VoiceSectionPath ], (RuleOption<string>)item.Path, item );
                    item.Wait();

                    item.PlaySpeed.Value = playSpeedBackup;
                }

                // Option rules run in a fixed order, and each switch is followed by its key or
                // input pin where it has one, e.g. AlarmSnooze then AlarmSnooze.Key.
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.PowerOnPlay ], (RuleOption<SwitchType>)defaultOption.PowerOnPlay );

                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.MatrixCombination ], (RuleOption<MatrixCombinationType>)defaultOption.MatrixCombination );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.AlarmSnooze ], (RuleOption<SwitchType>)defaultOption.AlarmSnooze );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.AlarmSnoozeKey ], (RuleOption<PinType>)defaultOption.AlarmSnooze.Key );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.ModeSwitch ], (RuleOption<SwitchType>)defaultOption.ModeSwitch );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.ModeSwitchInput ], (RuleOption<PinType>)defaultOption.ModeSwitch.Key );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.MotorRecover1 ], (RuleOption<SwitchType>)defaultOption.MotorRecover1 );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.MotorRecover2 ], (RuleOption<SwitchType>)defaultOption.MotorRecover2 );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.MotorRecover1_SeneorInput ], (RuleOption<PinType>)defaultOption.MotorRecover1.InputPin );

                // Toggle and edge-loop switches for both sets run before the two toggle keys.
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.Toggle ], (RuleOption<SwitchType>)defaultOption.ToggleOnOff );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.Toggle_2nd ], (RuleOption<SwitchType>)defaultOption.ToggleOnOff_2nd );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.EdgeLoop ], (RuleOption<SwitchType>)defaultOption.EdgeLoop );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.EdgeLoop_2nd ], (RuleOption<SwitchType>)defaultOption.EdgeLoop_2nd );

                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.ToggleKey ], (RuleOption<PinType>)defaultOption.ToggleOnOff.Key );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.ToggleKey_2nd ], (RuleOption<PinType>)defaultOption.ToggleOnOff_2nd.Key );
                // Loop end runs before loop on/off for both sets; the two rules call each other's
                // option rule, as shown at the end of this file.
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.LoopEnd ], (RuleOption<SwitchType>)defaultOption.LoopEnd );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.LoopEnd_2nd ], (RuleOption<SwitchType>)defaultOption.LoopEnd_2nd );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.LoopOnOff ], (RuleOption<SwitchType>)defaultOption.LoopOnOff );
                // LoopOnOff_2nd is run through the LoopOnOff key, which is bound to the same
                // instance as the LoopOnOff_2nd key.
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.LoopOnOff ], (RuleOption<SwitchType>)defaultOption.LoopOnOff_2nd );

                // Both internal feedback switches run before their key rules.
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.InternalFeedback ], (RuleOption<SwitchType>)defaultOption.InternalFeedback );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.InternalFeedback_2nd ], (RuleOption<SwitchType>)defaultOption.InternalFeedback_2nd );

                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.InternalFeedbackKey ], (RuleOption<PinType>)defaultOption.InternalFeedback.Key );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.InternalFeedbackKey_2nd ], (RuleOption<PinType>)defaultOption.InternalFeedback_2nd.Key );

                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.VoiceSelect ], (RuleOption<SwitchType>)defaultOption.VoiceSelect );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.VoiceSelect_2nd ], (RuleOption<SwitchType>)defaultOption.VoiceSelect_2nd );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.LevelSequential ], (RuleOption<SwitchType>)defaultOption.LevelSequential );
                RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.LevelSequential_2nd ], (RuleOption<SwitchType>)defaultOption.LevelSequential_2nd );

                // Only NY2Pin entries get the output type and trigger function rules; each call
                // carries the pin's key.
                foreach ( var item in Project.Pins )
                {
                    var ny2Pin = ( item.Value as NY2Pin );
                    if ( ny2Pin != null )
                    {
                        RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.PinOutputType ], (RuleOption<PinOutputType>)ny2Pin.OutputOption.OutputType, item.Key );
                        RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.TriggerFunction ], (RuleOption<PinTriggerFunciton>)ny2Pin.InputOption.TriggerFunction, item.Key );
                    }
                }

                // SelectMany flattens every sentence list of the first table, then the page-2
                // table; both use the same step-section rule, run once for each step.
                foreach ( var step in Project.Sentences.Items.SelectMany( sentences=>sentences.Value ) )
                {
                    RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.StepSection ], (RuleOption<NY2Section>)step.Section, step );
                }

                foreach ( var step in Project.Sentences_Page2.Items.SelectMany( sentences => sentences.Value ) )
                {
                    RunRule( RuleTable.RuleTable_OnValueChange[ ItemType.StepSection ], (RuleOption<NY2Section>)step.Section, step );
                }
            }

            /// <summary>
            /// If the rule is not an AbstractRule of the matching T, the as-cast gives null and the
            /// call is skipped silently. Because Value and ExValue are set equal, any rule that
            /// compares old and new values sees them as the same.
            /// </summary>
            private void RunRule<T>( IRule rule, RuleOption<T> option )
            {
                var ruleV = rule as AbstractRule<T>;
                if ( ruleV != null )
                {
                    ruleV.Value = option.Value;
                    ruleV.ExValue = option.Value;
                    ruleV.Option = option;

                    ruleV.Excuse();
                }
            }

            /// <summary>
            /// Same as the plain overload, but the rule must be an AbstractPinRule and its Pin is
            /// set before Excuse, since pin rules look the pin up by that key.
            /// </summary>
            private void RunRule<T>( IRule rule, RuleOption<T> option, PinType pinType )
            {
                var ruleV = rule as AbstractPinRule<T>;
                if ( ruleV != null )
                {
                    ruleV.Value = option.Value;
                    ruleV.ExValue = option.Value;
                    ruleV.Option = option;
                    ruleV.Pin = pinType;

                    ruleV.Excuse();
                }
            }

            /// <summary>
            /// For section rules; Section is set before Excuse so the rule works on this section.
            /// </summary>
            private void RunRule<T>( IRule rule, RuleOption<T> option, NY2Section section )
            {
                var ruleV = rule as AbstractSectionRule<T>;
                if ( ruleV != null )
                {
                    ruleV.Value = option.Value;
                    ruleV.ExValue = option.Value;
                    ruleV.Option = option;
                    ruleV.Section = section;

                    ruleV.Excuse();
                }
            }

            /// <summary>
            /// For step rules; Step is set before Excuse so the rule updates that step.
            /// </summary>
            private void RunRule<T>( IRule rule, RuleOption<T> option, NY2Step step )
            {
                var ruleV = rule as AbstractStepRule<T>;
                if ( ruleV != null )
                {
                    ruleV.Value = option.Value;
                    ruleV.ExValue = option.Value;
                    ruleV.Option = option;
                    ruleV.Step = step;

                    ruleV.Excuse();
                }
            }
        }

        #endregion Class NY2CARule_RunAllRule
    }

    /// <summary>
    /// A loop on/off change only re-runs the option's loop end rule.
    /// </summary>
    internal class NY2CARule_LoopOnOff_Changed : AbstractRule<SwitchType>
    {
        public NY2CARule_LoopOnOff_Changed( QToneProject project ) : base( project )
        {
        }

        public override void Excuse()
        {
            var defaultOption = Project.Option as NY2Option;
            if ( defaultOption != null )
            {
                // Non-NY2 options are ignored, and the rule's own Value is not read.
                NY2CARule.OPTION_LoopEnd_Rule( defaultOption );
            }
        }
    }

    /// <summary>
    /// A loop end change re-runs the loop on/off rule and then the toggle key rule, so the two loop
    /// rules each re-check the other.
    /// </summary>
    internal class NY2CARule_LoopEnd_Changed : AbstractRule<SwitchType>
    {
        public NY2CARule_LoopEnd_Changed( QToneProject project ) : base( project )
        {
        }

        public override void Excuse()
        {
            // The option is re-read with an as-cast at each use, not stored in a local variable.
            if ( ( Project.Option as NY2Option ) != null && ( Project.Option as NY2Option ) != null )
            {
                NY2CARule.OPTION_LoopOnOff_Rule( ( Project.Option as NY2Option ) );
                NY2CARule.OPTION_Toggle_Key_Rule( Project, ( Project.Option as NY2Option ) );
            }
        }
    }
}
