/*
 * Fills the inherited OptionTree indexer, keyed by ItemType, with arrays of allowed values for the
 * NY3LA parts. All the work happens in the constructor. No line reads an entry back, so the
 * assignments do not depend on their order. Numeric limits are stored as one-element arrays. Most
 * switch-like items offer exactly ON and OFF.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Collection
{
	internal class OptionTree_NY3LA : OptionTree
	{
		public OptionTree_NY3LA()
		{
			// Each limit is wrapped in a single-element object array, so it has the same object[]
			// shape as the choice lists. The NY4 trees store two values for MAXSentenceCount and
			// MAXStepCount.
			base[ItemType.MAXSentenceCount] = new object[] { 16 };
			base[ItemType.MAXStepCount] = new object[] { 256 };
			base[ItemType.MAXSectionCount] = new object[] { 32 };
			// Five pins. NoiseTriggerKey and PWMToggleKey below each offer two members taken from
			// this set.
			base[ItemType.Pins] = new object[]
			{
				PinType._1,
				PinType._2,
				PinType._3,
				PinType.CLK,
				PinType.DAT
			};
			// Only the Sentence table type is offered here, while the NY4 trees also offer
			// Triangle.
			base[ItemType.Sentence] = new object[] { StepTableType.Sentence };
			// Four chip bodies.
			base[ItemType.ICBody] = new object[] { ICBody.NY3L003A, ICBody.NY3L006A, ICBody.NY3L009A, ICBody.NY3L012A };
			base[ItemType.VDD] = new object[]
			{
				VoltageType._3_0_48,
				VoltageType._4_1_69
			};
			// 27 entries, ordered by the number in each member name from 20000 down to 3800, with
			// uneven gaps such as 20000 to 17100 and 4400 to 4300.
			base[ItemType.PlaySpeed] = new object[]
			{
				PlaySpeed.F20000,
				PlaySpeed.F17100,
				PlaySpeed.F15000,
				PlaySpeed.F13300,
				PlaySpeed.F12000,
				PlaySpeed.F10900,
				PlaySpeed.F10000,
				PlaySpeed.F9200,
				PlaySpeed.F8600,
				PlaySpeed.F8000,
				PlaySpeed.F7500,
				PlaySpeed.F7100,
				PlaySpeed.F6700,
				PlaySpeed.F6300,
				PlaySpeed.F6000,
				PlaySpeed.F5700,
				PlaySpeed.F5500,
				PlaySpeed.F5200,
				PlaySpeed.F5000,
				PlaySpeed.F4800,
				PlaySpeed.F4600,
				PlaySpeed.F4400,
				PlaySpeed.F4300,
				PlaySpeed.F4100,
				PlaySpeed.F4000,
				PlaySpeed.F3900,
				PlaySpeed.F3800
			};
			base[ItemType.Toggle] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.AntiNoise] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.PowerOnPlay] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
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
			base[ItemType.NoiseTrigger] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.NoiseTriggerKey] = new object[]
			{
				PinType._1,
				PinType.DAT
			};
			base[ItemType.PWMToggle] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
			};
			base[ItemType.PWMToggleKey] = new object[]
			{
				PinType.CLK,
				PinType.DAT
			};
			base[ItemType.PWMToggleDebounce] = new object[]
			{
				DebounceType._8,
				DebounceType._4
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
			// Built from SwitchType2 rather than SwitchType, so its values are not the same enum
			// members as the other ON/OFF items.
			base[ItemType.PWMPlayEndReset] = new object[]
			{
				SwitchType2.ON,
				SwitchType2.OFF
			};
			// A single choice, None.
			base[ItemType.StepOutputSignal] = new object[] { StepOutputSignalType.None };
			base[ItemType.PinIOMode] = new object[]
			{
				PinIoModeType.INPUT,
				PinIoModeType.OUTPUT
			};
			base[ItemType.PinNoiseTrigger] = new object[]
			{
				SwitchType.ON,
				SwitchType.OFF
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
			// PAUSE_RESUME is listed before PLAY, the reverse of the order in the NY4 trees.
			base[ItemType.TriggerFunction] = new object[]
			{
				PinTriggerFunciton.PAUSE_RESUME,
				PinTriggerFunciton.PLAY
			};
			// Reset uses OKYResetSwitch here, while the NY4 trees fill the same key with
			// SwitchType.
			base[ItemType.Reset] = new object[]
			{
				OKYResetSwitch.ON,
				OKYResetSwitch.OFF
			};
			// Four pull choices, including PULL_NONE and PULL_HIGH. The NY4 trees offer only
			// PULL_DOWN and PULL_UP.
			base[ItemType.PinInputType] = new object[]
			{
				PinInputType.PULL_NONE,
				PinInputType.PULL_HIGH,
				PinInputType.PULL_LOW,
				PinInputType.PULL_UP
			};
			base[ItemType.OutputCurrent] = new object[]
			{
				OutputCurrentType.C30,
				OutputCurrentType.C50,
				OutputCurrentType.C80,
				OutputCurrentType.C100
			};
			// Four output types, PWM and CMOS among them. The NY4 trees offer only floating and
			// buzzer.
			base[ItemType.PinOutputType] = new object[]
			{
				PinOutputType.floating,
				PinOutputType.buzzer,
				PinOutputType.PWM,
				PinOutputType.CMOS
			};
			// Twelve factors from _12 down to _1, while the NY4 trees start at _13.
			base[ItemType.Factor] = new object[]
			{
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
