/*
 * The defaults are applied in a fixed order on the one project passed in. Info and chip come
 * first, then the NY4 option values and keys, then pin options built after those values exist.
 * After that, the voice and mute sections and both sentence pages are reset, the POP sentences are
 * switched off, and the total ROM size is recomputed.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	/// <summary>
	/// Puts a project in the default IxbeZo state: info, chip, options, pins, sections and
	/// sentences.
	/// </summary>
	class IxbeZoRule_Initialize : IRule
	{
		/// <summary>
		/// Pin and option defaults are published as constants; Excuse does not read them directly
		/// and assigns literal values instead.
		/// </summary>
		public const SwitchType OPTION_MOTOR_RECOVER = SwitchType.Disable;
		public const SwitchType OPTION_POWER_ON_PLAY = SwitchType.Disable;
		public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.Disable;
		public const SwitchType OPTION_POP_INTERRUPT = SwitchType.Disable;
		public const PinTriggerMode1 PIN_EL = PinTriggerMode1.Level;	//0
		public const PinTriggerMode2 PIN_UH = PinTriggerMode2.Unhold;	//0
		public const PinTriggerMode3 PIN_IR = PinTriggerMode3.IgnoreReTrigger;	//0
		public const DebounceType PIN_DEBOUNCE = DebounceType._4ms;
		public const PinInputType PIN_INPUT_TYPE = PinInputType.PullHigh;	//11
		public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.Sentence_Pin;	//1
		public const SwitchType PIN_TOGGLE_ONOFF = SwitchType.Disable;
		public const SwitchType PIN_LEVEL_SEQUENTIAL = SwitchType.Disable;
		public const SwitchType PIN_EDGE_LOOP = SwitchType.Disable;
		public const SwitchType PIN_LOOP_ONOFF = SwitchType.Disable;
		public const SwitchType PIN_LOOP_END = SwitchType.Disable;
		public const SwitchType PIN_OKY_RESET_ONOFF = SwitchType.Disable;
		public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.Complement;	//1

		/// <summary>
		/// Set once by the constructor; every step in Excuse changes this same project instance.
		/// </summary>
		protected QSpeechProject Project { get; }

		public IxbeZoRule_Initialize(QSpeechProject project)
		{
			Project = project;
		}
		public void Excuse()
		{
			Project.Info.Initialize();
			Project.Chip.Initialization();

			// Info and Chip are already reset before this check. A non-NY4 option therefore throws
			// with those two initialized but with options, pins, sections and sentences untouched.
			if (!(Project.Option is NY4Option option))
				throw new Exception("option to NY4 error!!");

			// Oky2Select is made available here while its value starts Disabled; the matrix
			// features start both unavailable and off.
			option.Oky2Select.Enabled = true;
			option.MatrixCombination.Enabled = false;
			option.MatrixGnd.Enabled = false;
			option.PlaySpeed.Value = PlaySpeed.F8000;
			option.MatrixGnd.Value = SwitchType.Disable;
			option.MatrixCombination.Value = MatrixCombinationType.None;
			option.MotorRecover1.Value = SwitchType.Disable;
			option.MotorRecover1.Signal.Value = RecoverSignalType.Alt;
			option.MotorRecover2.Signal.Value = RecoverSignalType.Alt;
			option.MotorRecover2.Value = SwitchType.Disable;
			option.Oky1Select.Value = SwitchType.Disable;
			option.Oky2Select.Value = SwitchType.Disable;
			option.MotorRecoverTime.Value = TimeType.T600ms;
			option.MatrixCombination.Value = MatrixCombinationType.None;
			option.MatrixGnd.Value = SwitchType.Disable;
			option.VDD.Value = VoltageType._4p8V;
			option.Reset.Value = SwitchType.Disable;
			option.PWM.Value = PWMTypes.Direction_Control;
			option.TestMode.Value = SwitchType.Disable;
			// PackageTest is the only switch in this list whose value starts Enabled.
			option.PackageTest.Value = SwitchType.Enable;
			option.ModeSwitch.Value = SwitchType.Disable;
			option.PWMSoundQuality.Value = QualityType._1;
			option.KeyTrigger.Value = OutputInitialType._0;
			option.AudioOutputToBuzzer.Value = SwitchType.Disable;
			option.PowerOnPlay.Value = SwitchType.Disable;
			option.PowerOnPlay_2nd.Value = SwitchType.Disable;
			option.PowerOnLoop.Value = SwitchType.Disable;
			option.PowerOnLoop_2nd.Value = SwitchType.Disable;
			option.POPInterrupt.Value = SwitchType.Disable;
			option.POPInterrupt_2nd.Value = SwitchType.Disable;
			option.PullHighResistor.Value = ResistanceType.K1200;
			option.TableRandom.Value = SwitchType.Disable;
			option.PauseResume.Value = SwitchType.Disable;
			option.VolumeSelect.Value = SwitchType.Disable;
			option.VolumeSelect.Key.Value = PinType.P51_2;
			option.VolumeSelect.InputHigh.Value = VolumeType.V7p28dB;
			option.VolumeSelect.InputLow.Value = VolumeType.V1p45dB;
			option.TestMode.Key.Value = PinType.P51_2;
			option.PauseResume.Key.Value = PinType.P51_2;
			option.ModeSwitch.Key.Value = PinType.P47;
			option.MotorRecover2.InputPin.Value = PinType.P48;
			option.MotorRecover2.OutputPin.Value = PinType.P50;
			option.MotorRecover1.InputPin.Value = PinType.P51_1;
			option.MotorRecover1.OutputPin.Value = PinType.P18;
			option.Oky2Select.Key.Value = PinType.P19;
			// The Oky1Select key takes ChipFactory.LAST_PIN rather than a fixed pin name.
			option.Oky1Select.Key.Value = ChipFactory.LAST_PIN;

			// Pin options are rebuilt only after every option value and key above has been
			// assigned.
			IxbeZoRule.InitializePinOption(Project);

			Project.VoiceSection.Initialize();
			Project.MuteSection.Initialize();

			Project.Sentences.Initialize();
			Project.Sentences_Page2.Initialize();

			// POP sentences are disabled after both pages are initialized, so these flags are the
			// values the pages keep.
			Project.Sentences.POPSentence.Enabled = false;
			Project.Sentences_Page2.POPSentence.Enabled = false;
			Project.Sentences.POPSentence.SentenceType.Enabled = false;
			Project.Sentences_Page2.POPSentence.SentenceType.Enabled = false;

			// Total ROM size is recomputed last, once sections and sentences have been reset.
			Project.CaculateTotalRomSize();
		}
	}
}
