/*
 * Builds the option table for the NY4AB parts: the constructor fills the inherited OptionTree
 * indexer, keyed by ItemType, with object arrays of allowed values. Many entries are filled by
 * reading another key back through the same indexer, so each of those lines must stay below the
 * line that sets its source. This applies to the pin selectors, the second power-on play, the
 * second motor-recover channel, the second OKY pair and the section and step speeds. The four
 * table keys are given one shared local array. Numeric limits are single values, except the
 * sentence and step limits, which carry two.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Collection
{
	internal class OptionTree_NY4AB : OptionTree
	{
		public OptionTree_NY4AB()
		{
			// The section and mute-section limits are both 256, each as a one-element array.
			base[ItemType.MAXSectionCount] = new object[] { 256 };
			base[ItemType.MAXMuteSectionCount] = new object[] { 256 };
			// Four pins. ModeSwitchInput, the motor-recover pins, the OKY inputs, PauseResumeInput
			// and TestMode_Output are all assigned from this entry, so changing it changes what
			// each of them offers.
			base[ItemType.Pins] = new object[]
			{
				PinType.IO0,
				PinType.IO1,
				PinType.IO2,
				PinType.Rest
			};
			// The same array object is passed in all four table-key assignments below, rather than
			// four separate lists.
			object[] tableTypes = new object[]
			{
				StepTableType.Sentence,
				StepTableType.Triangle
			};
			base[ItemType.Sentence] = tableTypes;
			base[ItemType.SentenceTable] = tableTypes;
			base[ItemType.StepTable] = tableTypes;
			base[ItemType.SectionTable] = tableTypes;
			// Two elements each, the same count as tableTypes, with equal values: 256 sentences
			// and 1000 steps.
			base[ItemType.MAXSentenceCount] = new object[] { 256, 256 };
			base[ItemType.MAXStepCount] = new object[] { 1000, 1000 };
			base[ItemType.ICBody] = new object[]
			{
				ICBody.NY4A003B,
				ICBody.NY4A005B,
				ICBody.NY4A008B,
				ICBody.NY4A011B
			};
			base[ItemType.Reset] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.ModeSwitch] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			// Reads Pins back through the indexer, so this line has to stay below the Pins
			// assignment. The same rule holds for every later line that copies another key.
			base[ItemType.ModeSwitchInput] = base[ItemType.Pins];
			base[ItemType.VDD] = new object[]
			{
				VoltageType._3_0_48,
				VoltageType._4_1_69
			};
			base[ItemType.PWM] = new object[]
			{
				PWMTypes.OUT_OD_L,
				PWMTypes.OUT_PMOS_H
			};
			base[ItemType.PowerOnPlay] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			// Takes whatever PowerOnPlay holds, which is set just above.
			base[ItemType.PowerOnPlay_2nd] = base[ItemType.PowerOnPlay];
			base[ItemType.PowerOnLoop] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.POPInterrupt] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.MatrixGnd] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.TableRandom] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.PullHigh_Resistor] = new object[]
			{
				ResistanceType.K750,
				ResistanceType.K33
			};
			base[ItemType.PackageTest] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.MotorRecover1] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.MotorRecover1_MotorOutput] = base[ItemType.Pins];
			base[ItemType.MotorRecover1_SeneorInput] = base[ItemType.Pins];
			// The second motor-recover channel reuses the switch and pin entries of channel one.
			// These three lines need the MotorRecover1 lines above them.
			base[ItemType.MotorRecover2] = base[ItemType.MotorRecover1];
			base[ItemType.MotorRecover2_MotorOutput] = base[ItemType.MotorRecover1_MotorOutput];
			base[ItemType.MotorRecover2_SeneorInput] = base[ItemType.MotorRecover1_SeneorInput];
			// Three recovering-signal choices.
			base[ItemType.MotorRecover_RecoveringSignal] = new object[]
			{
				RecoverSignalType.Custom,
				RecoverSignalType.HighFollower,
				RecoverSignalType.LowFollower
			};
			base[ItemType.Oky1Select] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.Oky1Input] = base[ItemType.Pins];
			// The second OKY select and input copy the entries of the first pair.
			base[ItemType.Oky2Select] = base[ItemType.Oky1Select];
			base[ItemType.Oky2Input] = base[ItemType.Oky1Input];
			// Four time choices, ascending by the number in each member name from 400 to 700.
			base[ItemType.MotorRecover_Time] = new object[]
			{
				TimeType.t400,
				TimeType.t500,
				TimeType.t600,
				TimeType.t700
			};
			base[ItemType.PauseResume] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.PauseResumeInput] = base[ItemType.Pins];
			// None plus twelve CH_ members. Their first index runs 0 to 2 and their second 0 to 3,
			// so 3 × 4 = 12, giving 13 entries in all.
			base[ItemType.MatrixCombination] = new object[]
			{
				MatrixCombinationType.None,
				MatrixCombinationType.CH_0_0,
				MatrixCombinationType.CH_0_1,
				MatrixCombinationType.CH_0_2,
				MatrixCombinationType.CH_0_3,
				MatrixCombinationType.CH_1_0,
				MatrixCombinationType.CH_1_1,
				MatrixCombinationType.CH_1_2,
				MatrixCombinationType.CH_1_3,
				MatrixCombinationType.CH_2_0,
				MatrixCombinationType.CH_2_1,
				MatrixCombinationType.CH_2_2,
				MatrixCombinationType.CH_2_3
			};
			base[ItemType.StepOutputSignal] = new object[] { StepOutputSignalType.None };
			base[ItemType.PinIOMode] = new object[]
			{
				PinIoModeType.INPUT,
				PinIoModeType.OUTPUT
			};
			base[ItemType.EL] = new object[]
			{
				PinTriggerMode1.Edge,
				PinTriggerMode1.Level
			};
			base[ItemType.UH] = new object[]
			{
				PinTriggerMode2.Trigger,
				PinTriggerMode2.Stop
			};
			base[ItemType.RI] = new object[]
			{
				PinTriggerMode3.Pulse,
				PinTriggerMode3.Loop
			};
			base[ItemType.PIN_Debounce] = new object[]
			{
				DebounceType._8,
				DebounceType._4
			};
			// PLAY is listed before PAUSE_RESUME, the reverse of NY3LA.
			base[ItemType.TriggerFunction] = new object[]
			{
				PinTriggerFunciton.PLAY,
				PinTriggerFunciton.PAUSE_RESUME
			};
			// Only PULL_DOWN and PULL_UP.
			base[ItemType.PinInputType] = new object[]
			{
				PinInputType.PULL_DOWN,
				PinInputType.PULL_UP
			};
			base[ItemType.Toggle] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.SentenceSeq] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.LoopEnd] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.LoopOnOff] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.EdgeLoop] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.TestMode] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.TestMode_Output] = base[ItemType.Pins];
			// Four choices, descending by the number in each member name from 64 to 8.
			base[ItemType.FlashDynamic] = new object[]
			{
				FlashDynamicType.T64,
				FlashDynamicType.T32,
				FlashDynamicType.T16,
				FlashDynamicType.T8
			};
			base[ItemType.PinOutputType] = new object[]
			{
				PinOutputType.floating,
				PinOutputType.buzzer
			};
			// 41 entries from F24000 down to F4000 in even steps of 500: (24000 − 4000) / 500 + 1
			// = 41.
			base[ItemType.PlaySpeed] = new object[]
			{
				PlaySpeed.F24000,
				PlaySpeed.F23500,
				PlaySpeed.F23000,
				PlaySpeed.F22500,
				PlaySpeed.F22000,
				PlaySpeed.F21500,
				PlaySpeed.F21000,
				PlaySpeed.F20500,
				PlaySpeed.F20000,
				PlaySpeed.F19500,
				PlaySpeed.F19000,
				PlaySpeed.F18500,
				PlaySpeed.F18000,
				PlaySpeed.F17500,
				PlaySpeed.F17000,
				PlaySpeed.F16500,
				PlaySpeed.F16000,
				PlaySpeed.F15500,
				PlaySpeed.F15000,
				PlaySpeed.F14500,
				PlaySpeed.F14000,
				PlaySpeed.F13500,
				PlaySpeed.F13000,
				PlaySpeed.F12500,
				PlaySpeed.F12000,
				PlaySpeed.F11500,
				PlaySpeed.F11000,
				PlaySpeed.F10500,
				PlaySpeed.F10000,
				PlaySpeed.F9500,
				PlaySpeed.F9000,
				PlaySpeed.F8500,
				PlaySpeed.F8000,
				PlaySpeed.F7500,
				PlaySpeed.F7000,
				PlaySpeed.F6500,
				PlaySpeed.F6000,
				PlaySpeed.F5500,
				PlaySpeed.F5000,
				PlaySpeed.F4500,
				PlaySpeed.F4000
			};
			// SectionPlaySpeed and StepPlaySpeed take the PlaySpeed entry, so both lines must stay
			// after it.
			base[ItemType.SectionPlaySpeed] = base[ItemType.PlaySpeed];
			base[ItemType.StepPlaySpeed] = base[ItemType.PlaySpeed];
			// Thirteen factors from _13 down to _1, one more than NY3LA.
			base[ItemType.Factor] = new object[]
			{
				VoiceEncodingFactor._13,
				VoiceEncodingFactor._12,
				VoiceEncodingFactor._11,
				VoiceEncodingFactor._10,
				VoiceEncodingFactor._9,
				VoiceEncodingFactor._8,
				VoiceEncodingFactor._7,
				VoiceEncodingFactor._6,
				VoiceEncodingFactor._5,
				VoiceEncodingFactor._4,
				VoiceEncodingFactor._3,
				VoiceEncodingFactor._2,
				VoiceEncodingFactor._1
			};
		}
	}
}
