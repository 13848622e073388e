/*
 * Re-runs every value-change rule of an NY4 project against the values it already holds, so each
 * rule acts as if its setting had just been entered. Excuse walks the chip, pin IO modes, the NY4
 * option fields, voice section paths, per-pin input options and sentence steps in a fixed order,
 * looking up each rule by ItemType in the table's RuleTable_OnValueChange map. The RunRule
 * overloads cast the rule to the matching abstract rule kind, load the stored value, attach the
 * option and any pin, section or step context, then call that rule's Excuse.
 */
using System.Linq;

using Quaneno.Bin.Core.Options;


namespace Quaneno.QSpeech.Core.Rules.NY4
{
	internal class NY4BBRule_RunAllRule : IRule
	{
		#region プロパティ

		protected QSpeechProject Project { get; }
		/// <summary>
		/// Held as the base RulesTable; only its RuleTable_OnValueChange map, keyed by ItemType, is
		/// read here.
		/// </summary>
		protected RulesTable RuleTable { get; }

		#endregion

		#region コンストラクター

		public NY4BBRule_RunAllRule(QSpeechProject project, RuleTable_NY4BB ruleTable)
		{
			this.Project = project;
			this.RuleTable = ruleTable;
		}

		#endregion

		#region メソッド

		public void Excuse()
		{
			var option = this.Project.Option as NY4Option;
			// Returns without running any rule when the project option is not an NY4Option,
			// because every option field read below is on that type.
			if (option == null) return;

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.ICBody], (RuleOption<ICBody>)this.Project.Chip);

			foreach (var pin in this.Project.Pins)
			{
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PinIOMode], (RuleOption<PinIoModeType>)pin.Value.IO, pin.Key);
			}

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Oky1Select], option.Oky1Select);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Oky2Select], option.Oky2Select);

			// The input rules take the Key of each select option and run only after both select
			// rules have run.
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Oky1Input], option.Oky1Select.Key);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Oky2Input], option.Oky2Select.Key);

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitch], option.ModeSwitch);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.ModeSwitchInput], option.ModeSwitch.Key);

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover1], option.MotorRecover1);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover2], option.MotorRecover2);

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover1_SeneorInput], option.MotorRecover1.InputPin);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover2_SeneorInput], option.MotorRecover2.InputPin);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover1_MotorOutput], option.MotorRecover1.OutputPin);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.MotorRecover2_MotorOutput], option.MotorRecover2.OutputPin);

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay], option.PowerOnPlay);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PowerOnPlay_2nd], option.PowerOnPlay_2nd);

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PauseResume], option.PauseResume);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.PauseResumeInput], option.PauseResume.Key);

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.TestMode], option.TestMode);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.TestMode_Output], option.TestMode.Key);

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Reset], option.Reset);

			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.MatrixCombination], option.MatrixCombination);
			RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.MatrixGnd], option.MatrixGnd);

			foreach (var section in this.Project.VoiceSection.Items)
			{
				// Sections with a null or empty path are skipped: no rule runs for them and their
				// Ignore flag is left as it was.
				if (string.IsNullOrEmpty(section.Path.Value)) continue;

				// Ignore is set before the path rule runs and is not reset in this method.
				section.Ignore = true;

				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.VoiceSectionPath], section.Path, section);

				// Wait is called on each section before the next section's rule is run.
				section.Wait();
			}

			foreach (var pin in this.Project.Pins)
			{
				// Pins that are not NY4Pin are skipped here, although the IO mode loop above ran
				// for every pin.
				var niPin = pin.Value as NY4Pin;
				if (niPin == null) continue;

				// Each rule runs twice per pin, first with InputOption and then with
				// InputOption_2nd, under the same pin key, so one rule instance is reused with two
				// options.
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], niPin.InputOption.EdgeLoop, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.EdgeLoop], niPin.InputOption_2nd.EdgeLoop, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.LoopEnd], niPin.InputOption.LoopEnd, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.LoopEnd], niPin.InputOption_2nd.LoopEnd, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.LoopOnOff], niPin.InputOption.LoopOnOff, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.LoopOnOff], niPin.InputOption_2nd.LoopOnOff, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Toggle], niPin.InputOption.Toggle, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.Toggle], niPin.InputOption_2nd.Toggle, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.SentenceSeq], niPin.InputOption.SentenceSeq, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.SentenceSeq], niPin.InputOption_2nd.SentenceSeq, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], niPin.InputOption.TriggerFunction, pin.Key);
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.TriggerFunction], niPin.InputOption_2nd.TriggerFunction, pin.Key);
			}

			// SelectMany flattens the step collections of all sentences into one sequence, so the
			// step rule runs for every step of every sentence in turn.
			foreach (var step in this.Project.Sentences.Items.SelectMany(sentences => sentences.Value))
			{
				RunRule(this.RuleTable.RuleTable_OnValueChange[ItemType.StepSection], step.Section, step);
			}
		}

		/// <summary>
		/// A rule that is not an AbstractRule of this T is skipped without error. Value and ExValue
		/// both get the stored value, so the rule sees no change: a stored 3 gives Value 3 and
		/// ExValue 3.
		/// </summary>
		private static void RunRule<T>(IRule rule, RuleOption<T> option)
		{
			var r = rule as AbstractRule<T>;
			if (r != null)
			{
				r.Value = option.Value;
				r.ExValue = option.Value;

				r.Option = option;

				r.Excuse();
			}
		}

		/// <summary>
		/// Same steps as the plain overload, but the rule must be an AbstractPinRule and also
		/// receives the pin key.
		/// </summary>
		private static void RunRule<T>(IRule rule, RuleOption<T> option, PinType pinType)
		{
			var r = rule as AbstractPinRule<T>;
			if (r != null)
			{
				r.Value = option.Value;
				r.ExValue = option.Value;

				r.Option = option;
				r.Pin = pinType;

				r.Excuse();
			}
		}

		/// <summary>
		/// Same steps, but the rule must be an AbstractSectionRule and also receives the section.
		/// </summary>
		private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Section section)
		{
			var r = rule as AbstractSectionRule<T>;
			if (r != null)
			{
				r.Value = option.Value;
				r.ExValue = option.Value;

				r.Option = option;
				r.Section = section;

				r.Excuse();
			}
		}

		/// <summary>
		/// Same steps, but the rule must be an AbstractStepRule and also receives the step.
		/// </summary>
		private static void RunRule<T>(IRule rule, RuleOption<T> option, NY3Step step)
		{
			var r = rule as AbstractStepRule<T>;
			if (r != null)
			{
				r.Value = option.Value;
				r.ExValue = option.Value;

				r.Option = option;
				r.Step = step;

				r.Excuse();
			}
		}

		#endregion
	}
}
