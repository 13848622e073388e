/*
 * Replays every rule of the NY3PD rule table against the project's current settings. Excuse reads
 * each setting from the project, looks up its rule by item type, and hands both to a RunRule
 * overload. The overload fills in the rule's Value, ExValue and Option, plus a pin, section or
 * step where the rule takes one, and then calls the rule's Excuse. Voice sections with a path are
 * run and waited on one at a time. All such sections are waited on again after the last rule.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3 {
	using System.Linq;
	using Quaneno.Bin.Core.Options;
	using Quaneno.QSpeech.Core.Factory;

	class NY3PDRule_RunAllRule :IRule {
		protected QSpeechProject Project { get; }
		protected RulesTable RuleTable { get; }

		public NY3PDRule_RunAllRule(QSpeechProject project, RuleTable_NY3PD ruleTable) {
			Project = project;
			RuleTable = ruleTable;
		}

		/// <summary>
		/// Nothing runs unless the project option is an NY3Option. The rules then run in a fixed
		/// order: chip, pin IO modes, global options, voice section paths, NY3 pin settings, then
		/// step sections.
		/// </summary>
		public void Excuse() {
			var option = this.Project.Option as NY3Option;
			if ( option == null) {
				return;
			}

			// The cast to RuleOption<ICBody> throws InvalidCastException if Chip is not one.
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.ICBody],(RuleOption<ICBody>) this.Project.Chip);

			foreach ( var item in Project.Pins) {
				RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode],item.Value.IO, item.Key);
			}

			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay],option.PowerOnPlay);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.InternlFeedback],option.InternalFeedback);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.LVR],option.LVR);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PauseResume],option.PauseResume);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TableRandom],option.TableRandom);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.OKY1Sentence], option.OKY1Sentence);

			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover], option.MotorRecover);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover_SeneorInput], option.MotorRecover.InputPin);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SC],option.SpecialSC);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.SCInput],option.SpecialSC.Key);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.Toggle],option.ToggleOnOff);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.OneWire],option.OneWire);
			RunRule(RuleTable.RuleTable_OnValueChange[ItemType.OneWireInput],option.OneWire.Key);

			
			foreach ( var item in Project.VoiceSection.Items) {
				// Sections with an empty or null path are skipped. For the rest, Ignore is set
				// before the rule runs, and Wait is called before the next section's rule starts.
				if ( !string.IsNullOrEmpty(item.Path.Value)) {
					item.Ignore = true;
					RunRule(RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath],item.Path, item);
					item.Wait();
				}
			}

			foreach ( var item in OptionFactory.GetPins<NY3Pin>(Project.Pins)) { 
				RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PinOutputType],item.Value.OutputOption.OutputType,item.Key);
				RunRule(RuleTable.RuleTable_OnValueChange[ItemType.PIN_Debounce],item.Value.InputOption.Debounce, item.Key);
				RunRule(RuleTable.RuleTable_OnValueChange[ItemType.UH],item.Value.InputOption.TriggerMode.UH, item.Key);
				RunRule(RuleTable.RuleTable_OnValueChange[ItemType.RI],item.Value.InputOption.TriggerMode.RI, item.Key);
				RunRule(RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction],item.Value.InputOption.TriggerFunction, item.Key);
			}

			// SelectMany flattens every sentence's steps into one sequence, so each step's Section
			// rule receives that step.
			foreach ( var item in Project.Sentences.Items.SelectMany((sentences) => sentences.Value)) {
				RunRule(RuleTable.RuleTable_OnValueChange[ItemType.StepSection],item.Section, item);
			}

			
			
			// This second pass calls Wait again on the same sections with a path, after all other
			// rules have run.
			foreach ( var item in Project.VoiceSection.Items) {
				if ( !string.IsNullOrEmpty(item.Path.Value)) {
					item.Wait();
				}
			}


		}

		
		/// <summary>
		/// The rule runs only if it is an AbstractRule&lt;T&gt; of the option's type. Any other
		/// rule is skipped without error. Value and ExValue both get the current value.
		/// </summary>
		static void RunRule<T>(IRule rule,RuleOption<T> option) {
			if ( rule is AbstractRule<T> abstractRule) {
				abstractRule.Value = option.Value;
				abstractRule.ExValue = option.Value;
				abstractRule.Option = option;
				abstractRule.Excuse();
			}
		}

		/// <summary>
		/// This follows the same pattern for AbstractPinRule&lt;T&gt;, and also binds the pin key.
		/// </summary>
		static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType) {
			if ( rule is AbstractPinRule<T> abstractPinRule) {
				abstractPinRule.Value = option.Value;
				abstractPinRule.ExValue = option.Value;
				abstractPinRule.Option = option;
				abstractPinRule.Pin = pinType;
				abstractPinRule.Excuse();
			}
		}
		/// <summary>
		/// This is the section variant. A rule of any other kind is skipped.
		/// </summary>
		static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section) {
			if ( rule is AbstractSectionRule<T> asTriggerRule) {
				asTriggerRule.Value = option.Value;
				asTriggerRule.ExValue = option.Value;
				asTriggerRule.Option = option;
				asTriggerRule.Section = section;
				asTriggerRule.Excuse();
			} 
		}
		/// <summary>
		/// This is the step variant, which binds the step the section belongs to.
		/// </summary>
		static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step) {
			if ( rule is AbstractStepRule<T> asTriggerRule) {
				asTriggerRule.Value = option.Value;
				asTriggerRule.ExValue = option.Value;
				asTriggerRule.Option = option;
				asTriggerRule.Step = step;
				asTriggerRule.Excuse();
			}
		}
	}
}
