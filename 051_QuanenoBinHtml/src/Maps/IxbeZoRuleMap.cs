/*
 * Builds the display rules for one device's HTML output by binding DP item keys to Rule objects
 * through Set, mostly gated by When conditions. GlobalItem adds rules for every configuration: it
 * renames the tool-version item, adds a note rule and pin-column rules, and calls
 * QSpeechGlobalItem only for the Dac5_1 tool format. QSpeechGlobalItem builds conditions once,
 * combines them with .OR/.AND, Match, CondAnd and CondOr, and reuses them across many keys.
 * InternalItem appends a note when no configuration block exists, and NonInternalItem adds
 * nothing.
 */
using OpP = Quaneno.Bin.Core.OptionItem;
namespace Quaneno.Bin.Html.Maps
{
	using System;
	using Quaneno.Bin.Core.Options;
	using Quaneno.Bin.Core;
	using ConfigData = Quaneno.Bin.Html.ConfigData;
	using Quaneno.Bin.Html.Maps;
	using Quaneno.Bin.Html.Rules.IxbeZo;
	using Quaneno.Bin.Html.Rules;
	using Quaneno.Bin.Html.RuleCondition;
	using Quaneno.Tools;

	/// <summary>
	/// Rule map whose overrides each receive the ConfigData and register rules through the base
	/// class's Set.
	/// </summary>
	internal class IxbeZoRuleMap : AbstractRuleMap
	{
		#region Overrides

		protected override void GlobalItem(ConfigData config)
		{
			// Relabels the tool-version item as "Asm Version"; the null second argument is passed
			// as it stands.
			Set(DP.PI_ToolVersion, Rule.ChangeOptionName("Asm Version", null));

			// Only the Dac5_1 tool format gets the QSO, QSP2 and QSPin rules; every other format
			// skips them all.
			if(config.SpecifyToolFormat == ToolId.Dac5_1)
				QSpeechGlobalItem();

			// The note rule is tied to package test mode being ENABLE.
			Set(DP.PI_Note
				, Rule.NotePackageTestRule(
						When.OptionEqual(OpP.BI_PackageTestMode, SwitchType.ENABLE)));

			Set(DP.Pin_InputMode, Rule.DisableColumn(
				When.OptionEqual(OpP.Pin_0_Mode, PinIoModeType.Input)));

			// The pull-high register column is disabled when pin 0 is Input or SwCtrOutput.
			Set(DP.Pin_RegisterPullHigh, Rule.DisableColumn(
				When.OptionEqual(OpP.Pin_0_Mode, PinIoModeType.Input)
					.OR.OptionEqual(OpP.Pin_0_Mode, PinIoModeType.SwCtrOutput)));

			// The resistor column is disabled for Input mode, or when the input type is ClampToDc
			// whatever the mode.
			Set(DP.Pin_PullHighResistor, Rule.DisableColumn(
				When.OptionEqual(OpP.Pin_0_Mode, PinIoModeType.Input)
					.OR.OptionEqual(OpP.Pin_0_InputType, PinInputType.ClampToDc)));

			Set(DP.Pin_LargeSink, Rule.DisableColumn(
				When.OptionEqual(OpP.Pin_0_Mode, PinIoModeType.SwCtrOutput)));

			// Pin type uses its own rule class instead of a When-gated rule.
			Set(DP.Pin_Type, new IxbeZoPinTypeRule());
		}

		#endregion Overrides

		#region QSpeech*Item

