/*
 * Resets an NY4 project to its defaults. Project info and chip are reinitialised first, and the
 * option set gets fixed values and key pin assignments. Every NY4 pin then gets the same input,
 * output and range defaults, voice and mute sections and both sentence pages are reinitialised,
 * and total ROM size is recomputed last. If the project's option is not an NY4Option, the method
 * throws after info and chip have already been reset, before any option is written.
 */
using System;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
	/// <summary>
	/// Implements IRule without a rule base class, so it keeps its own Project reference.
	/// </summary>
	internal class NY4BBRule_Initialize : IRule
	{
		public const SwitchType OPTION_MOTOR_RECOVER = SwitchType.ON;
		public const SwitchType OPTION_POWER_ON_PLAY = SwitchType.ON;
		public const SwitchType OPTION_POWER_ON_LOOP = SwitchType.ON;
		public const SwitchType OPTION_POP_INTERRUPT = SwitchType.ON;

		/// <summary>
		/// These per-pin defaults are applied to every NY4 pin by InitializePinOption. The
		/// trigger-mode, toggle, reset, sequential and loop values go to both the first and second
		/// input option sets.
		/// </summary>
		public const PinTriggerMode1 PIN_EL = PinTriggerMode1.EDGE;
		public const PinTriggerMode2 PIN_UH = PinTriggerMode2.RISING;
		public const PinTriggerMode3 PIN_IR = PinTriggerMode3.NONE;
		public const DebounceType PIN_DEBOUNCE = DebounceType.T16;
		public const PinInputType PIN_INPUT_TYPE = PinInputType.IOC_in_P;
		public const PinTriggerFunciton PIN_TRIGGER_FUNCTION = PinTriggerFunciton.PlayOneSentence;
		public const SwitchType PIN_TOGGLE_ONOFF = SwitchType.ON;
		public const SwitchType PIN_LEVEL_SEQUENTIAL = SwitchType.ON;
		public const SwitchType PIN_EDGE_LOOP = SwitchType.ON;
		public const SwitchType PIN_LOOP_ONOFF = SwitchType.ON;
		public const SwitchType PIN_LOOP_END = SwitchType.ON;
		public const SwitchType PIN_OKY_RESET_ONOFF = SwitchType.ON;
		public const PinOutputType PIN_OUTPUT_TYPE = PinOutputType.NORMAL;

		protected QSpeechProject Project
		{
			get;
		}

		public NY4BBRule_Initialize(QSpeechProject project)
		{
			Project = project;
		}

		public void Excuse()
		{
			Project.Info.Initialize();
			Project.Chip.Initialization();
			NY4Option option = Project.Option as NY4Option;
			// The as cast yields null for any other option type, so this check stops before any
			// NY4-specific field is touched.
			if (option == null)
			{
				throw new System.Exception("option to NY4 error!!");
			}

			// Matrix combination and matrix ground are disabled as settings, while their values
			// are still assigned below.
			option.MatrixCombination.Enabled = false;
			option.MatrixGnd.Enabled = false;

			// Both motor-recover channels start ON with rising-edge signals and share one recover
			// time. The power-on play, power-on loop and POP interrupt switches are set ON for
			// both the first and the second variants.
			option.PlaySpeed.Value = PlaySpeed.F8000;
			option.MatrixGnd.Value = SwitchType.ON;
			option.MatrixCombination.Value = MatrixCombinationType.NONE;
			option.MotorRecover1.Value = SwitchType.ON;
			option.MotorRecover1.Signal.Value = RecoverSignalType.Rising;
			option.MotorRecover2.Signal.Value = RecoverSignalType.Rising;
			option.MotorRecover2.Value = SwitchType.ON;
			option.Oky1Select.Value = SwitchType.ON;
			option.Oky2Select.Value = SwitchType.ON;
			option.MotorRecoverTime.Value = TimeType.MS600;
			option.FlashDynamic.Value = FlashDynamicType.NONE;
			option.MatrixCombination.Value = MatrixCombinationType.NONE;
			option.MatrixGnd.Value = SwitchType.ON;
			option.VDD.Value = VoltageType.V3;
			option.Reset.Value = SwitchType.ON;
			option.PWM.Value = PWMTypes.Edge;
			option.TestMode.Value = SwitchType.ON;
			option.PackageTest.Value = SwitchType.OFF;
			option.ModeSwitch.Value = SwitchType.ON;
			option.PowerOnPlay.Value = SwitchType.ON;
			option.PowerOnPlay_2nd.Value = SwitchType.ON;
			option.PowerOnLoop.Value = SwitchType.ON;
			option.PowerOnLoop_2nd.Value = SwitchType.ON;
			option.POPInterrupt.Value = SwitchType.ON;
			option.POPInterrupt_2nd.Value = SwitchType.ON;
			option.PullHighResistor.Value = ResistanceType.K750;
			option.TableRandom.Value = SwitchType.ON;
			option.PauseResume.Value = SwitchType.ON;

			// Test mode and pause/resume default to the same key pin, P3_0, and mode switch takes
			// P3_1.
			option.TestMode.Key.Value = PinType.P3_0;
			option.PauseResume.Key.Value = PinType.P3_0;
			option.ModeSwitch.Key.Value = PinType.P3_1;

			// Motor recover 2 is mapped to the EXP and OTP pin types, while motor recover 1 uses
			// P2_0 for input and P2_1 for output.
			option.MotorRecover2.InputPin.Value = PinType.EXP;
			option.MotorRecover2.OutputPin.Value = PinType.OTP;

			option.MotorRecover1.InputPin.Value = PinType.P2_0;
			option.MotorRecover1.OutputPin.Value = PinType.P2_1;

			option.Oky2Select.Key.Value = PinType.P3_3;
			option.Oky1Select.Key.Value = PinType.P3_4;

			// Pin defaults are written after the option values. The voice and mute sections and
			// both sentence pages are reinitialised afterwards.
			this.InitializePinOption();
			Project.VoiceSection.Initialize();
			Project.MuteSection.Initialize();
			Project.Sentences.Initialize();
			Project.Sentences_Page2.Initialize();
			// Once both pages are initialised, the POP sentence range and its sentence-type
			// selector are disabled on each page.
			Project.Sentences.POPSentence.Enabled = false;
			Project.Sentences_Page2.POPSentence.Enabled = false;
			Project.Sentences.POPSentence.SentenceType.Enabled = false;
			Project.Sentences_Page2.POPSentence.SentenceType.Enabled = false;
			// Runs last so that the total reflects the reset sections and sentences.
			Project.CaculateTotalRomSize();
		}

		/// <summary>
		/// Writes identical defaults to each NY4 pin returned by the factory: input pull-up IO
		/// mode, both input option sets, normal output type, and both ranges' sentence type
		/// disabled and fixed to the primary table. Debounce and input type are set only on the
		/// first input option set.
		/// </summary>
		private void InitializePinOption()
		{
			var pins = OptionFactory.GetPins<NY4Pin>(Project.Pins);
			foreach (var pinKVP in pins)
			{
				pins[pinKVP.Key].IO.Value = PinIoModeType.IN_PULLUP;
				pins[pinKVP.Key].InputOption.TriggerMode.EL.Value = PIN_EL;// 0
				pins[pinKVP.Key].InputOption.TriggerMode.UH.Value = PIN_UH;// 0
				pins[pinKVP.Key].InputOption.TriggerMode.RI.Value = PIN_IR;// 0
				pins[pinKVP.Key].InputOption.Debounce.Value = PIN_DEBOUNCE;// 16ms
				pins[pinKVP.Key].InputOption.InputType.Value = PIN_INPUT_TYPE;// IOC IN PULL UP
				pins[pinKVP.Key].InputOption.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;// PSS
				pins[pinKVP.Key].InputOption.Toggle.Value = PIN_TOGGLE_ONOFF;// ON
				pins[pinKVP.Key].InputOption.Reset.Value = PIN_OKY_RESET_ONOFF;// ON
				pins[pinKVP.Key].InputOption.SentenceSeq.Value = PIN_LEVEL_SEQUENTIAL;// ON
				pins[pinKVP.Key].InputOption.EdgeLoop.Value = PIN_EDGE_LOOP;// ON
				pins[pinKVP.Key].InputOption.LoopOnOff.Value = PIN_LOOP_ONOFF;// ON
				pins[pinKVP.Key].InputOption.LoopEnd.Value = PIN_LOOP_END;// ON

				pins[pinKVP.Key].InputOption_2nd.TriggerMode.EL.Value = PIN_EL;// 0
				pins[pinKVP.Key].InputOption_2nd.TriggerMode.UH.Value = PIN_UH;// 0
				pins[pinKVP.Key].InputOption_2nd.TriggerMode.RI.Value = PIN_IR;// 0
				pins[pinKVP.Key].InputOption_2nd.Toggle.Value = PIN_TOGGLE_ONOFF;// ON
				pins[pinKVP.Key].InputOption_2nd.TriggerFunction.Value = PIN_TRIGGER_FUNCTION;// PSS
				pins[pinKVP.Key].InputOption_2nd.Reset.Value = PIN_OKY_RESET_ONOFF;// ON
				pins[pinKVP.Key].InputOption_2nd.SentenceSeq.Value = PIN_LEVEL_SEQUENTIAL;// ON
				pins[pinKVP.Key].InputOption_2nd.EdgeLoop.Value = PIN_EDGE_LOOP;// ON
				pins[pinKVP.Key].InputOption_2nd.LoopOnOff.Value = PIN_LOOP_ONOFF;// ON
				pins[pinKVP.Key].InputOption_2nd.LoopEnd.Value = PIN_LOOP_END;// ON

				pins[pinKVP.Key].OutputOption.OutputType.Value = PIN_OUTPUT_TYPE;// NORMAL
				pins[pinKVP.Key].Range.SentenceType.Enabled = false;
				pins[pinKVP.Key].Range_2nd.SentenceType.Enabled = false;
				pins[pinKVP.Key].Range.SentenceType.Value = StepTableType.Primary;  // ST1 
				pins[pinKVP.Key].Range_2nd.SentenceType.Value = StepTableType.Primary; // ST1
			}
		}
	}
}
