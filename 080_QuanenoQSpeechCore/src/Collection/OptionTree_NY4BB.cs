/*
 * Builds the option table for the NY4BB parts the same way NY4AB does: the constructor fills the
 * inherited OptionTree indexer, keyed by ItemType, with object arrays of allowed values. Several
 * keys are filled by reading another key back, so their source lines must come first. Compared
 * with NY4AB, the pin list grows from four to eight and twenty chip bodies are listed instead of
 * four. The step limit also rises from 1000 to 5000. Every other entry lists the same choices in
 * the same order.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Collection
{
	internal class OptionTree_NY4BB : OptionTree
	{
		public OptionTree_NY4BB()
		{
			// The section and mute-section limits are both 256, as one-element arrays.
			base[ItemType.MAXSectionCount] = new object[] { 256 };
			base[ItemType.MAXMuteSectionCount] = new object[] { 256 };
			// Eight pins: the four NY4AB pins plus IO8 to IO11. Every selector copied from Pins
			// below therefore also offers eight choices. This covers the mode-switch input,
			// motor-recover output and sensor input, OKY inputs, pause/resume input and test
			// output.
			base[ItemType.Pins] = new object[]
			{
				PinType.IO0,
				PinType.IO1,
				PinType.IO2,
				PinType.Rest,
				PinType.IO8,
				PinType.IO9,
				PinType.IO10,
				PinType.IO11
			};
			// The same array object is passed to all four table keys, the Sentence, SentenceTable,
			// StepTable and SectionTable entries.
			object[] tableTypes = new object[]
			{
				StepTableType.Sentence,
				StepTableType.Triangle
			};
			base[ItemType.Sentence] = tableTypes;
			base[ItemType.SentenceTable] = tableTypes;
			base[ItemType.StepTable] = tableTypes;
			base[ItemType.SectionTable] = tableTypes;
			base[ItemType.MAXSentenceCount] = new object[] { 256, 256 };
			// Two elements each, matching tableTypes in count. The step limit here is 5000, five
			// times the NY4AB value of 1000.
			base[ItemType.MAXStepCount] = new object[] { 5000, 5000 };
			// Twenty chip bodies, against four in NY4AB.
			base[ItemType.ICBody] = new object[]
			{
				ICBody.NY4B003B,
				ICBody.NY4B005B,
				ICBody.NY4B008B,
				ICBody.NY4B011B,
				ICBody.NY4B018C,
				ICBody.NY4B025B,
				ICBody.NY4B035B,
				ICBody.NY4B038C,
				ICBody.NY4B045B,
				ICBody.NY4B055B,
				ICBody.NY4B058C,
				ICBody.NY4B065B,
				ICBody.NY4B075B,
				ICBody.NY4B085B,
				ICBody.NY4B095B,
				ICBody.NY4B105B,
				ICBody.NY4B115B,
				ICBody.NY4B125B,
				ICBody.NY4B145B,
				ICBody.NY4B165B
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
			// Copies Pins, so it must stay below the Pins assignment. Moving it above would read
			// the key before this constructor fills it.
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
			// Mirrors PowerOnPlay, which has to be assigned first.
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
			// Both pin selectors of the first motor-recover channel offer the full eight-pin list.
			base[ItemType.MotorRecover1_MotorOutput] = base[ItemType.Pins];
			base[ItemType.MotorRecover1_SeneorInput] = base[ItemType.Pins];
			// The second channel copies the first channel's switch and pin entries, so these lines
			// depend on the MotorRecover1 lines above.
			base[ItemType.MotorRecover2] = base[ItemType.MotorRecover1];
			base[ItemType.MotorRecover2_MotorOutput] = base[ItemType.MotorRecover1_MotorOutput];
			base[ItemType.MotorRecover2_SeneorInput] = base[ItemType.MotorRecover1_SeneorInput];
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
			// The second OKY select and input copy the first pair's entries.
			base[ItemType.Oky2Select] = base[ItemType.Oky1Select];
			base[ItemType.Oky2Input] = base[ItemType.Oky1Input];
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
			// The pause/resume input is chosen from the same eight pins.
			base[ItemType.PauseResumeInput] = base[ItemType.Pins];
			// None plus twelve CH_ members (3 first-index values × 4 second-index values), 13
			// entries in total.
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
			// PLAY is listed before PAUSE_RESUME, as in NY4AB and opposite to NY3LA.
			base[ItemType.TriggerFunction] = new object[]
			{
				PinTriggerFunciton.PLAY,
				PinTriggerFunciton.PAUSE_RESUME
			};
			// Only PULL_DOWN and PULL_UP are offered.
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
			// The test-mode output is another copy of Pins and needs that entry set first.
			base[ItemType.TestMode_Output] = base[ItemType.Pins];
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
			// 41 entries from F24000 to F4000 in steps of 500, computed as (24000 − 4000) / 500 +
			// 1.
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
			// The section and step speeds reuse the PlaySpeed entry assigned just above.
			base[ItemType.SectionPlaySpeed] = base[ItemType.PlaySpeed];
			base[ItemType.StepPlaySpeed] = base[ItemType.PlaySpeed];
			// Thirteen factors from _13 down to _1.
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
