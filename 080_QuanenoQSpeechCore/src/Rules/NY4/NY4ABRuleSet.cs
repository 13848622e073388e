/*
 * Reacts to edits of an NY4AB voice project. Each class's Excuse handles one kind of change (an
 * option, a pin setting, a voice section, a step, the sentence tables or the IC body) by calling
 * static checks on NY4ABRule, GlobalRule_NY4B or GlobalRule_NY3B in a fixed order, and all of them
 * read and write the shared QSpeechProject. The option handlers call the OPTION_ rules of
 * neighbouring options but never the rule named after the option that changed. Pin handlers first
 * look up their pin and do nothing when it is not an NY4Pin in the project. NY4ABRule_Initialize
 * sets the default state that these handlers later adjust.
 */
using System;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Rules.NY3;
using Quaneno.Bin.Core;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	#region OPTION

	/// <summary>
	/// Runs the test-mode output rule on the whole project first, then the option rules. The Oky1
	/// and Oky2 select rules run both before and after OPTION_MotorRecover1Rule, so any change that
	/// rule makes to the option is seen by the second pass.
	/// </summary>
	class NY4ABRule_TestModeChanged : AbstractRule<SwitchType>
	{
		public NY4ABRule_TestModeChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			NY4Option option = (NY4Option)this.Project.Option;
			NY4ABRule.OPTION_TestMode_OutputRule(this.Project);

            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
			NY4ABRule.OPTION_MotorRecover1Rule(option);
            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
			NY4ABRule.OPTION_ModeSwitchRule(option);
			NY4ABRule.OPTION_PauseResumeRule(option);
			NY4ABRule.OPTION_ResetRule(option);
			NY4ABRule.OPTION_MatrixCombinationRule(option);
		}
	}

	/// <summary>
	/// When the test-mode output pin changes, only the motor-recover and mode-switch rules are run
	/// again.
	/// </summary>
	class NY4ABRule_TestModeOutputChanged : AbstractRule<PinType>
	{
		public NY4ABRule_TestModeOutputChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			NY4Option option = (NY4Option)this.Project.Option;
			NY4ABRule.OPTION_MotorRecover1Rule(option);
			NY4ABRule.OPTION_ModeSwitchRule(option);
		}
	}

	class NY4ABRule_ResetChanged : AbstractRule<SwitchType>
	{
		public NY4ABRule_ResetChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			NY4Option option = (NY4Option)this.Project.Option;
			// The reset pin is brought up to date before the option rules run. When the project
			// has no NY4Pin for _RESET_, ResetPinRule returns quietly and the option rules still
			// run.
			ResetPinRule(this.Project);
            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
			NY4ABRule.OPTION_MotorRecover1Rule(option);
            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
			NY4ABRule.OPTION_ModeSwitchRule(option);
			NY4ABRule.OPTION_PauseResumeRule(option);
			NY4ABRule.OPTION_TestModeRule(option);
			NY4ABRule.OPTION_MatrixCombinationRule(option);
		}

		/// <summary>
		/// Runs the pin rules on the reset pin in a fixed order: IO mode, input type, debounce and
		/// toggle, then edge loop before both trigger-mode pages, and last its sentence range. The
		/// false passed to SentenceRangeRule is the same flag the sentence-change handlers pass.
		/// </summary>
		private void ResetPinRule(QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			NY4Pin resetPin;

			if(!OptionFactory.TryGetPin<NY4Pin>(project.Pins, PinType._RESET_, out resetPin))
			{
				return;
			}

			NY4ABRule.PIN_IOModeRule(resetPin, option);
			NY4ABRule.PIN_InputTypeRule(resetPin, option, project);
			NY4ABRule.PIN_DebounceRule(resetPin, option);
			NY4ABRule.PIN_ToggleOnOffRule(resetPin, option);
            NY4ABRule.PIN_EdgeLoopRule( resetPin, option );
            NY4ABRule.PIN_TriggerModeRule( resetPin, option );
            NY4ABRule.PIN_TriggerMode_2ndRule( resetPin, option );
			NY4ABRule.SentenceRangeRule(resetPin, project, false);
		}
	}

	/// <summary>
	/// Runs the motor-recover, Oky select, mode-switch, pause/resume, test-mode and reset rules,
	/// and the matrix-ground rule last. NY4ABRule_MatrixGndChanged does the reverse and calls the
	/// combination rule.
	/// </summary>
	class NY4ABRule_MatrixCombinationChanged : AbstractRule<MatrixCombinationType>
	{
		public NY4ABRule_MatrixCombinationChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			NY4Option option = (NY4Option)this.Project.Option;
			NY4ABRule.OPTION_MotorRecover1Rule(option);

            NY4ABRule.OPTION_Oky1SelectRule(option);
            NY4ABRule.OPTION_Oky2SelectRule(option);
			NY4ABRule.OPTION_ModeSwitchRule(option);
			NY4ABRule.OPTION_PauseResumeRule(option);
			NY4ABRule.OPTION_TestModeRule(option);
			NY4ABRule.OPTION_ResetRule(option);
			NY4ABRule.OPTION_MatrixGndRule(option);
		}
	}

	class NY4ABRule_MatrixGndChanged : AbstractRule<SwitchType>
	{
		public NY4ABRule_MatrixGndChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			NY4Option option = (NY4Option)this.Project.Option;
			NY4ABRule.OPTION_MatrixCombinationRule(option);
		}
	}

	#endregion

	#region PIN

	class NY4ABRule_PIN_ToggleOnOffChanged : AbstractPinRule<SwitchType>
	{
		public NY4ABRule_PIN_ToggleOnOffChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			NY4Option option = (NY4Option)this.Project.Option;
			NY4Pin pin;

			// Every pin handler starts with this lookup. A pin that is missing, or is not an
			// NY4Pin, ends the handler with no change and no error.
			if(!OptionFactory.TryGetPin<NY4Pin>(this.Project.Pins, this.Pin, out pin))
			{
				return;				
			}

			NY4ABRule.PIN_EdgeLoopRule(pin, option);
		    NY4ABRule.PIN_TriggerModeRule( pin, option );
            NY4ABRule.PIN_TriggerMode_2ndRule( pin, option );
		}
	}

	/// <summary>
	/// For an edge-loop change, loop on/off and loop end are checked first, then toggle, then both
	/// trigger-mode pages and the trigger function.
	/// </summary>
	class NY4ABRule_PIN_EdgeLoopChanged : AbstractPinRule<SwitchType>
	{
		public NY4ABRule_PIN_EdgeLoopChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			NY4Option option = (NY4Option)this.Project.Option;
			NY4Pin pin;

			if(!OptionFactory.TryGetPin<NY4Pin>(this.Project.Pins, this.Pin, out pin))
			{
				return;				
			}

            NY4ABRule.PIN_LoopOnOffRule( pin, option );
            NY4ABRule.PIN_LoopEndRule( pin, option );
			NY4ABRule.PIN_ToggleOnOffRule(pin, option);

            NY4ABRule.PIN_TriggerModeRule( pin, option );
            NY4ABRule.PIN_TriggerMode_2ndRule( pin, option );
            NY4ABRule.PIN_TriggerFunctionRule( pin, option );
		}
	}
    class NY4ABRule_PIN_LoopOnOffChanged : AbstractPinRule<SwitchType>
    {
        public NY4ABRule_PIN_LoopOnOffChanged( QSpeechProject project ) : base( project ) { }

        public override void Excuse( )
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4Pin pin;

            if ( !OptionFactory.TryGetPin<NY4Pin>( this.Project.Pins, this.Pin, out pin ) )
            {
                return;
            }

            NY4ABRule.PIN_LoopEndRule( pin, option );
        }
    }
    /// <summary>
    /// The loop on/off and loop end handlers each run the other's rule. This one also runs the
    /// level-sequential rule.
    /// </summary>
    class NY4ABRule_PIN_LoopEndChanged : AbstractPinRule<SwitchType>
    {
        public NY4ABRule_PIN_LoopEndChanged( QSpeechProject project ) : base( project ) { }

        public override void Excuse( )
        {
            NY4Option option = (NY4Option)this.Project.Option;
            NY4Pin pin;

            if ( !OptionFactory.TryGetPin<NY4Pin>( this.Project.Pins, this.Pin, out pin ) )
            {
                return;
            }

            NY4ABRule.PIN_LoopOnOffRule( pin, option );
            NY4ABRule.PIN_LevelSequentialRule( pin, option );
        }
    }
	/// <summary>
	/// A level-sequential change touches only the two trigger-mode pages.
	/// </summary>
	class NY4ABRule_PIN_LevelSequentialChanged : AbstractPinRule<SwitchType>
	{
        public NY4ABRule_PIN_LevelSequentialChanged( QSpeechProject project ) : base( project ) { }

		public override void Excuse()
		{
			NY4Option option = (NY4Option)this.Project.Option;
			NY4Pin pin;

			if(!OptionFactory.TryGetPin<NY4Pin>(this.Project.Pins, this.Pin, out pin))
			{
				return;				
			}

			NY4ABRule.PIN_TriggerModeRule(pin, option);
			NY4ABRule.PIN_TriggerMode_2ndRule(pin, option);
		}
	}

	/// <summary>
	/// Only the OKY reset rule runs, and it receives the whole project rather than the option.
	/// </summary>
	class NY4ABRule_PIN_TriggerFunctionChanged : AbstractPinRule<PinTriggerFunciton>
	{
		public NY4ABRule_PIN_TriggerFunctionChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			NY4Pin pin;

			if(!OptionFactory.TryGetPin<NY4Pin>(this.Project.Pins, this.Pin, out pin))
			{
				return;
			}
			
			NY4ABRule.PIN_OKYResetOnOffRule(pin, this.Project);
		}
	}

	#endregion

	#region SECITON

	class NY4ABRule_SectionPathChanged : AbstractSectionRule<string>
	{
		public NY4ABRule_SectionPathChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			// Section data is rebuilt for the new path with the flag false, then total ROM size is
			// recalculated after the data changes.
			NY4ABRule.ModifySectionData(this.Project, this.Section, false);
            this.Project.CaculateTotalRomSize();

            // Play speed is derived from the section's sample rate for the NY4AB series through
            // the NY3B global rule, and it overwrites whatever speed the section had before.
            this.Section.PlaySpeed.Value = GlobalRule_NY3B.GetPlaySpeed( ChipSeries.NY4AB, this.Section.SampleRate );

            // Step Output Signal 
            foreach ( KeyValuePair<StepTableType, NY3StepTable> kv in Project.Sentences.Items )
            {
                ModifyStepOutputSignal( kv.Value );
            }
            // Both sentence pages are walked, because steps on either page can refer to this
            // section.
            foreach ( KeyValuePair<StepTableType, NY3StepTable> kv in Project.Sentences_Page2.Items )
            {
                ModifyStepOutputSignal( kv.Value );
            }
		}

        /// <summary>
        /// For each step that uses this section, each NY4Pin's output signal list is rebuilt, then
        /// the step's output signal for that pin key is set. Steps on other sections are left
        /// alone. The pin dictionary is fetched again for each matching step.
        /// </summary>
        private void ModifyStepOutputSignal( IEnumerable<NY3Step> stepTable )
        {
            foreach ( NY3Step step in stepTable )
            {
                if ( step.Section.Value == Section )
                {
                    foreach ( KeyValuePair<PinType, NY4Pin> kv in OptionFactory.GetPins<NY4Pin>( Project.Pins ) )
                    {
                        NY4ABRule.ModifyStepOutputSignalList( step, kv.Value );
                        NY4ABRule.ModifyOutputSignal( step, kv.Key );
                    }
                }
            }
        }
	}

	class NY4ABRule_RemoveSection : AbstractSectionRule<NY3Section>
	{
		public NY4ABRule_RemoveSection(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			// Removing a section is handed to GlobalRule_NY4B as a whole.
			GlobalRule_NY4B.RemoveSection(this.Project, this.Section);
		}
	}

	class NY4ABRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
	{
		public NY4ABRule_SectionPlaySpeedChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			GlobalRule_NY4B.SectionPlaySpeeeSection(this.Project, this.Section);
		}
	}

	class NY4ABRule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>
	{
		public NY4ABRule_SectionFactorChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			// Passes true to ModifySectionData where the path-change and reload handlers pass
			// false, then recalculates total ROM size.
			NY4ABRule.ModifySectionData(this.Project, this.Section, true);
            this.Project.CaculateTotalRomSize();
		}
	}

	class NY4ABRule_ReloadSection : AbstractRule<string>
	{
		public NY4ABRule_ReloadSection(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			// Sections with a virtual path, or whose file no longer exists, are skipped and keep
			// their data. A section is reloaded only when the file's last write time differs from
			// the stored one, for example a file saved again after loading; an untouched file is
			// left alone. The data is modified before Reload(now) stores the new time, and that
			// section's voice ROM size is recomputed right after.
			foreach(NY3Section section in this.Project.VoiceSection.Items)
			{
				if(!section.IsVirtualPath && System.IO.File.Exists(section.Path.Value))
				{
					DateTime now = System.IO.File.GetLastWriteTime(section.Path.Value);
					if(section.LastWriteTime != now)
					{
                        NY4ABRule.ModifySectionData(this.Project, section, false);
						section.Reload(now);
						this.Project.CalculateVoiceRomSize(section);
					}
				}
			}

			// Total ROM size is recalculated once after the loop, even when no section was
			// reloaded.
			this.Project.CaculateTotalRomSize();
		}
	}

	class NY4ABRule_BeforeSectionPathChanged : AbstractSectionRule<string>
	{
		public NY4ABRule_BeforeSectionPathChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			// Runs before a new section path is stored. A path to an existing file that another
			// section already uses throws E0020 with the path and this section's label. A path
			// with no file behind it passes with no check at all.
			if(System.IO.File.Exists(this.Value))
			{
				if(this.Project.VoiceSection.IsDuplicatedFile(this.Value, this.Section))
				{
					throw new Exception(MessageFactory.GetMessage(ErrorCode.E0020, this.Value, this.Section.Label));
				}
				// The support check runs only for files that exist and takes the path alone.
				GlobalRule_NY4B.IsSupportFile(this.Value);
			}
		}
	}

	#endregion

    #region STEP

    class NY4ABRule_StepSectionChanged : AbstractStepRule<NY3Section>
    {
        public NY4ABRule_StepSectionChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            // When a step's section changes, each NY4Pin's output signal list and output signal
            // are updated for that step.
            foreach ( KeyValuePair<PinType, NY4Pin> kv in OptionFactory.GetPins<NY4Pin>( Project.Pins ) )
            {
                NY4ABRule.ModifyStepOutputSignalList( Step, kv.Value );
                NY4ABRule.ModifyOutputSignal( Step, kv.Key );
            }
        }
    }

    class NY4ABRule_StepOutputSignal : AbstractStepRule<StepOutputSignalType>
    {
        public NY4ABRule_StepOutputSignal( QSpeechProject project ) : base( project ) { }

        public override void Excuse( )
        {
            // A step with no section, or with a virtual-path section, is left unchanged. Unlike
            // the section-change handler, only the signal list is rebuilt here; ModifyOutputSignal
            // is not called.
            if ( this.Step.Section.Value == null || this.Step.Section.Value.IsVirtualPath )
            {
                return;
            }

            foreach ( KeyValuePair<PinType, NY4Pin> kv in OptionFactory.GetPins<NY4Pin>( Project.Pins ) )
            {
                NY4ABRule.ModifyStepOutputSignalList( this.Step, kv.Value );
            }
        }
    }

    #endregion

    #region GLOBAL

	class NY4ABRule_SentenceChange : AbstractRule<int>
	{
		public NY4ABRule_SentenceChange(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			// The range limits are reset first, then the POP range rule runs, then
			// SentenceRangeRule for each NY4Pin.
			ResetRangeList_PIN();
			ResetRangeList_POP();
			NY4ABRule.POPRangeRule(this.Project);


			foreach(KeyValuePair<PinType, NY4Pin> keyValue in OptionFactory.GetPins<NY4Pin>(this.Project.Pins))
			{
				NY4ABRule.SentenceRangeRule(keyValue.Value, this.Project, false);
			}
		}

		/// <summary>
		/// Resets the page-one range of every pin in Project.Pins, not only NY4Pins, against the
		/// NY3AB sentence table. The collection count and MaxSentenceCount are passed separately:
		/// with 5 sentences in the collection and a MaxSentenceCount of 8, ResetRangeList receives
		/// 8 and then 5.
		/// </summary>
		private void ResetRangeList_PIN()
		{
			foreach (KeyValuePair<PinType, IPin> keyValue in this.Project.Pins)
			{
				RuleOption_SentenceRange<int> range = keyValue.Value.Range;
				int maxSentenceCount = this.Project.Sentences[StepTableType.NY3ABSentenceTable].SentenceCollection.Count;
                int maxEnabledSentenceCount = this.Project.Sentences[ StepTableType.NY3ABSentenceTable ].MaxSentenceCount;

                NY4ABRule.ResetRangeList( range, maxEnabledSentenceCount, maxSentenceCount );
			}
		}

		/// <summary>
		/// The POP range reads its counts from whichever table its own SentenceType names, which
		/// can differ from the fixed NY3AB table used for the pin ranges.
		/// </summary>
		protected void ResetRangeList_POP()
		{
			RuleOption_SentenceRange<int> popRange = this.Project.Sentences.POPSentence;
			int maxSentenceCount = this.Project.Sentences[popRange.SentenceType.Value].SentenceCollection.Count;
            int maxEnabledSentenceCount = this.Project.Sentences[ popRange.SentenceType.Value ].MaxSentenceCount;

            NY4ABRule.ResetRangeList( popRange, maxEnabledSentenceCount, maxSentenceCount );
		}
	}

	/// <summary>
	/// Page-two counterpart with the same steps, except that it resets Range_2nd and the POP
	/// sentence of Sentences_Page2.
	/// </summary>
	class NY4ABRule_SentenceChange_2nd : AbstractRule<int>
	{
		public NY4ABRule_SentenceChange_2nd(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			ResetRangeList_PIN();
			ResetRangeList_POP();
			NY4ABRule.POPRangeRule(this.Project);

			foreach(KeyValuePair<PinType, NY4Pin> keyValue in OptionFactory.GetPins<NY4Pin>(this.Project.Pins))
			{
				NY4ABRule.SentenceRangeRule(keyValue.Value, this.Project, false);
			}
		}

		private void ResetRangeList_PIN()
		{
			foreach (KeyValuePair<PinType, IPin> keyValue in this.Project.Pins)
			{
				RuleOption_SentenceRange<int> range = keyValue.Value.Range_2nd;
				int maxSentenceCount = this.Project.Sentences_Page2[StepTableType.NY3ABSentenceTable].SentenceCollection.Count;
                int maxEnabledSentenceCount = this.Project.Sentences_Page2[ StepTableType.NY3ABSentenceTable ].MaxSentenceCount;

                NY4ABRule.ResetRangeList( range, maxEnabledSentenceCount, maxSentenceCount );
			}
		}

		protected void ResetRangeList_POP()
		{
			RuleOption_SentenceRange<int> popRange = this.Project.Sentences_Page2.POPSentence;
			int maxSentenceCount = this.Project.Sentences_Page2[popRange.SentenceType.Value].SentenceCollection.Count;
            int maxEnabledSentenceCount = this.Project.Sentences_Page2[ popRange.SentenceType.Value ].MaxSentenceCount;

            NY4ABRule.ResetRangeList( popRange, maxEnabledSentenceCount, maxSentenceCount );
		}
	}

	class NY4ABRule_ICBodyChanged : AbstractRule<ICBody>
	{
		public NY4ABRule_ICBodyChanged(QSpeechProject project) : base(project) { }

		public override void Excuse()
		{
			// RomSize and the recommended ROM size get the same value from one GetROMSize call,
			// while the program ROM size for the new IC body comes from ChipFactory.
			this.Project.Chip.RomSize = this.Project.Chip.RecommedIC_RomSize = NY4ABRule.ROMS.GetROMSize(this.Value, true);
			this.Project.Chip.ProgramRomSize = ChipFactory.GetProgramROMSize(this.Value);
		}
	}

    #endregion

	#region RULE

	/// <summary>
	/// Sets a project to NY4AB defaults. The public constants are compile-time values, so code in
	/// other assemblies that reads them keeps the old value until it is rebuilt.
	/// </summary>
	class NY4ABRule_Initialize : IRule
	{
        public const SwitchType OPTION_MOTOR_RECOVER = SwitchType.On;
        public const SwitchType OPTION_POWER_ON_PLAY = SwitchType.On;
        public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.On;
        public const SwitchType OPTION_POP_INTERRUPT = SwitchType.On;

        public const PinTriggerMode1 PIN_EL = PinTriggerMode1.POS_EDGE;
        public const PinTriggerMode2 PIN_UH = PinTriggerMode2.PULL_HIGH;
        public const PinTriggerMode3 PIN_IR = PinTriggerMode3.HIGH;

        public const DebounceType PIN_DEBOUNCE = DebounceType.DEBOUNCE_8ms;
        public const PinInputType PIN_INPUT_TYPE = PinInputType.Logic_Input;
        public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.Normal;
        public const SwitchType PIN_TOGGLE_ONOFF = SwitchType.On;
        public const SwitchType PIN_LEVEL_SEQUENTIAL = SwitchType.On;
        public const SwitchType PIN_EDGE_LOOP = SwitchType.On;
        public const SwitchType PIN_LOOP_ONOFF = SwitchType.On;
        public const SwitchType PIN_LOOP_END = SwitchType.On;
        public const SwitchType PIN_OKY_RESET_ONOFF = SwitchType.On;

        public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.CMOS;

		protected QSpeechProject Project
		{
			get;
		}

		public NY4ABRule_Initialize(QSpeechProject project)
		{
			this.Project = project;
		}

		public void Excuse()
        {
            // Project info and chip are initialized first, so a wrong option type throws only
            // after these two calls, but before any option or pin is touched.
            this.Project.Info.Initialize();
            this.Project.Chip.Initialization();

	
			NY4Option option = this.Project.Option as NY4Option;

			if(option == null)
			{
				throw new Exception("option to NY4 error!!");
			}
            // MatrixCombination, MatrixGnd, MotorRecover2 and PWM are disabled here but still
            // receive default values below.
            option.MatrixCombination.Enabled = false;
            option.MatrixGnd.Enabled = false;
            option.MotorRecover2.Enabled = false;
            option.PWM.Enabled = false;

			option.PlaySpeed.Value = PlaySpeed.F8000;
            option.MatrixGnd.Value = SwitchType.On;
            option.MatrixCombination.Value = MatrixCombinationType.Normal;
			// Oky1Select starts On and is switched Off as the last step of Excuse, so a new
			// project ends with it Off. NY4ABRule_New sets the same value.
			option.Oky1Select.Value = SwitchType.On;
			option.Oky2Select.Value = SwitchType.On;
			option.MotorRecover1.Signal.Value = RecoverSignalType.SW1;
			option.MotorRecover1.Value = OPTION_MOTOR_RECOVER;
			option.MotorRecover2.Signal.Value = RecoverSignalType.SW1;
			option.MotorRecover2.Value = OPTION_MOTOR_RECOVER;
			option.MotorRecoverTime.Value = TimeType.T_600000ms;
			option.FlashDynamic.Value = FlashDynamicType.Static;
            option.MatrixCombination.Value = MatrixCombinationType.Normal;
            option.MatrixGnd.Value = SwitchType.On;
			option.VDD.Value = VoltageType._4_8V;
			option.Reset.Value = SwitchType.On;

			option.PWM.Value = PWMTypes.PWM;
            option.ModeSwitch.Value = SwitchType.On;
			option.PowerOnPlay.Value = OPTION_POWER_ON_PLAY;
			option.PowerOnPlay_2nd.Value = OPTION_POWER_ON_PLAY;
			option.PowerOnLoop.Value = OPTION_POWER_ON_LOOP;
			option.PowerOnLoop_2nd.Value = OPTION_POWER_ON_LOOP;
			option.POPInterrupt.Value = OPTION_POP_INTERRUPT;
			option.POPInterrupt_2nd.Value = OPTION_POP_INTERRUPT;
            option.PullHighResistor.Value = ResistanceType.K750;
            option.TableRandom.Value = SwitchType.On;
            option.PauseResume.Value = SwitchType.On;

			option.MatrixCombination.Enabled = false;
			option.MatrixGnd.Enabled = false;

			option.TestMode.Value = SwitchType.On;
            option.PackageTest.Value = SwitchType.Off;
            
			// Several options share a pin. Oky1Select and PauseResume both use _DA_, MotorRecover2
			// uses _DA_ for both input and output, and ModeSwitch and the MotorRecover1 output
			// both use _ACL_1_.
			option.Oky1Select.Key.Value = PinType._DA_;
			option.PauseResume.Key.Value = PinType._DA_;
			option.ModeSwitch.Key.Value = PinType._ACL_1_;
            option.MotorRecover1.OutputPin.Value = PinType._ACL_1_;
            option.MotorRecover1.InputPin.Value = PinType._UAR_IN_;
			option.MotorRecover2.OutputPin.Value = PinType._DA_;
			option.MotorRecover2.InputPin.Value = PinType._DA_;
			option.Oky2Select.Key.Value = PinType._ACM_1_;
			option.TestMode.Key.Value = PinType._UAR_IN_;
			
			// Pins are set after the option defaults and before the sections and sentence tables
			// are initialized.
			InitializePinOption();

			this.Project.VoiceSection.Initialize();
            this.Project.MuteSection.Initialize();
			this.Project.Sentences.Initialize();
			this.Project.Sentences_Page2.Initialize();

            // These POP flags are set after the sentence tables' Initialize calls, so those calls
            // cannot leave them in another state.
            this.Project.Sentences.POPSentence.Enabled = false;
            this.Project.Sentences_Page2.POPSentence.Enabled = false;
            this.Project.Sentences.POPSentence.SentenceType.Enabled = false;
            this.Project.Sentences_Page2.POPSentence.SentenceType.Enabled = false;
            
            // ROM size is computed only once the sections and sentence tables hold their defaults.
            this.Project.CaculateTotalRomSize();

            option.Oky1Select.Value = SwitchType.Off;
		}

		/// <summary>
		/// Gives every NY4Pin input IO mode, the default trigger, debounce, input type, toggle,
		/// reset, sequence and loop settings, and CMOS output. The page-two input options get the
		/// same values, except that debounce and input type are set only on page one.
		/// </summary>
		private void InitializePinOption()
		{
			Dictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(this.Project.Pins);

			foreach(KeyValuePair<PinType, NY4Pin> keyValue in pins)
			{
				pins[keyValue.Key].IO.Value = PinIoModeType.Input;

				pins[keyValue.Key].InputOption.TriggerMode.EL.Value = PIN_EL;
				pins[keyValue.Key].InputOption.TriggerMode.UH.Value = PIN_UH;
				pins[keyValue.Key].InputOption.TriggerMode.RI.Value = PIN_IR;
				pins[keyValue.Key].InputOption.Debounce.Value = PIN_DEBOUNCE;
				pins[keyValue.Key].InputOption.InputType.Value = PIN_INPUT_TYPE;
				pins[keyValue.Key].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
				pins[keyValue.Key].InputOption.Toggle.Value = PIN_TOGGLE_ONOFF;
				pins[keyValue.Key].InputOption.Reset.Value = PIN_OKY_RESET_ONOFF;
				pins[keyValue.Key].InputOption.SentenceSeq.Value = PIN_LEVEL_SEQUENTIAL;
				pins[keyValue.Key].InputOption.EdgeLoop.Value = PIN_EDGE_LOOP;
				pins[keyValue.Key].InputOption.LoopOnOff.Value = PIN_LOOP_ONOFF;
				pins[keyValue.Key].InputOption.LoopEnd.Value = PIN_LOOP_END;

				pins[keyValue.Key].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;
				pins[keyValue.Key].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;
				pins[keyValue.Key].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;
				pins[keyValue.Key].InputOption_2nd.Toggle.Value = PIN_TOGGLE_ONOFF;
				pins[keyValue.Key].InputOption_2nd.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;
				pins[keyValue.Key].InputOption_2nd.Reset.Value = PIN_OKY_RESET_ONOFF;
				pins[keyValue.Key].InputOption_2nd.SentenceSeq.Value = PIN_LEVEL_SEQUENTIAL;
				pins[keyValue.Key].InputOption_2nd.EdgeLoop.Value = PIN_EDGE_LOOP;
				pins[keyValue.Key].InputOption_2nd.LoopOnOff.Value = PIN_LOOP_ONOFF;
				pins[keyValue.Key].InputOption_2nd.LoopEnd.Value = PIN_LOOP_END;
				
				pins[keyValue.Key].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;

				// Both range pages are fixed to the NY3AB sentence table with the choice disabled.
				// This matches the table the sentence-change handlers read their counts from.
				pins[keyValue.Key].Range.SentenceType.Enabled = false;
				pins[keyValue.Key].Range_2nd.SentenceType.Enabled = false;
				pins[keyValue.Key].Range.SentenceType.Value = StepTableType.NY3ABSentenceTable;
				pins[keyValue.Key].Range_2nd.SentenceType.Value = StepTableType.NY3ABSentenceTable;
			}
		}
	}

	/// <summary>
	/// Used for a new project: it only turns Oky1Select Off, which is the same final value
	/// Initialize leaves.
	/// </summary>
	class NY4ABRule_New : IRule
	{
		private readonly QSpeechProject _project;

		public NY4ABRule_New(QSpeechProject project)
		{
			this._project = project;
		}

		public void Excuse()
		{
			(this._project.Option as NY4Option).Oky1Select.Value = SwitchType.Off;
		}
    }

	#endregion
}