		/// <summary>
		/// Adds N/A, hide and label rules for the speech options and pins, reusing each built
		/// condition across several keys.
		/// </summary>
		private void QSpeechGlobalItem()
		{
			// Each motor's three items go N/A when that motor's recover switch is DISABLE.
			var motor_1_disable = When.GlobalOptionEqual(OpP.QSO_MotorRecover1_OnOff, SwitchType.DISABLE);
			var motor_2_disable = When.GlobalOptionEqual(OpP.QSO_MotorRecover2_OnOff, SwitchType.DISABLE);

			Set(DP.QSO_Motor1Output, Rule.ForceNa(motor_1_disable));
			Set(DP.QSO_Motor1SensorInput, Rule.ForceNa(motor_1_disable));
			Set(DP.QSO_Motor1RecoveringSignal, Rule.ForceNa(motor_1_disable));

			Set(DP.QSO_Motor2Output, Rule.ForceNa(motor_2_disable));
			Set(DP.QSO_Motor2SensorInput, Rule.ForceNa(motor_2_disable));
			Set(DP.QSO_Motor2RecoveringSignal, Rule.ForceNa(motor_2_disable));

			// Recover time is N/A only when motor 1 is disabled and motor 2 is either absent or
			// disabled; with motor 1 disabled and motor 2 enabled, it stays shown.
			var motor_recover_time_disable =
				new CondAnd(
					motor_1_disable,
					When.Not.GlobalOptionExists(OpP.QSO_MotorRecover2_OnOff)
						.OR.Match(motor_2_disable));

			Set(DP.QSO_MotorRecoverTime, Rule.ForceNa(motor_recover_time_disable));

			var powerOnLoopDisable =
				When.GlobalOptionEqual(OpP.QSO_PowerOnLooping_OnOff, SwitchType.DISABLE);

			var powerOnLoop2ndDisable =
				When.GlobalOptionEqual(OpP.QSO_PowerOnLooping_OnOff_2nd, SwitchType.DISABLE);

			var _2nd_disable =
				When.GlobalOptionEqual(OpP.QSO_SecondaryTrigger_OnOff, SwitchType.DISABLE);

			Set(DP.QSO_PowerOnLoop, Rule.ForceNa(powerOnLoopDisable));
			Set(DP.QSO_PopInterrupt, Rule.ForceNa(powerOnLoopDisable));

			Set(DP.QSO_PowerOnPlay_2nd, Rule.ForceNa(_2nd_disable));
			// Either a disabled second power-on loop or a disabled secondary trigger forces these
			// two items to N/A.
			Set(DP.QSO_PowerOnLoop_2nd, Rule.ForceNa(powerOnLoop2ndDisable.OR.Match(_2nd_disable)));
			Set(DP.QSO_PopInterrupt_2nd, Rule.ForceNa(powerOnLoop2ndDisable.OR.Match(_2nd_disable)));

			Set(DP.QSO_PauseResumeInput,
				Rule.ForceNa(When.GlobalOptionEqual(OpP.QSO_PauseOrResume_OnOff, SwitchType.DISABLE)));


			var oky_1_disable = When.GlobalOptionEqual(OpP.QSO_OkyReset_OnOff_1, SwitchType.DISABLE);
			Set(DP.QSO_Oky1Key, Rule.ForceNa(oky_1_disable));
			Set(DP.QSO_ModeSwitchInput, Rule.ForceNa(_2nd_disable));

			var oky_2_disable = When.GlobalOptionEqual(OpP.QSO_OkyReset_OnOff_2, SwitchType.DISABLE);
			Set(DP.QSO_Oky2Key, Rule.ForceNa(oky_2_disable));

			// Mixes the global secondary-trigger switch with pin 0's mode, so all eight QSP2 items
			// go N/A when either holds.
			var output_disable = _2nd_disable
				.OR.OptionEqual(OpP.Pin_0_Mode, PinIoModeType.Output);
			Set(DP.QSP2_EdgeLoop, Rule.ForceNa(output_disable));
			Set(DP.QSP2_LevelSequential, Rule.ForceNa(output_disable));
			Set(DP.QSP2_LoopEnd, Rule.ForceNa(output_disable));
			Set(DP.QSP2_LoopOnOff, Rule.ForceNa(output_disable));
			Set(DP.QSP2_OkyResetOnOff, Rule.ForceNa(output_disable));
			Set(DP.QSP2_ToggleOnOff, Rule.ForceNa(output_disable));
			Set(DP.QSP2_TriggerFunction, Rule.ForceNa(output_disable));
			Set(DP.QSP2_TriggerMode, Rule.ForceNa(output_disable));

			var one_khz_disable = When.GlobalOptionEqual(OpP.QSO_1KhzSignal_OnOff, SwitchType.DISABLE);
			Set(DP.QSO_1khzOutput ,Rule.ForceNa(one_khz_disable));

			var pin_normal =
				When.Not.PinTableFunction(OpP.QSO_OkyReset_OnOff_1, OpP.InputPin_EnableOutput);

			var pin_recover =
				When.Not.PinTableFunction(OpP.QSO_OkyReset_OnOff_2, OpP.InputPin_Oky2Key);

			// The three pin items below are hidden only when both PinTableFunction checks are
			// false.
			var pin_normal_and_recover = pin_normal.AND.Match(pin_recover);

			// The same key is passed to Set again further down with other conditions.
			Set(DP.QSPin_TriggerFunction, Rule.Hide(pin_normal_and_recover));
			Set(DP.QSPin_OkyReset, Rule.Hide(pin_normal_and_recover));
			Set(DP.QSPin_LevelSequential, Rule.Hide(pin_normal_and_recover));

			var mode_switch =
				When.PinTableFunction(
					OpP.QSO_SecondaryTrigger_OnOff,
					OpP.InputPin_Mode);

			var motor_recover_1_output =
				When.PinTableFunction(
					OpP.QSO_MotorRecover1_OnOff,
					OpP.OutputPin_Motor1Output);

			var motor_recover_2_output =
				When.PinTableFunction(
					OpP.QSO_MotorRecover2_OnOff,
					OpP.OutputPin_Motor2Output);

			var motor_recover_1_sensor =
				When.PinTableFunction(
					OpP.QSO_MotorRecover1_OnOff,
					OpP.InputPin_Motor1SensorinputPin);

			var motor_recover_2_sensor =
				When.PinTableFunction(
					OpP.QSO_MotorRecover2_OnOff,
					OpP.InputPin_Motor2SensorinputPin);

			var pause_resume =
				When.PinTableFunction(
					OpP.QSO_PauseOrResume_OnOff,
					OpP.InputPin_PauseOrResume);

			var reset =
				When.GlobalOptionEqual(OpP.Pin_Debounce, SwitchType.ENABLE);

			// The "(Reset)" case requires global debounce ENABLE together with pin 0 in
			// NormalInput.
			var inputRecover =
				new CondAnd(
					reset,
					When.OptionEqual(OpP.Pin_0_Mode, PinIoModeType.NormalInput));

			// True when any of the six special pin uses applies; Debounce is hidden on this alone.
			var need_export_io_mode =
				new CondOr(
					mode_switch,
					motor_recover_1_output,
					motor_recover_2_output,
					motor_recover_1_sensor,
					motor_recover_2_sensor,
					inputRecover);

			// Adds pause_resume to the special uses, so the trigger-side columns hide in more
			// cases than Debounce does.
			var hide_debounce_and_trigger =
				new CondOr(
					pause_resume,
					need_export_io_mode);

			// Leaves out both motor outputs, so a motor output pin still shows its output type.
			var hide_all_trigger =
				new CondOr(
					pause_resume,
					mode_switch,
					motor_recover_1_sensor,
					motor_recover_2_sensor,
					inputRecover);

			// Leaves out mode_switch, so a mode-switch pin still shows its input type.
			var hide_all_normal_and_debounce =
				new CondOr(
					pause_resume,
					motor_recover_1_sensor,
					motor_recover_2_sensor,
					motor_recover_1_output,
					motor_recover_2_output,
					inputRecover);

			// Each label is paired with the condition that marks the pin's special use, all on the
			// same IoMode key.
			Set(DP.QSPin_IoMode, Rule.AppendText("(Mode-Switch)", mode_switch));
			Set(DP.QSPin_IoMode, Rule.AppendText("(Motor Recover 1 Output)", motor_recover_1_output));
			Set(DP.QSPin_IoMode, Rule.AppendText("(Motor Recover 1 Input)", motor_recover_1_sensor));

			Set(DP.QSPin_IoMode, Rule.AppendText("(Motor Recover 2 Output)", motor_recover_2_output));
			Set(DP.QSPin_IoMode, Rule.AppendText("(Motor Recover 2 Input)", motor_recover_2_sensor));

			Set(DP.QSPin_IoMode, Rule.AppendText("(Pause-Resume)", pause_resume));
			Set(DP.QSPin_IoMode, Rule.AppendText("(Reset)", inputRecover));

			Set(DP.QSPin_Debounce, Rule.Hide(need_export_io_mode));

			Set(DP.QSPin_TriggerMode, Rule.Hide(hide_debounce_and_trigger));
			Set(DP.QSPin_InputType, Rule.Hide(hide_all_normal_and_debounce));
			Set(DP.QSPin_ToggleOnOff, Rule.Hide(hide_debounce_and_trigger));
			Set(DP.QSPin_TriggerFunction, Rule.Hide(hide_debounce_and_trigger));
			Set(DP.QSPin_EdgeLoop, Rule.Hide(hide_debounce_and_trigger));
			Set(DP.QSPin_LoopOnOff, Rule.Hide(hide_debounce_and_trigger));
			Set(DP.QSPin_LoopEnd, Rule.Hide(hide_debounce_and_trigger));

			Set(DP.QSPin_OutputType, Rule.Hide(hide_all_trigger));

			// Pin bit mode decides N/A: Output blanks every input-side column, and NormalInput
			// blanks only the output type.
			var output_io_mode =
				When.OptionEqual(OpP.BI_PinBitMode, PinIoModeType.Output);

			var input_io_mode =
				When.OptionEqual(OpP.BI_PinBitMode, PinIoModeType.NormalInput);

			Set(DP.QSPin_Debounce, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_TriggerMode, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_InputType, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_ToggleOnOff, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_TriggerFunction, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_EdgeLoop, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_LoopOnOff, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_LoopEnd, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_LevelSequential, Rule.ForceNa(output_io_mode));
			Set(DP.QSPin_OutputType, Rule.ForceNa(input_io_mode));

			// The select, high and low volume items share one switch; DISABLE makes all three N/A.
			var volumeSelectInput = When.OptionEqual(OpP.QSO_VolumeSelectInput_OnOff, SwitchType.DISABLE);
			Set(DP.QSO_VolumeSelectInput, Rule.ForceNa(volumeSelectInput));
			Set(DP.QSO_VolumeInputHigh, Rule.ForceNa(volumeSelectInput));
			Set(DP.QSO_VolumeInputLow, Rule.ForceNa(volumeSelectInput));
		}

		#endregion QSpeech*Item

		/// <summary>
		/// Adds rules only for the internal pass.
		/// </summary>
		protected override void InternalItem(ConfigData config)
		{
			// The note text starts with a line break and is appended only when no configuration
			// block exists.
			Set(DP.PI_Note, Rule.AppendText("<br />The configuration block is not generated by VALNEBEX.", When.Not.ExistConfigBlock()));
		}

		/// <summary>
		/// Adds no rules.
		/// </summary>
		protected override void NonInternalItem(ConfigData config)
		{
		}
	}
}
