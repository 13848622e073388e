/*
 * Fills an NY4 script template, read from the project resources, with text built from a
 * QSpeechProject. Build runs a fixed series of Generater_ steps, and each step swaps its {#...}
 * placeholders in one string passed by ref, so each step works on the output of the steps before
 * it. The steps read the NY4Option settings, the pin map and the sentence tables, and the lookup
 * trees created in the constructor turn option values and pin types into script text or numbers.
 * CheckProjectForBuild is a separate validation that throws on an invalid project, and Build does
 * not call it. Across the options, a SwitchType.OFF value is the branch that writes a feature's
 * text. A Reset of OFF drops Pin13 from most pin lists.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Properties;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
	/// <summary>
	/// Holds no per-build state. The readonly properties are lookup trees created once in the
	/// constructor and only indexed afterwards, and every intermediate result lives in locals, so
	/// one instance can build several projects in turn.
	/// </summary>
	internal class NY4ABQCGenerater : IQCBuilder
	{
		/// <summary>
		/// Longest delay that GetStep writes as one command, in the milliseconds it computes. A
		/// longer mute becomes repeated Delay(15) commands, since 15000 / 1000 is integer division,
		/// plus one command for the remainder.
		/// </summary>
		private const int MAX_DELAY = 15000;                        // 最大的延遲時間

		/// <summary>
		/// GetDelayString writes delays below this many milliseconds as SDelay in milliseconds
		/// rather than Delay in seconds.
		/// </summary>
		private const float MIN_DELAY = 4;
		/// <summary>
		/// Floor for SDelay: GetDelayString raises any shorter time to this value.
		/// </summary>
		private const float MIN_SDELAY = 0.05f;

		/// <summary>
		/// Indexed by (int)ModeSwitchType, so Mode1 gives the "1st" suffix and Mode2 gives "2nd" in
		/// labels such as TR{n}F_1st and Key{n}_0_2nd. The order must follow the enum.
		/// </summary>
		private readonly String[] ModeString = { "1st", "2nd" };    // 控制選項
		/// <summary>
		/// Same indexing, giving the Mode1/Mode2 prefixes of labels such as Mode1_Sentence_End and
		/// Mode2_TR{n}_End.
		/// </summary>
		private readonly String[] ModeString2 = { "Mode1", "Mode2" };   // 控制選項

		/// <summary>
		/// Lookup trees indexed by option values or by PinType. Collection_Pin and Collection_Pin2
		/// give text for a pin, Collection_Pin3 gives the key number used in labels and KeyID, and
		/// Collection_Pin4 gives the shift used in the PAM mask.
		/// </summary>
		protected Tree_FlashDynamic Collection_FD { get; }
		protected Tree_Factor Collection_Factor { get; }
		protected Tree_PinName1 Collection_Pin { get; }
		protected Tree_PinName2 Collection_Pin2 { get; }
		protected Tree_PinName3 Collection_Pin3 { get; }
		protected Tree_PinName4 Collection_Pin4 { get; }
		protected Tree_MotorRecoverOutputSignal Collection_MotorRecoverOutputSignal { get; }
		/// <summary>
		/// Two separate instances of the motor-recover-time tree, both indexed by the
		/// MotorRecoverTime option. This one feeds the Delay(...) of the Motor_Recover path line,
		/// and Collection_MotorRecoverTime feeds the subroutine step.
		/// </summary>
		protected Tree_MotorRecoverTime Collectionping_MotorRecoverTime { get; }
		protected Tree_MotorRecoverTime Collection_MotorRecoverTime { get; }
		protected Tree_StepOutputSignal Collection_StepOutputSignal { get; }

		/// <summary>
		/// All trees are created here and never replaced, because the properties have getters only.
		/// </summary>
		public NY4ABQCGenerater()
		{
			Collection_FD = new Tree_FlashDynamic();
			Collection_Factor = new Tree_Factor();
			Collection_Pin = new Tree_PinName1();
			Collection_Pin2 = new Tree_PinName2();
			Collection_Pin3 = new Tree_PinName3();
			Collection_Pin4 = new Tree_PinName4();
			Collection_MotorRecoverOutputSignal = new Tree_MotorRecoverOutputSignal();
			Collectionping_MotorRecoverTime = new Tree_MotorRecoverTime();
			Collection_MotorRecoverTime = new Tree_MotorRecoverTime();
			Collection_StepOutputSignal = new Tree_StepOutputSignal();
		}

		/// <summary>
		/// Checks a project before a build and reports the first problem found by throwing an
		/// Exception whose text comes from MessageFactory. It returns normally when every rule
		/// holds. Build does not call it, so a project that skips this method reaches Build
		/// unchecked.
		/// </summary>
		public void CheckProjectForBuild(QSpeechProject project)
		{
			// The cast throws InvalidCastException when the project's Option is not an NY4Option,
			// and every method below makes the same cast.
			var option = (NY4Option)project.Option;

			// A client name made only of whitespace counts as empty and stops the build with
			// W0009.
			if (project.Info.Client.Value.Trim() == String.Empty)
				throw new Exception(MessageFactory.GetMessage(ErrorCode.W0009));

			// Only enabled tables of the first page (project.Sentences) are walked here. Disabled
			// tables are skipped even if they hold invalid steps.
			foreach (var stepTable in project.Sentences.Items.Where(stepTable => { return stepTable.Value.Enabled; }))
			{
				// The test is strict greater-than, so a table holding exactly MaxSentenceCount
				// sentences passes.
				if (stepTable.Value.SentenceCount > stepTable.Value.MaxSentenceCount)
				{
					throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, String.Format("{0}", stepTable.Value.MaxSentenceCount)));
				}

				foreach (var sentence in stepTable.Value.SentenceCollection)
				{
					// Each sentence is a list of steps. One longer than the table's MaxStepCount
					// ends validation with E0053.
					if (sentence.Count > stepTable.Value.MaxStepCount)
					{
						throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, String.Format("{0}", stepTable.Value.MaxSentenceCount)));
					}

					foreach (var step in sentence)
					{
						// Rejects a step that has no voice section. The message names the table
						// through OptionFactory and pads the step index to three digits, so index
						// 7 shows as 007. GetSentence filters such steps out, so without this
						// check they would drop silently from the page-1 output.
						if (step.Section.Value == null)
						{
							throw new Exception(MessageFactory.GetMessage(ErrorCode.W0006, OptionFactory.GetOptionText<StepTableType>(project.Chip.ICSeries, stepTable.Key), String.Format("{0:D3}", step.StepIndex)));
						}
					}
				}
			}

			// The second page is checked by this rule alone. When the mode switch is in use
			// (ModeSwitch OFF) and its OTH0 table is enabled, that table needs at least one
			// sentence, or E0051 is thrown.
			if (project.Sentences_Page2[StepTableType.OTH0].Enabled && project.Sentences_Page2[StepTableType.OTH0].SentenceCount < 1 && option.ModeSwitch.Value == SwitchType.OFF)
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0051));
			}
		}

		/// <summary>
		/// Runs the section generators in a fixed order over one string. Each call swaps its tokens
		/// with String.Replace, which replaces every occurrence, and a token that no step names
		/// comes back untouched.
		/// </summary>
		public String Build(QSpeechProject project)
		{
			// Strings are immutable, so each replacement builds a new string. The resource
			// template stays the same for the next Build.
			var data = Properties.Resources.NY4ABQCTemplate;

			// 生成Option選項
			Generater_Option(ref data, project);

			// 生成VoiceFile區域
			Generater_VoiceFile(ref data, project);

			// 生成IO區域
			Generater_IO(ref data, project);

			// 生成輸入狀態區域
			Generater_InputeState(ref data, project);

			// 生成Symbol區域
			Generater_Symbol(ref data, project);

			// 生成ASM區域
			Generater_ASM(ref data, project);

			// 生成Marco區域
			Generater_Marco(ref data, project);

			// 生成Subroutine區域
			Generater_Subroutine(ref data, project);

			// 生成Path區域
			Generater_Path(ref data, project);

			// 生成Background1
			Generater_Background1(ref data, project);

			// 生成Background2
			Generater_Background2(ref data, project);

			return data;
		}

		// 生成Option選項
		private void Generater_Option(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			// mode1_OKY1_Pin ends up non-null only when Oky1Select is OFF and the pin lookup
			// succeeds. The RANDOM test below uses ?., so a null pin makes those comparisons
			// false.
			if (option.Oky1Select.Value != SwitchType.OFF || !Quaneno.QSpeech.Core.Factory.OptionFactory.TryGetPin(project.Pins, option.Oky1Select.Key.Value, out NY4Pin mode1_OKY1_Pin))
			{
				mode1_OKY1_Pin = null;
			}

			// {#ICBODY}
			data = data.Replace("{#ICBODY}", String.Format("{0}", project.Chip.Value));

			// {#CLIENT}
			data = data.Replace("{#CLIENT}", project.Info.Client.Value);

			// {#VDD}
			data = data.Replace("{#VDD}", option.VDD.Value.GetDescription());

			// {#RESET}
			data = data.Replace("{#RESET}", option.Reset.Value == SwitchType.OFF ? "Reset = P:W" : String.Empty);

			// {#FD}
			data = data.Replace("{#FD}", Collection_FD[option.FlashDynamic.Value]);

			// {#RANDOM}
			var random = string.Empty;
			// A Random line is written when TableRandom is OFF, or when the OKY1 pin uses the
			// RANDOM trigger function in either mode.
			if (option.TableRandom.Value == SwitchType.OFF || mode1_OKY1_Pin?.InputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM || mode1_OKY1_Pin?.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
			{
				// {0} formats 0xFF as a decimal integer, so the line reads Random = 255.
				random = string.Format("Random = {0}", 0xFF);
			}
			data = data.Replace("{#RANDOM}", random);

			// {#SHORT_DEBOUNCE}
			var debounce = new StringBuilder();
			// Collects every pin whose mode-1 debounce is SHORT as "Name,". For Pin5 and Pin7 the
			// builder holds "Pin5,Pin7,", which Trim(',') turns into ShortDebounce = Pin5,Pin7.
			// With no such pin the token is removed.
			foreach (var Debounce_Short in OptionFactory.GetPins<NY4Pin>(project.Pins).Where(kvp => kvp.Value.InputOption.Debounce.Value == DebounceType.SHORT))
			{
				debounce.Append(Debounce_Short.Key.ToString() + ",");
			}
			data = data.Replace("{#SHORT_DEBOUNCE}", debounce.Length > 0 ? "ShortDebounce = " + String.Format("{0}", debounce).Trim(',') : String.Empty);

			// {#POWER_ON_TRIGGER}
			data = data.Replace("{#POWER_ON_TRIGGER}", option.PowerOnPlay.Value == SwitchType.ON ? "Disable" : "Enable");

			// {#PACKAGE_TEST}
			data = data.Replace("{#PACKAGE_TEST}", String.Empty);
		}

		// 生成VoiceFile區域
		private void Generater_VoiceFile(ref String data, QSpeechProject project)
		{
			var s = new StringBuilder();

			// Mute sections get no file line. The others are numbered by their position in the
			// full Items list, so Items [voice, mute, voice] give V0 and V2. GetStep uses the same
			// IndexOf position in PlayV($V...), so both must count over the same list.
			foreach (var voice in project.VoiceSection.Items.Where(section => { return section.SectionType != SectionType.Mute; }))
			{
				s.AppendLine(string.Format("V{0} = {1} /{2} /fs", project.VoiceSection.Items.IndexOf(voice), voice.Path.Value, Collection_Factor[voice.Factor.Value]));
			}

			data = data.Replace("{#VoiceFiles}", String.Format("{0}", s));
		}

		// 生成IO區域
		private void Generater_IO(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;
			var pins = OptionFactory.GetPins<NY4Pin>(project.Pins);

			// The value is 3 when Reset is OFF, which is also when the pin loop below leaves out
			// Pin13. Otherwise it is 4.
			var direct = option.Reset.Value == SwitchType.OFF ? 3 : 4;
			data = data.Replace("{#DIRECT}", String.Format("{0}", direct));

			var result = new StringBuilder();
			var resistor = new List<String>();
			// Splits pin text into a leading run of non-digits and a trailing run of digits, so
			// "ABC12" becomes ABC.12 in the output. Text without that shape does not match, and
			// the pin is skipped, getting neither an IO line nor a resistor entry.
			var regex = new Regex(@"^([\D]+)([^\D]+)$");

			foreach (var pin in pins.Where(pin => { return option.Reset.Value != SwitchType.OFF || pin.Key != PinType.Pin13; }))
			{
				var math = regex.Match(pin.Value.Text);
				if (!math.Success) continue;

				// Floating inputs get InputType:floating and Trigger:low, and every other input
				// type is written as pull-high. The line is written for every pin that matched,
				// whatever its IO direction.
				result.AppendLine(string.Format("{0}.{1} = [Direction:Input, {2}Initial:low, Busy:low]", math.Groups[1], math.Groups[2], (pin.Value.InputOption.InputType.Value == PinInputType.FLOATING) ? "InputType:floating, Trigger:low, " : "InputType:pull-high, "));
				if (pin.Value.InputOption.InputType.Value != PinInputType.FLOATING)
				{
					// Only pull-high pins get a resistor entry. Its strength is one global
					// setting: strong for K33 and weak otherwise.
					resistor.Add(string.Format("{0}.{1}:{2}", math.Groups[1], math.Groups[2], (option.PullHighResistor.Value == ResistanceType.K33) ? "strong" : "weak"));
				}
			}
			// Trim drops the line break left by the last AppendLine, so the template decides what
			// follows the block.
			data = data.Replace("{#IO}", String.Format("{0}", result).Trim()); // 去除結部空白
			// Entries are joined with ", ". With no pull-high pin the token is left empty.
			data = data.Replace("{#INPUT_RESISTOR}", String.Join(", ", resistor));
		}
		#region 輸入腳狀態
		/// <summary>
		/// Fills the per-pin state tables for each mode first, then the single motor-recover state
		/// row.
		/// </summary>
		private void Generater_InputeState(ref string data, QSpeechProject project)
		{
			Generater_InputState_Pin(ref data, project);
			Generate_InputState_Motro_Recover(ref data, project);
		}

		private void Generater_InputState_Pin(ref string data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			// 第1線路 輸入腳狀態

			// ==========================================================================================================================
			// 1st Table
			// ==========================================================================================================================
			var state1 = Get_InputState_Pin(project, ModeSwitchType.Mode1);
			// The mode 1 table is always written. The mode 2 table is written only when ModeSwitch
			// is OFF, and otherwise its token is cleared.
			data = data.Replace("{#INPUT_STATE_MODE1}", state1);

			// 第2線路 輸入腳狀態
			var state2 = string.Empty;
			if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				state2 = Get_InputState_Pin(project, ModeSwitchType.Mode2);
			}
			data = data.Replace("{#INPUT_STATE_MODE2}", state2);
		}

		/// <summary>
		/// Builds one mode's state table as text rows, each a label followed by one cell per column
		/// from Get_InputState_Count: Mode_Reset, then Input_INIT, then three rows Key{n}_0,
		/// Key{n}_1 and Key{n}_2 for each entry of the second list. Cells end in spaces so the
		/// columns line up. TRnF, TRn_End and Level_Sequential jump to these row names, so the
		/// label patterns must stay in step with those methods.
		/// </summary>
		private string Get_InputState_Pin(QSpeechProject project, ModeSwitchType type)
		{
			var option = (NY4Option)project.Option;

			var result = new StringBuilder();
			result.Append("Mode_Reset_" + ModeString[(int)type] + ":    ");
			// Every row iterates the same column list, so all rows hold the same number of cells.
			foreach (var pin in Get_InputState_Count(project.Pins, option, false))
			{
				result.Append(Get_InputState_Mode_Reset(project.Pins[pin], option, type));
			}
			result.AppendLine();
			result.AppendLine();

			result.Append("Input_INIT_" + ModeString[(int)type] + ":    ");
			foreach (var pin in Get_InputState_Count(project.Pins, option, false))
			{
				result.Append(Get_InputState_INIT(project.Pins[pin], option, type));
			}
			result.AppendLine();

			// When at least one pin is an input, this list equals the column list, including any
			// output pins before the last input. When no pin is an input, the list is empty and no
			// Key rows are written.
			foreach (var pin in Get_InputState_Count(project.Pins, option, true))
			{
				result.AppendLine();
				result.Append(string.Format("Key{0}_0_{1}:    ", Collection_Pin3[pin], ModeString[(int)type]));

				foreach (var p in Get_InputState_Count(project.Pins, option, false))
				{
					result.Append(Get_InputState_Key0(project.Pins[p], option, type, pin));
				}

				result.AppendLine();
				result.Append(string.Format("Key{0}_1_{1}:    ", Collection_Pin3[pin], ModeString[(int)type]));

				foreach (var p in Get_InputState_Count(project.Pins, option, false))
				{
					result.Append(Get_InputState_Key1(project.Pins[p], option, type, pin));
				}

				result.AppendLine();
				result.Append(string.Format("Key{0}_2_{1}:    ", Collection_Pin3[pin], ModeString[(int)type]));

				foreach (var p in Get_InputState_Count(project.Pins, option, false))
				{
					result.Append(Get_InputState_Key2(project.Pins[p], option, type, pin));
				}

				result.AppendLine();
			}

			return String.Format("{0}", result);
		}

		/// <summary>
		/// Returns the table columns in dictionary enumeration order, from the first pin up to and
		/// including the last input pin, and leaves out Pin13 when Reset is OFF. With Reset ON and
		/// pins Pin5 IN, Pin6 OUT, Pin7 IN, Pin13 OUT, the result is Pin5, Pin6, Pin7. inputState
		/// matters only when no pin is an input: true then gives an empty list, and false gives
		/// every remaining pin.
		/// </summary>
		private List<PinType> Get_InputState_Count(Dictionary<PinType, IPin> pins, NY4Option option, bool inputState)
		{
			var CountList = new List<PinType>();

			// 尋找輸入腳中pin號碼最大的pin，便於後續遍歷
			var maximumPinTypeOut = PinType.None;
			// Keeps the last input pin seen, so the result follows the dictionary's order, not
			// PinType values.
			foreach (var p in pins.Where(pin => { return option.Reset.Value != SwitchType.OFF || pin.Key != PinType.Pin13; }))
			{
				if (p.Value.IO.Value == PinIoModeType.IN)
				{
					maximumPinTypeOut = p.Key;
				}
			}

			if (maximumPinTypeOut == PinType.None)
			{
				if (inputState) return CountList;

				foreach (var keyValuePair in pins.Where(pin => { return option.Reset.Value != SwitchType.OFF || pin.Key != PinType.Pin13; }))
				{
					CountList.Add(keyValuePair.Key);
				}

				return CountList;
			}
			else
			{
				// The full map is walked so the stop test still works while the Pin13 filter skips
				// adding that pin.
				foreach (var pin in pins)
				{
					if (option.Reset.Value != SwitchType.OFF || pin.Key != PinType.Pin13)
						CountList.Add(pin.Key);

					if (maximumPinTypeOut == pin.Key)
						break;
				}

				return CountList;
			}
		}

		// 輸入腳狀態 -> Mode_Reset : 第1、2線路
		private string Get_InputState_Mode_Reset(IPin pin, NY4Option option, ModeSwitchType type)
		{
			// Only the mode switch pin gets a non-X cell: Mode_Switch/X in mode 1 and
			// X/Mode_Switch in mode 2.
			if (option.ModeSwitch.Value == SwitchType.OFF && option.ModeSwitch.Key.Value == pin.PinType)
			{
				return type == ModeSwitchType.Mode1 ? "Mode_Switch/X    " : "X/Mode_Switch    ";
			}

			return "X    ";
		}

		// 輸入腳狀態 -> [INIT] : 第1、2線路
		private string Get_InputState_INIT(IPin pin, NY4Option option, ModeSwitchType type)
		{
			// 切換鈕位
			if (option.ModeSwitch.Value == SwitchType.OFF && option.ModeSwitch.Key.Value == pin.PinType)
			{
				return type == ModeSwitchType.Mode1 ? "Mode_Switch/X    " : "X/Mode_Switch    ";
			}

			// Plain input pins, meaning those not used as either motor-recover input, get their
			// TR{n}F label. Outputs and recover inputs stay X.
			if (pin.IO.Value == PinIoModeType.IN && (option.MotorRecover1.Value != SwitchType.OFF || option.MotorRecover1.InputPin.Value != pin.PinType) && (option.MotorRecover2.Value != SwitchType.OFF || option.MotorRecover2.InputPin.Value != pin.PinType))
			{
				return String.Format("TR{0}F_{1}             ", Collection_Pin3[pin.PinType], ModeString[(int)type]);
			}

			return "X    ";
		}

		// 輸入腳狀態 -> [Key-0] : 第1、2線路
		private string Get_InputState_Key0(IPin pin, NY4Option option, ModeSwitchType type, PinType pinType)
		{
			// 切換鈕位
			if (option.ModeSwitch.CheckKey(SwitchType.OFF, pin.PinType))
			{
				return type == ModeSwitchType.Mode1 ? "Mode_Switch/X    " : "X/Mode_Switch    ";
			}

			// 輸入腳
			if (pin.IO.Value == PinIoModeType.IN && option.MotorRecover1.CheckInputKey(SwitchType.OFF, pin.PinType) == false && option.MotorRecover2.CheckInputKey(SwitchType.OFF, pin.PinType) == false)
			{
				var value = Collection_Pin3[pin.PinType];
				// In the row of key pinType, that key's own column gets TR{n}F/TR{n}R unless it is
				// the pause/resume key, and every other input column keeps TR{m}F. For a key whose
				// Collection_Pin3 number is 2, in mode 1, its own cell reads TR2F_1st/TR2R_1st.
				return pin.PinType != pinType || option.PauseResume.CheckKey(SwitchType.OFF, pin.PinType) ? String.Format("TR{0}F_{1}             ", value, ModeString[(int)type]) : String.Format("TR{0}F_{1}/TR{0}R_{1}    ", value, ModeString[(int)type]);
			}

			return "X    ";
		}


		// 輸入腳狀態 -> [Key-1] : 第1、2線路
		private string Get_InputState_Key1(IPin pin, NY4Option option, ModeSwitchType type, PinType pinType)
		{
			// 切換鈕位
			if (option.ModeSwitch.CheckKey(SwitchType.OFF, pin.PinType))
			{
				return type == ModeSwitchType.Mode1 ? "Mode_Switch/X    " : "X/Mode_Switch    ";
			}

			// 輸入腳
			if (pin.IO.Value == PinIoModeType.IN && option.MotorRecover1.CheckInputKey(SwitchType.OFF, pin.PinType) == false && option.MotorRecover2.CheckInputKey(SwitchType.OFF, pin.PinType) == false)
			{
				var value = Collection_Pin3[pin.PinType];

				// In the Key{n}_1 row, other keys are masked to X, except the pause/resume key,
				// which keeps its TR{m}F.
				if (pinType != pin.PinType)
				{
					return option.PauseResume.CheckKey(SwitchType.OFF, pin.PinType) ? String.Format("TR{0}F_{1}             ", value, ModeString[(int)type]) : "X                    ";
				}

				// The key's own column pairs IRT{n} with TR{n}R, the states whose labels
				// GetKeyTrigger_IRTn and GetKeyTrigger_TRnR write.
				return String.Format("IRT{0}_{1}/TR{0}R_{1}    ", value, ModeString[(int)type]);
			}

			return "X    ";
		}


		// 輸入腳狀態 -> [Key-2] : 第1、2線路
		private string Get_InputState_Key2(IPin pin, NY4Option option, ModeSwitchType type, PinType pinType)
		{
			// 切換鈕位
			if (option.ModeSwitch.CheckKey(SwitchType.OFF, pin.PinType))
			{
				return type == ModeSwitchType.Mode1 ? "Mode_Switch/X    " : "X/Mode_Switch    ";
			}

			// 輸入腳
			if (pin.IO.Value == PinIoModeType.IN && option.MotorRecover1.CheckInputKey(SwitchType.OFF, pin.PinType) == false && option.MotorRecover2.CheckInputKey(SwitchType.OFF, pin.PinType) == false)
			{
				var value = Collection_Pin3[pin.PinType];

				// Same as the Key0 row, except that the own column pairs OFF{n} with TR{n}R;
				// GetKeyTrigger_OFFn writes the OFF{n} label.
				return pin.PinType != pinType || option.PauseResume.CheckKey(SwitchType.OFF, pin.PinType) ? String.Format("TR{0}F_{1}             ", value, ModeString[(int)type]) : String.Format("OFF{0}_{1}/TR{0}R_{1}    ", value, ModeString[(int)type]);
			}

			return "X    ";
		}


		// 產生輸入腳狀態 -> Motor Recover
		private void Generate_InputState_Motro_Recover(ref string data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			// Writes one cell per pin, inputs and outputs alike, minus Pin13 when Reset is OFF.
			// The tests run in order, so a pin named in several roles gets the first match: motor
			// 1 input, then motor 2 input, then the mode switch.
			var result = new StringBuilder();

			// 不管pin腳是輸入還是輸出都要遍例出來
			foreach (var pin in project.Pins.Keys.Where(key => { return option.Reset.Value != SwitchType.OFF || key != PinType.Pin13; }))
			{
				if (option.MotorRecover1.Value == SwitchType.OFF && pin == option.MotorRecover1.InputPin.Value)
				{
					result.Append("TR_M1_Input    ");
				}
				else if (option.MotorRecover2.Value == SwitchType.OFF && pin == option.MotorRecover2.InputPin.Value)
				{
					result.Append("TR_M2_Input    ");
				}
				else if (option.ModeSwitch.Value == SwitchType.OFF && pin == option.ModeSwitch.Key.Value)
				{
					result.Append("Mode_Switch/Mode_Switch    ");
				}
				else
				{
					result.Append("X    ");
				}
			}

			data = data.Replace("{#INPUT_STATE_MOTOR_RECOVER}", String.Format("{0}", result));
		}

		#endregion

		// 生成Symbol區域
		private void Generater_Symbol(ref string data, QSpeechProject project)
		{
			#region 申明符號
			var option = (NY4Option)project.Option;
			var pins = OptionFactory.GetPins<NY4Pin>(project.Pins);

			// Mode1 OKY1 Pin
			if (option.Oky1Select.Value == SwitchType.OFF)
			{
				_ = Quaneno.QSpeech.Core.Factory.OptionFactory.TryGetPin(project.Pins, option.Oky1Select.Key.Value, out NY4Pin pin);
				// The range is written in hex, so a Range value of 10 gives Mode1_OKY1_RANGE =
				// 0xA. The Mod_OKY1_1st routine reads this symbol.
				data = data.Replace("{#MODE1_OKY_RANGE}", string.Format("Mode1_OKY1_RANGE = 0x{0:X}", pin.Range.Value));
			}
			else
			{
				data = data.Replace("{#MODE1_OKY_RANGE}", String.Empty);
			}

			// Mode2 OKY1 Pin
			if (option.ModeSwitch.Value == SwitchType.OFF && option.Oky1Select.Value == SwitchType.OFF)
			{
				_ = Quaneno.QSpeech.Core.Factory.OptionFactory.TryGetPin(project.Pins, option.Oky1Select.Key.Value, out NY4Pin pin);
				// Written only when both the mode switch and OKY1 are in use, from the pin's
				// second-mode range. Mod_OKY1_2nd reads this symbol.
				data = data.Replace("{#MODE2_OKY_RANGE}", string.Format("Mode2_OKY1_RANGE = 0x{0:X}", pin.Range_2nd.Value));
			}
			else
			{
				data = data.Replace("{#MODE2_OKY_RANGE}", String.Empty);
			}

			// PA 輸出位準反向
			int PA_QIO_INVERT = 0;
			// Builds a 4-bit mask of NMOS outputs: Pin5 is bit 0, Pin6 bit 1, Pin7 bit 2 and Pin13
			// bit 3, so Pin5 and Pin13 both NMOS give 0x9. Each key occurs once in the map, so +=
			// never adds a bit twice. Only OutputType is tested, not the IO direction.
			foreach (var key in pins)
			{
				if (key.Key == PinType.Pin5 && key.Value.OutputOption.OutputType.Value == PinOutputType.NMOS)
				{
					PA_QIO_INVERT += 0x1;
				}
				if (key.Key == PinType.Pin6 && key.Value.OutputOption.OutputType.Value == PinOutputType.NMOS)
				{
					PA_QIO_INVERT += 0x2;
				}
				if (key.Key == PinType.Pin7 && key.Value.OutputOption.OutputType.Value == PinOutputType.NMOS)
				{
					PA_QIO_INVERT += 0x4;
				}
				if (key.Key == PinType.Pin13 && key.Value.OutputOption.OutputType.Value == PinOutputType.NMOS)
				{
					PA_QIO_INVERT += 0x8;
				}
			}
			data = data.Replace("{#PA_QIO_INVERT}", String.Format("0x{0:X}", PA_QIO_INVERT));

			#endregion
		}

		// 生成ASM區域
		private void Generater_ASM(ref string data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			// The pin is fetched even when OKY1 is not in use. Because of short-circuit
			// evaluation, the conditions below read it only after Oky1Select is found OFF.
			_ = Quaneno.QSpeech.Core.Factory.OptionFactory.TryGetPin(project.Pins, option.Oky1Select.Key.Value, out NY4Pin OKY1);

			var Mod_OKY = new StringBuilder();
			// The mode-1 routine is needed when TableRandom is OFF, or when the OKY1 pin uses
			// RANDOM in mode 1.
			if (option.TableRandom.Value == SwitchType.OFF || (option.Oky1Select.Value == SwitchType.OFF && OKY1.InputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM))
			{
				Mod_OKY.Append(Generater_ASM_Mode_OKY1_1st());
			}

			// && binds tighter than ||, so this reads (TableRandom OFF and ModeSwitch OFF) or
			// (OKY1 in use with RANDOM in mode 2).
			if (option.TableRandom.Value == SwitchType.OFF && option.ModeSwitch.Value == SwitchType.OFF || (option.Oky1Select.Value == SwitchType.OFF && OKY1.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.RANDOM))
			{
				// The separating line break is added even when no mode-1 routine comes before it.
				Mod_OKY.AppendLine();
				Mod_OKY.Append(Generater_ASM_Mode_OKY1_2nd());
			}

			data = data.Replace("{#Mod_OKY}", String.Format("{0}", Mod_OKY));

		}

		// ASM -> 1st
		private String Generater_ASM_Mode_OKY1_1st()
		{
			// Writes a fixed block of assembler text named Mod_OKY1_1st. Only the labels and the
			// range symbol differ from the 2nd version, so any edit must be made in both.
			// DATA_RANGE is Mode1_OKY1_RANGE + 1, the number of sentences that GetOKY_Sentence
			// lists for OKY1.
			var result = new StringBuilder();

			result.Append("Mod_OKY1_1st");
			result.AppendLine("{");
			// 宣告
			result.AppendLine("   local	@@Mod_Process1, @@Mod_Loop1");
			result.AppendLine();
			result.AppendLine("	        DATA_RANGE = Mode1_OKY1_RANGE + 1");
			result.AppendLine();

			// The if blocks choose one AND mask on X0 by size: below 4 uses 0x7, below 0x10 uses
			// 0x1F, below 0x40 uses 0x7F, and 0x40 or more applies none. A range of 10 gives a
			// DATA_RANGE of 11, which fails the first test and takes 0x1F.
			result.AppendLine("   if (DATA_RANGE < 0x4)");
			result.AppendLine("       Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x7");
			result.AppendLine("       jmp   @@Mod_Process1");
			result.AppendLine("   endif                                    ;endif(DATA1 < 0x4)");
			result.AppendLine();

			result.AppendLine("   if (DATA_RANGE < 0x10)");
			result.AppendLine("      Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x1F");
			result.AppendLine("      jmp	  @@Mod_Process1");
			result.AppendLine("   endif                                    ;endif(DATA1 < 0x10)");
			result.AppendLine();

			result.AppendLine("   if (DATA_RANGE < 0x40)");
			result.AppendLine("      Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x7F");
			result.AppendLine("   endif                                    ;endif(DATA1 < 0x40)");

			result.AppendLine();
			result.AppendLine("   @@Mod_Process1:");
			result.AppendLine();
			result.AppendLine("   @@Mod_Loop1:");
			result.AppendLine();

			// The loop adds the low and high bytes of (DATA_RANGE ^ 0xFF) + 1 to X0 and loops back
			// through jc. After the loop ends, it adds DATA_RANGE back once.
			result.AppendLine("            rstc");
			result.AppendLine("            mvla	Low0((DATA_RANGE ^ 0XFF) + 1)");
			result.AppendLine("            addm	X0L");
			result.AppendLine("            mvam	X0L");
			result.AppendLine();
			result.AppendLine("            mvla	Low1((DATA_RANGE ^ 0XFF) + 1)");
			result.AppendLine("            addm	X0H");
			result.AppendLine("            mvam	X0H");
			result.AppendLine();
			result.AppendLine("            jc		@@Mod_Loop1");
			result.AppendLine();
			result.AppendLine("            mvla	low0(DATA_RANGE)");
			result.AppendLine("            addm	X0L");
			result.AppendLine("            mvam	X0L");
			result.AppendLine();
			result.AppendLine("            mvla	low1(DATA_RANGE)");
			result.AppendLine("            addm	X0H");
			result.AppendLine("            mvam	X0H");
			result.AppendLine("}");

			return String.Format("{0}", result);
		}

		// ASM -> 2nd
		private String Generater_ASM_Mode_OKY1_2nd()
		{
			// Mode 2 copy of the routine. It reads Mode2_OKY1_RANGE and uses the labels
			// @@Mod_Process2 and @@Mod_Loop2, declared in its own local line, so the two blocks
			// use different names.
			var result = new StringBuilder();
			result.Append("Mod_OKY1_2nd");
			result.AppendLine("{");
			// 宣告
			result.AppendLine("   local	@@Mod_Process2, @@Mod_Loop2");
			result.AppendLine();
			result.AppendLine("	        DATA_RANGE = Mode2_OKY1_RANGE + 1");
			result.AppendLine();

			result.AppendLine("   if (DATA_RANGE < 0x4)");
			result.AppendLine("       Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x7");
			result.AppendLine("       jmp	@@Mod_Process2");
			result.AppendLine("   endif                                    ;endif(DATA1 < 0x4)");
			result.AppendLine();
			result.AppendLine("   if (DATA_RANGE < 0x10)");
			result.AppendLine("      Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x1F");
			result.AppendLine("      jmp	@@Mod_Process2");
			result.AppendLine("   endif                                    ;endif(DATA1 < 0x10)");
			result.AppendLine();
			result.AppendLine("   if (DATA_RANGE < 0x40)");
			result.AppendLine("      Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x7F");
			result.AppendLine("   endif                                    ;endif(DATA1 < 0x40)");

			result.AppendLine();
			result.AppendLine("   @@Mod_Process2:");
			result.AppendLine();
			result.AppendLine("   @@Mod_Loop2:");
			result.AppendLine();

			result.AppendLine("            rstc");
			result.AppendLine("            mvla	Low0((DATA_RANGE ^ 0XFF) + 1)");
			result.AppendLine("            addm	X0L");
			result.AppendLine("            mvam	X0L");
			result.AppendLine();
			result.AppendLine("            mvla	Low1((DATA_RANGE ^ 0XFF) + 1)");
			result.AppendLine("            addm	X0H");
			result.AppendLine("            mvam	X0H");
			result.AppendLine();
			result.AppendLine("            jc		@@Mod_Loop2");
			result.AppendLine();
			result.AppendLine("            mvla	low0(DATA_RANGE)");
			result.AppendLine("            addm	X0L");
			result.AppendLine("            mvam	X0L");
			result.AppendLine();
			result.AppendLine("            mvla	low1(DATA_RANGE)");
			result.AppendLine("            addm	X0H");
			result.AppendLine("            mvam	X0H");
			result.AppendLine("}");

			return String.Format("{0}", result);
		}

		// 生成Marco區域
		private void Generater_Marco(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			IDictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);

			// {#PAM}
			int PAM = 0;

			// One pass both sums the PAM mask over Pin5, Pin6, Pin7 and Pin13 and fills the
			// {#MARCO_...} token of every pin in the map.
			foreach (var pin in pins)
			{
				if (pin.Key == PinType.Pin5 || pin.Key == PinType.Pin6 || pin.Key == PinType.Pin7 || pin.Key == PinType.Pin13)
				{
					PAM += GetValue_PAM(pin.Value);
				}

				Generater_Marco_PA(ref data, pin.Value, option);
			}

			// Written in hex, so bits from shifts 0 and 3 give 0x9.
			data = data.Replace("{#PAM}", string.Format("0x{0:X}", PAM));

			// {#OKY1_INDEX}
			string random_Value = "0xFF";
			// TableRandom OFF makes the OKY1 index start at Random; otherwise it starts at 0xFF.
			if (option.TableRandom.Value == SwitchType.OFF)
			{
				random_Value = "Random";
			}
			data = data.Replace("{#OKY1_INDEX}", random_Value);

			string recover1 = "X";
			string motor_recover1_data = string.Empty;
			if (option.MotorRecover1.Value == SwitchType.OFF)
			{
				recover1 = "Motor1_Recover";
				// With motor recover 1 in use, the macro gets the name Motor1_Recover, the
				// background label that Generater_Background1 defines. It also gets an output
				// assignment: 0 for a PMOS output pin and 1 otherwise. The output pin must be a
				// key of pins, or the indexer throws KeyNotFoundException.
				motor_recover1_data = String.Format((pins[option.MotorRecover1.OutputPin.Value].OutputOption.OutputType.Value == PinOutputType.PMOS) ? ", {0} = 0" : ", {0} = 1", Collection_Pin[option.MotorRecover1.OutputPin.Value]);
			}

			data = data.Replace("{#MOTOR_RECOVER1}", recover1);
			data = data.Replace("{#MOTOR_RECOVER1_OUT}", motor_recover1_data);

			var recover2 = "X";
			var motor_recover2_data = string.Empty;
			if (option.MotorRecover2.Value == SwitchType.OFF)
			{
				recover2 = "Motor2_Recover";
				// Mirror of the motor 1 case for the second recover channel, naming
				// Motor2_Recover.
				motor_recover2_data = String.Format((pins[option.MotorRecover2.OutputPin.Value].OutputOption.OutputType.Value == PinOutputType.PMOS) ? ", {0} = 0" : ", {0} = 1", Collection_Pin[option.MotorRecover2.OutputPin.Value]);
			}

			data = data.Replace("{#MOTOR_RECOVER2}", recover2);
			data = data.Replace("{#MOTOR_RECOVER2_OUT}", motor_recover2_data);
		}

		private int GetValue_PAM(NY4Pin pin)
		{
			// An input pin adds 1 << Collection_Pin4[pin], so a value of 3 adds 0x8. Outputs add
			// nothing.
			var value = 0;

			if (pin.IO.Value == PinIoModeType.IN)
			{
				value = 1 << Collection_Pin4[pin.PinType];
			}
			return value;
		}

		private void Generater_Marco_PA(ref String data, NY4Pin pin, NY4Option option)
		{
			// The doubled braces are escapes, so Pin5 yields the token {#MARCO_Pin5}. Each pin's
			// token gets exactly one of X, 0 or 1.
			var tempKey = String.Format("{{#MARCO_{0}}}", pin.PinType);

			// 輸出Reset + Goto Pin13
			if (option.Reset.Value == SwitchType.OFF && pin.PinType == PinType.Pin13)
			{
				// With Reset OFF, Pin13 is written as X, in line with its removal from the other
				// pin lists.
				data = data.Replace(tempKey, "X");
				return;
			}

			// Only PMOS outputs get 0; inputs and all other outputs get 1.
			if (pin.IO.Value == PinIoModeType.OUT && pin.OutputOption.OutputType.Value == PinOutputType.PMOS)
			{
				data = data.Replace(tempKey, "0");
				return;
			}
			data = data.Replace(tempKey, "1");
		}

		// 生成Subroutine區域
		private void Generater_Subroutine(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			// [MOTOR_RECOVER_TIME]
			data = data.Replace("{MOTOR_RECOVER_TIME]", Collection_MotorRecoverTime[option.MotorRecoverTime.Value]);
		}

		#region 生成Path區域
		//生成Path區域
		private void Generater_Path(ref String data, QSpeechProject project)
		{
			// Each path generator writes its own tokens and clears them when its feature is not in
			// use.
			Generater_Path_1KHZ_TEST(ref data, project);

			Generater_Path_ModeSwitch(ref data, project);

			Generater_Path_POP_1(ref data, project);

			Generater_Path_POP_2(ref data, project);

			Genreater_Path_OKY_Sentence(ref data, project);

			Genreater_Path_Sentence_Mode1(ref data, project);

			Genreater_Path_Sentence_Mode2(ref data, project);

			Genreater_Path_Key_Trigger(ref data, project);

			Genreater_Path_Motor_Recover(ref data, project);

			Genreater_Path_Pause_Resume(ref data, project);
		}

		// 1KHZ TEST
		private void Generater_Path_1KHZ_TEST(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			var output_1K = string.Empty;
			var output_1K_Path = string.Empty;

			// With the test mode in use, the input path gets a jump to Output_1Khz when the test
			// pin reads 0, and the Output_1Khz path line is written for that pin, using
			// Collection_Pin2 and Collection_Pin names.
			if (option.TestMode.Value == SwitchType.OFF)
			{
				output_1K = Collection_Pin[option.TestMode.Key.Value] + "=0?Output_1Khz, ";
				output_1K_Path = "Output_1Khz: " + Collection_Pin2[option.TestMode.Key.Value] + " = 0, " + Collection_Pin[option.TestMode.Key.Value] + " = 1 khz(0)";
			}

			data = data.Replace("{#OUTPUT_1K}", output_1K);
			data = data.Replace("{#OUTPUT_1K_PATH}", output_1K_Path);
		}

		// 模式切換鈕
		private void Generater_Path_ModeSwitch(ref String data, QSpeechProject project)
		{

			var option = (NY4Option)project.Option;

			// Without the mode switch, power-on always continues at Mode1_POP_Input. With it, the
			// switch pin picks Mode1_POP_Input when it reads 1 and Mode2_POP_Input otherwise. The
			// Mode_Switch path ends with the same text.
			var MODE_SWITCH = ", Mode1_POP_Input";
			if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				MODE_SWITCH = ", " + Collection_Pin[option.ModeSwitch.Key.Value] + "=1?Mode1_POP_Input, Mode2_POP_Input";
			}
			data = data.Replace("{#MODE_SWITCH}", MODE_SWITCH);

			var Path_Mode_Switch = string.Empty;
			if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				Path_Mode_Switch = "Mode_Switch: Stop, IO_Initial, IO_State_INIT, REG_Initial" + MODE_SWITCH;
			}
			data = data.Replace("{#PATH_MODE_SWITCH}", Path_Mode_Switch);

			// 模式一的開機路徑
			var MODE1_POP_INPUT = "Input_Reset";
			// POPInterrupt OFF wins over the mode switch and makes Input_INIT_1st the first state.
			// Otherwise the mode switch alone gives Mode_Reset_1st, and with neither the state is
			// Input_Reset.
			if (option.POPInterrupt.Value == SwitchType.OFF)
			{
				MODE1_POP_INPUT = "Input_INIT_1st";
			}
			else if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				MODE1_POP_INPUT = "Mode_Reset_1st";
			}
			data = data.Replace("{#MODE1_POP_INPUT}", MODE1_POP_INPUT);

			// 模式二的開機路徑
			var table_2 = new StringBuilder();
			// The whole Mode2_POP_Input line exists only with the mode switch. After
			// Input_INIT_2nd, Key_CLR and a 200 ms delay, it loads Input_INIT_2nd or
			// Mode_Reset_2nd by POPInterrupt_2nd, then continues at Mode2_POP.
			if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				table_2.Append("Mode2_POP_Input: Input_INIT_2nd, Key_CLR, Delay(200ms), ");
				table_2.Append((option.POPInterrupt_2nd.Value == SwitchType.OFF) ? "Input_INIT_2nd" : "Mode_Reset_2nd");
				table_2.Append(", Mode2_POP");
			}
			data = data.Replace("{#MODE2_POP_INPUT}", String.Format("{0}", table_2));
		}

		// 第1線路
		private void Generater_Path_POP_1(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			// GetSentence numbers labels from 1, so the + 1 maps a POPSentence of 0 to
			// Mode1_OKY1_Sentence1. The target is always an OKY1 label.
			var popSentence = project.Sentences.POPSentence.Value + 1;

			var local_MODE1_START = "Mode1_POP_END";
			if (option.PowerOnPlay.Value == SwitchType.OFF)
			{
				local_MODE1_START = string.Format("Mode1_OKY1_Sentence{0}", popSentence);
			}
			data = data.Replace("{#MODE1_POP}", local_MODE1_START);

			var table_1 = new StringBuilder();
			// PowerOnLoop OFF jumps back to Mode1_POP and replays the power-on path. Otherwise the
			// path runs Motor_Recover first when either recover channel is in use, then
			// Input_INIT_1st. For PowerOnLoop ON, MotorRecover1 OFF and ModeSwitch OFF, the token
			// becomes Motor_Recover, Input_INIT_1st, Key_CLR.
			if (option.PowerOnLoop.Value == SwitchType.OFF)
			{
				table_1.Append("Mode1_POP");
			}
			else if (option.MotorRecover1.Value == SwitchType.OFF || option.MotorRecover2.Value == SwitchType.OFF)
			{
				table_1.Append("Motor_Recover, Input_INIT_1st");
			}
			else
			{
				table_1.Append("Input_INIT_1st");
			}

			if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				table_1.Append(", Key_CLR");
			}

			data = data.Replace("{#MODE1_POP_END}", String.Format("{0}", table_1));
		}

		// 第2線路
		private void Generater_Path_POP_2(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			var popSentence = project.Sentences_Page2.POPSentence.Value + 1;

			// MODE2_POP
			var table_2 = new StringBuilder();
			// Both mode 2 lines exist only with the mode switch. They mirror mode 1 using the _2nd
			// options and Sentences_Page2, except that Key_CLR is always appended, since this
			// branch already needs the switch.
			if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				table_2.Append("Mode2_POP: ");
				table_2.Append((option.PowerOnPlay_2nd.Value == SwitchType.OFF) ? string.Format("Mode2_OKY1_Sentence{0}", popSentence) : "Mode2_POP_END");
			}
			data = data.Replace("{#MODE2_POP}", String.Format("{0}", table_2));

			// MODE2_POP_END
			var mode2_pop_end = new StringBuilder();
			if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				mode2_pop_end.Append("Mode2_POP_END: ");
				if (option.PowerOnLoop_2nd.Value == SwitchType.OFF)
				{
					mode2_pop_end.Append("Mode2_POP");
				}
				else if (option.MotorRecover1.Value == SwitchType.OFF || option.MotorRecover2.Value == SwitchType.OFF)
				{
					mode2_pop_end.Append("Motor_Recover, Input_INIT_2nd");
				}
				else
				{
					mode2_pop_end.Append("Input_INIT_2nd");
				}
				mode2_pop_end.Append(", Key_CLR");
			}
			data = data.Replace("{#MODE2_POP_END}", String.Format("{0}", mode2_pop_end));
		}

		// OKY1/2 Sentence Selete
		private void Genreater_Path_OKY_Sentence(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			// table1 collects the mode 1 Play_OKY lines and table2 the mode 2 ones. An OKY2 line
			// is preceded by a line break even when no OKY1 line came before it.
			var table1 = new StringBuilder();
			var table2 = new StringBuilder();

			if (option.Oky1Select.Value == SwitchType.OFF)
			{
				// 第1線路
				_ = Quaneno.QSpeech.Core.Factory.OptionFactory.TryGetPin(project.Pins, option.Oky1Select.Key.Value, out NY4Pin Mode1_OKY1_Pin);

				// [PLAY_OKY1_1ST] -> 第一線路
				table1.Append("Play_OKY1_1st: ");

				// The Mod_OKY1_1st call is added under the same condition Generater_ASM uses to
				// write that routine for mode 1.
				if (option.TableRandom.Value == SwitchType.OFF || Mode1_OKY1_Pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
				{
					table1.Append("Mod_OKY1_1st, ");
				}

				// The Switch lists one sentence label per index, taken from GetOKY_Sentence, and
				// the line then resets OKY1_INDEX to 0.
				table1.Append("Switch(OKY1_INDEX) = [" + GetOKY_Sentence(Mode1_OKY1_Pin.Range, "Mode1", "OKY1") + "], OKY1_INDEX = 0,");

				// With LoopEnd OFF, a conditional jump on OKY1_INDEX and a move to the key's
				// Key{n}_2 state row come before the closing jump back to Play_OKY1_1st.
				if (Mode1_OKY1_Pin.InputOption.LoopEnd.Value == SwitchType.OFF)
				{
					table1.Append(string.Format(" OKY1_INDEX!=Mode1_OKY1_Range?Play_OKY1_1st, Key{0}_2_1st,", Collection_Pin3[Mode1_OKY1_Pin.PinType]));
				}

				table1.Append(" Play_OKY1_1st");

				if (option.ModeSwitch.Value == SwitchType.OFF)
				{
					// 第2線路
					table2.Append("Play_OKY1_2nd: ");
					// Same construction for mode 2, using the pin's second-mode trigger, range and
					// loop settings.
					if (option.TableRandom.Value == SwitchType.OFF || Mode1_OKY1_Pin.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
					{
						table2.Append("Mod_OKY1_2nd, ");
					}

					table2.Append("Switch(OKY1_INDEX) = [" + GetOKY_Sentence(Mode1_OKY1_Pin.Range_2nd, "Mode2", "OKY1") + "], OKY1_INDEX = 0,");

					if (Mode1_OKY1_Pin.InputOption_2nd.LoopEnd.Value == SwitchType.OFF)
					{
						table2.Append(string.Format(" OKY1_INDEX!=Mode2_OKY1_Range?Play_OKY1_2nd, Key{0}_2_2nd,", Collection_Pin3[Mode1_OKY1_Pin.PinType]));
					}

					table2.Append(" Play_OKY1_2nd");
				}

			}

			// OKY #2
			if (option.Oky2Select.Value == SwitchType.OFF)
			{
				// 第1線路
				_ = Quaneno.QSpeech.Core.Factory.OptionFactory.TryGetPin(project.Pins, option.Oky2Select.Key.Value, out NY4Pin Mode1_OKY2_Pin);

				table1.AppendLine().Append("Play_OKY2_1st: ");

				// The OKY2 block repeats the OKY1 logic with the OKY2 pin, its index and its own
				// labels.
				if (option.TableRandom.Value == SwitchType.OFF || Mode1_OKY2_Pin.InputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
				{
					table1.Append("Mod_OKY2_1st, ");
				}

				table1.Append("Switch(OKY2_INDEX) = [" + GetOKY_Sentence(Mode1_OKY2_Pin.Range, "Mode1", "OKY2") + "], OKY2_INDEX = 0,");

				if (Mode1_OKY2_Pin.InputOption.LoopEnd.Value == SwitchType.OFF)
				{
					table1.Append(string.Format(" OKY2_INDEX!=Mode1_OKY2_Range?Play_OKY2_1st, Key{0}_2_1st,", Collection_Pin3[Mode1_OKY2_Pin.PinType]));
				}

				table1.Append(" Play_OKY2_1st");

				if (option.ModeSwitch.Value == SwitchType.OFF)
				{
					// 第2線路
					table2.AppendLine().Append("Play_OKY2_2nd: ");
					if (option.TableRandom.Value == SwitchType.OFF || Mode1_OKY2_Pin.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
					{
						table2.Append("Mod_OKY2_2nd, ");
					}

					table2.Append("Switch(OKY2_INDEX) = [" + GetOKY_Sentence(Mode1_OKY2_Pin.Range_2nd, "Mode2", "OKY2") + "], OKY2_INDEX = 0,");

					if (Mode1_OKY2_Pin.InputOption_2nd.LoopEnd.Value == SwitchType.OFF)
					{
						table2.Append(string.Format(" OKY2_INDEX!=Mode2_OKY2_Range?Play_OKY2_2nd, Key{0}_2_2nd,", Collection_Pin3[Mode1_OKY2_Pin.PinType]));
					}

					table2.Append(" Play_OKY2_2nd");
				}
			}

			data = data.Replace("{#Play_OKY_1ST}", String.Format("{0}", table1));
			data = data.Replace("{#Play_OKY_2ND}", String.Format("{0}", table2));
		}

		private String GetOKY_Sentence(RuleOption_SentenceRange<Int32> range, String mode, String OKY)
		{
			// Lists Range.Value + 1 labels numbered from 1. A range of 2 with Mode1 and OKY1 gives
			// Mode1_OKY1_Sentence1,Mode1_OKY1_Sentence2,Mode1_OKY1_Sentence3 once the trailing
			// comma is trimmed. A negative range yields an empty string.
			var result = new StringBuilder();

			for (var i = 0; i < range.Value + 1; i++)
			{
				result.Append(String.Format("{0}_{1}_Sentence{2},", mode, OKY, i + 1));
			}

			return String.Format("{0}", result).Trim(',');
		}

		private void Genreater_Path_Sentence_Mode1(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			var sentence = new StringBuilder();

			// OTH0 sentences are labelled as OKY1 sentences and OTH1 as OKY2, the same mapping
			// TRnF uses when it picks OKY2 for SentenceType OTH1.
			if (project.Sentences[StepTableType.OTH0].Enabled)
			{
				sentence.AppendLine(GetSentence(project, StepTableType.OTH0, ModeSwitchType.Mode1, "Mode1_OKY1_Sentence", "Mode1_Sentence_End"));
			}

			if (project.Sentences[StepTableType.OTH1].Enabled)
			{
				sentence.AppendLine(GetSentence(project, StepTableType.OTH1, ModeSwitchType.Mode1, "Mode1_OKY2_Sentence", "Mode1_Sentence_End"));
			}

			var end_Path = new StringBuilder();

			// Builds the KeyID switch of Mode1_Sentence_End. Mode1_POP_END fills the first slot,
			// and each pin in enumeration order adds one slot: Mode1_TR{n}_End for a plain trigger
			// input, or X for outputs, the mode switch and motor-recover inputs. With Reset OFF,
			// Pin13 adds no slot.
			foreach (var pin in project.Pins.Where(kvp => { return option.Reset.Value != SwitchType.OFF || kvp.Key != PinType.Pin13; }))
			{
				if (pin.Value.IO.Value == PinIoModeType.IN && (option.ModeSwitch.Value != SwitchType.OFF || pin.Key != option.ModeSwitch.Key.Value) && (option.MotorRecover1.Value != SwitchType.OFF || pin.Key != option.MotorRecover1.InputPin.Value) && (option.MotorRecover2.Value != SwitchType.OFF || pin.Key != option.MotorRecover2.InputPin.Value))
				{
					end_Path.Append(String.Format("Mode1_TR{0}_End,", Collection_Pin3[pin.Key]));
				}
				else
				{
					end_Path.Append("X,");
				}
			}

			// When any sentence ends, playback stops, the IO state returns to INIT, and KeyID
			// selects where to go next.
			sentence.AppendLine("Mode1_Sentence_End: Stop, IO_State_INIT, Switch(KeyID)=[Mode1_POP_END," + String.Format("{0}", end_Path).Trim(',') + "]");

			data = data.Replace("{#SENTENCE_MODE1}", String.Format("{0}", sentence));
		}

		private void Genreater_Path_Sentence_Mode2(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;
			var sentence = new StringBuilder();

			if (project.Sentences_Page2[StepTableType.OTH0].Enabled)
			{
				sentence.AppendLine(GetSentence(project, StepTableType.OTH0, ModeSwitchType.Mode2, "Mode2_OKY1_Sentence", "Mode2_Sentence_End"));
			}

			if (project.Sentences_Page2[StepTableType.OTH1].Enabled)
			{
				sentence.AppendLine(GetSentence(project, StepTableType.OTH1, ModeSwitchType.Mode2, "Mode2_OKY2_Sentence", "Mode2_Sentence_End"));
			}

			// Mode 2 writes its end path only when at least one second-page table is enabled;
			// otherwise the token is cleared.
			if (sentence.Length > 0)
			{
				var end_Path = new StringBuilder();

				end_Path.Append("Mode2_POP_END,");

				foreach (var pin in project.Pins.Where(kvp => { return option.Reset.Value != SwitchType.OFF || kvp.Key != PinType.Pin13; }))
				{
					if (pin.Value.IO.Value == PinIoModeType.IN && (option.ModeSwitch.Value != SwitchType.OFF || pin.Key != option.ModeSwitch.Key.Value) && (option.MotorRecover1.Value != SwitchType.OFF || pin.Key != option.MotorRecover1.InputPin.Value) && (option.MotorRecover2.Value != SwitchType.OFF || pin.Key != option.MotorRecover2.InputPin.Value))
					{
						end_Path.Append(String.Format("Mode2_TR{0}_End,", Collection_Pin3[pin.Key]));
					}
					else
					{
						end_Path.Append("X,");
					}
				}

				sentence.AppendLine("Mode2_Sentence_End: Stop, IO_State_INIT, Switch(KeyID)=[" + String.Format("{0}", end_Path).Trim(',') + "]");
			}

			data = data.Replace("{#SENTENCE_MODE2}", String.Format("{0}", sentence));
		}

		private String GetSentence(QSpeechProject project, StepTableType type, ModeSwitchType mode, string format, string end)
		{
			// Mode1 reads the first page and Mode2 the second, so the same table type can hold
			// different sentences in each mode.
			var tree = mode == ModeSwitchType.Mode1 ? project.Sentences : project.Sentences_Page2;
			// Labels count from 1 in collection order, so the third sentence becomes format + "3",
			// as in Mode1_OKY1_Sentence3. The POP and key paths add 1 to their range values to
			// match.
			var _index = 1;
			var result = new StringBuilder();

			foreach (var sentence in tree[type].SentenceCollection)
			{
				result.Append(String.Format(format + "{0}: ", _index));
				result.AppendLine();

				// Steps without a section are skipped silently. When CheckProjectForBuild runs
				// first, it rejects such steps on the first page.
				foreach (var step in sentence.Where(step => step.Section.Value != null))
				{
					result.AppendLine(GetStep(step, OptionFactory.GetPins<NY4Pin>(project.Pins), (NY4Option)project.Option, project.VoiceSection));
				}

				// Each sentence ends with a jump to the mode's Sentence_End label, followed by a
				// blank line.
				result.AppendLine(end);
				result.AppendLine();

				_index += 1;
			}

			return String.Format("{0}", result);
		}

		private String GetStep(NY3Step step, Dictionary<PinType, NY4Pin> pins, NY4Option option, Option_Section voiceSection)
		{
			// Renders one step as a single comma-separated line. In order it holds the PA outputs,
			// optional LED blink masks, voice playback, silence delay, blink stop and IO reset.
			var result = new StringBuilder();

			if (option.Reset.Value == SwitchType.ON)
			{
				// PA lists the pins from highest to lowest, Pin13 Pin7 Pin6 Pin5. When Reset is
				// not ON, the Pin13 slot is X.
				result.Append(String.Format("PA=[{3} {2} {1} {0}],", Collection_StepOutputSignal.GetValue(pins, PinType.Pin5, step), Collection_StepOutputSignal.GetValue(pins, PinType.Pin6, step), Collection_StepOutputSignal.GetValue(pins, PinType.Pin7, step), Collection_StepOutputSignal.GetValue(pins, PinType.Pin13, step)));
			}
			else
			{
				result.Append(String.Format("PA=[X {2} {1} {0}],", Collection_StepOutputSignal.GetValue(pins, PinType.Pin5, step), Collection_StepOutputSignal.GetValue(pins, PinType.Pin6, step), Collection_StepOutputSignal.GetValue(pins, PinType.Pin7, step)));
			}

			// A non-empty blink setting is followed by Flash_INIT here and by StopBG1 at the end
			// of the step, so the two are always written together.
			var or = GetOutputSignal(pins, step.OutputSignal);

			if (or != string.Empty)
			{
				result.Append(or);
				result.Append(" Flash_INIT,");
			}

			if (step.Section.Value.SectionType != SectionType.Mute)
			{
				// PlayV names the voice by its position in the full section list, the same number
				// Generater_VoiceFile gives it, and the play speed in thousands, so a speed of
				// 8000 becomes 8K.
				result.Append(string.Format(" PlayV($V{0},{1}K),", voiceSection.Items.IndexOf(step.Section.Value), (Int32)step.PlaySpeed.Value / 1000f));
			}

			if (step.Section.Value.Mute.Value > 0)
			{
				// The mute length divided by the play speed, times 1000, is treated as
				// milliseconds. A mute of 8000 at speed 8000 gives 1000, written as Delay(1).
				var delay = (float)step.Section.Value.Mute.Value / (Int32)step.PlaySpeed.Value * 1000f;

				// Longer delays are split. A total of 20000 gives one Delay(15) from the integer
				// quotient, and the 5000 remainder becomes Delay(5).
				if (delay > MAX_DELAY)
				{
					var delayResult = new StringBuilder();

					for (var i = 0; i < (Int32)(delay / (Int32)MAX_DELAY); i++)
					{
						delayResult.Append(String.Format(" Delay({0}),", MAX_DELAY / 1000));
					}

					// An exact multiple of the maximum leaves no remainder and adds no extra
					// command.
					if (delay % MAX_DELAY > 0)
					{
						delayResult.Append(" " + GetDelayString(delay % MAX_DELAY) + ",");
					}
					result.Append(delayResult);
				}
				else
				{
					result.Append(" " + GetDelayString(delay) + ",");
				}
			}

			if (or != string.Empty)
			{
				result.Append(" StopBG1,");
			}

			result.Append(" IO_State_INIT,");

			return String.Format("{0}", result);
		}

		private String GetDelayString(float time)
		{
			// Below 4 ms the time goes out as SDelay in milliseconds, raised to 0.05 if smaller,
			// so 2 gives SDelay(2ms). From 4 ms up it becomes Delay in seconds, so 2000 gives
			// Delay(2).
			if (time < MIN_DELAY)
			{
				if (time < MIN_SDELAY)
				{
					time = MIN_SDELAY;
				}

				return String.Format("SDelay({0}ms)", time);
			}
			else
			{
				return String.Format("Delay({0})", (float)(time / 1000f));
			}
		}

		private String GetOutputSignal(Dictionary<PinType, NY4Pin> pins, IDictionary<PinType, ListRuleOption_Step<StepOutputSignalType>> signals)
		{
			// Builds three 4-bit masks, one per LED sink signal: LED_SinkSignal_60 feeds PA_6Hz,
			// _30 feeds PA_3Hz and _15 feeds PA_1_5Hz. Pin5 is bit 0, Pin6 bit 1, Pin7 bit 2 and
			// Pin13 bit 3. A pin counts only if it is in the map and both its signal and the pin
			// are enabled.
			int CFLP_12 = 0;
			CFLP_12 += (signals[PinType.Pin5].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.Pin5) && signals[PinType.Pin5].Enabled && pins[PinType.Pin5].Enabled) ? 0x1 : 0x0;
			CFLP_12 += (signals[PinType.Pin6].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.Pin6) && signals[PinType.Pin6].Enabled && pins[PinType.Pin6].Enabled) ? 0x2 : 0x0;
			CFLP_12 += (signals[PinType.Pin7].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.Pin7) && signals[PinType.Pin7].Enabled && pins[PinType.Pin7].Enabled) ? 0x4 : 0x0;
			CFLP_12 += (signals[PinType.Pin13].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.Pin13) && signals[PinType.Pin13].Enabled && pins[PinType.Pin13].Enabled) ? 0x8 : 0x0;

			int CFLP_35 = 0;
			CFLP_35 += (signals[PinType.Pin5].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.Pin5) && signals[PinType.Pin5].Enabled && pins[PinType.Pin5].Enabled) ? 0x1 : 0x0;
			CFLP_35 += (signals[PinType.Pin6].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.Pin6) && signals[PinType.Pin6].Enabled && pins[PinType.Pin6].Enabled) ? 0x2 : 0x0;
			CFLP_35 += (signals[PinType.Pin7].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.Pin7) && signals[PinType.Pin7].Enabled && pins[PinType.Pin7].Enabled) ? 0x4 : 0x0;
			CFLP_35 += (signals[PinType.Pin13].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.Pin13) && signals[PinType.Pin13].Enabled && pins[PinType.Pin13].Enabled) ? 0x8 : 0x0;

			int CFLP_68 = 0;
			CFLP_68 += (signals[PinType.Pin5].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.Pin5) && signals[PinType.Pin5].Enabled && pins[PinType.Pin5].Enabled) ? 0x1 : 0x0;
			CFLP_68 += (signals[PinType.Pin6].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.Pin6) && signals[PinType.Pin6].Enabled && pins[PinType.Pin6].Enabled) ? 0x2 : 0x0;
			CFLP_68 += (signals[PinType.Pin7].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.Pin7) && signals[PinType.Pin7].Enabled && pins[PinType.Pin7].Enabled) ? 0x4 : 0x0;
			CFLP_68 += (signals[PinType.Pin13].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.Pin13) && signals[PinType.Pin13].Enabled && pins[PinType.Pin13].Enabled) ? 0x8 : 0x0;

			// If any mask is set, all three are written, zeros included: Pin6 at 60 and Pin13 at
			// 15 give PA_6Hz = 0x2, PA_3Hz = 0x0, PA_1_5Hz = 0x8. When none is set, the empty
			// result tells GetStep to skip Flash_INIT and StopBG1.
			if (CFLP_12 > 0 || CFLP_35 > 0 || CFLP_68 > 0)
			{
				return String.Format(" PA_6Hz = 0x{0:X},", CFLP_12) + String.Format(" PA_3Hz = 0x{0:X},", CFLP_35) + String.Format(" PA_1_5Hz = 0x{0:X},", CFLP_68);
			}

			return string.Empty;
		}

		// 按鍵觸發區域
		private void Genreater_Path_Key_Trigger(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			var pins = OptionFactory.GetPins<NY4Pin>(project.Pins);

			#region 第一線路 按鍵腳

			// 第一線路 按鍵腳
			var path1_Position = new StringBuilder();
			// GetKeyTrigger turns each remaining pin into its block of trigger labels. Pins that
			// are not plain trigger inputs return an empty string and are dropped.
			foreach (var item in pins.Where(kvp => { return option.Reset.Value != SwitchType.OFF || kvp.Key != PinType.Pin13; }).Select(kvp => { return GetKeyTrigger(kvp.Value, (NY4Option)project.Option, pins, ModeSwitchType.Mode1); }).Where(key => key != string.Empty))
			{
				path1_Position.AppendLine(item);
			}

			data = data.Replace("{#Key Trigger Mode1}", String.Format("{0}", path1_Position));

			#endregion

			#region 第二線路 按鍵腳
			var path2_Position = new StringBuilder();
			// Mode 2 trigger labels exist only with the mode switch.
			if (option.ModeSwitch.Value == SwitchType.OFF)
			{
				foreach (var item in pins.Where(kvp => { return option.Reset.Value != SwitchType.OFF || kvp.Key != PinType.Pin13; }).Select(kvp => { return GetKeyTrigger(kvp.Value, (NY4Option)project.Option, pins, ModeSwitchType.Mode2); }).Where(key => key != string.Empty))
				{
					path2_Position.AppendLine(item);
				}
			}

			data = data.Replace("{#Key Trigger Mode2}", String.Format("{0}", path2_Position));

			#endregion
		}

		private string GetKeyTrigger(NY4Pin pin, NY4Option option, Dictionary<PinType, NY4Pin> pins, ModeSwitchType type)
		{
			// Outputs, Pin13 with Reset OFF, the mode switch pin and the motor-recover inputs get
			// no trigger labels, the same pins the Sentence_End switches mark X.
			if (pin.IO.Value == PinIoModeType.OUT || (option.Reset.Value == SwitchType.OFF && pin.PinType == PinType.Pin13)
				|| (option.ModeSwitch.Value == SwitchType.OFF && option.ModeSwitch.Key.Value == pin.PinType)
				|| (option.MotorRecover1.Value == SwitchType.OFF && option.MotorRecover1.InputPin.Value == pin.PinType)
				|| (option.MotorRecover2.Value == SwitchType.OFF && option.MotorRecover2.InputPin.Value == pin.PinType))
				return string.Empty;

			// The OKY pins are looked up in pins, whose indexer throws if an active OKY pin is
			// missing. Each stays null when its select option is not OFF.
			var Oky1 = option.Oky1Select.Value == SwitchType.OFF ? pins[option.Oky1Select.Key.Value] : null;
			var Oky2 = option.Oky2Select.Value == SwitchType.OFF ? pins[option.Oky2Select.Key.Value] : null;

			var OKY = string.Empty;
			// OKY names the OKY table this key drives. If the key is both OKY pins, the second
			// test wins and OKY is OKY2. An empty OKY means the key plays one fixed sentence.
			if (Oky1 != null && Oky1.PinType == pin.PinType)
			{
				OKY = "OKY1";
			}
			if (Oky2 != null && Oky2.PinType == pin.PinType)
			{
				OKY = "OKY2";
			}

			// Each key gets six label lines in a fixed order. Some lines hold only the label, for
			// the pause/resume key or when the options leave that state nothing to do.
			var Key = new StringBuilder();
			Key.AppendLine(GetKeyTrigger_TRnF(pin, option, Oky1, Oky2, type, OKY));
			Key.AppendLine(GetKeyTrigger_TRnR(pin, option, type));
			Key.AppendLine(GetKeyTrigger_OFFn(pin, option, type));
			Key.AppendLine(GetKeyTrigger_IRTn(pin, option, type));
			Key.AppendLine(GetKeyTrigger_TRn_End(pin, option, type, OKY));
			Key.AppendLine(GetKeyTrigger_Level_Sequential(pin, type, OKY));

			return String.Format("{0}", Key);
		}

		private string GetKeyTrigger_TRnF(NY4Pin pin, NY4Option option, NY4Pin OKY1, NY4Pin OKY2, ModeSwitchType type, string OKY)
		{
			// inputOption carries the settings of the mode being built, so the same pin can act
			// differently in mode 1 and mode 2.
			var inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;

			//-------------- TRnF --------------
			int value = Collection_Pin3[pin.PinType];

			var TRnF = new StringBuilder();
			TRnF.Append(string.Format("TR{0}F_{1}:", value, ModeString[(int)type]));
			// The pause/resume key gets a fixed line and returns early, skipping every other
			// setting. Play_Pause is written by Genreater_Path_Pause_Resume.
			if (option.PauseResume.Value == SwitchType.OFF && option.PauseResume.Key.Value == pin.PinType)
			{
				TRnF.Append(" Voice?Play_Pause, Delay(0)?Play_Pause, ResumeV, ResumeD(0), ResumeD(1)");
				return String.Format("{0}", TRnF);
			}

			int stateRow = 0;

			// stateRow picks which Key{n}_{0,1,2} state row is active while the key plays: 2 for
			// toggle or loop on/off, 1 for level trigger, 0 otherwise. It must match the rows
			// written by Get_InputState_Pin.
			if (inputOption.Toggle.Value == SwitchType.OFF || inputOption.LoopOnOff.Value == SwitchType.OFF)
			{
				stateRow = 2;
			}
			else if (inputOption.TriggerMode.RI.Value == PinTriggerMode3.LEVEL)
			{
				stateRow = 1;
			}

			// Pressing this key resets each other OKY table whose own pin has Reset OFF for this
			// mode. A key never resets its own table here.
			if (OKY1 != null && OKY1.PinType != pin.PinType)
			{
				if ((type == ModeSwitchType.Mode1 ? OKY1.InputOption : OKY1.InputOption_2nd).Reset.Value == SwitchType.OFF)
				{
					TRnF.Append(" OKY1_Reset,");
				}
			}

			if (OKY2 != null && OKY2.PinType != pin.PinType)
			{
				if ((type == ModeSwitchType.Mode1 ? OKY2.InputOption : OKY2.InputOption_2nd).Reset.Value == SwitchType.OFF)
				{
					TRnF.Append(" OKY2_Reset,");
				}
			}

			// KeyID takes the key's Collection_Pin3 number, which the Sentence_End KeyID switch
			// reads after playback.
			TRnF.Append(string.Format(" Stop, Key{0}_{1}_{2}, KeyID={0}", value, stateRow, ModeString[(int)type]));

			// EdgeLoop OFF sets flag bits 0 and 1 (0x3); otherwise only bit 0 is set. TRnR clears
			// bit 0, OFFn clears bit 1, and TRn_End tests them to choose a replay.
			TRnF.Append(inputOption.EdgeLoop.Value == SwitchType.OFF ? ", KeyFlag=0x3" : ", KeyFlag.0=1");
			TRnF.Append(", IO_State_INIT");

			if (OKY == string.Empty)
			{
				// A key that is not an OKY key jumps straight to its sentence: SentenceType OTH1
				// picks the OKY2 labels and anything else OKY1, numbered Range.Value + 1. A range
				// of 4 in mode 1 on OTH0 gives Mode1_OKY1_Sentence5.
				string mode = (type == ModeSwitchType.Mode1 ? pin.Range : pin.Range_2nd).SentenceType.Value == StepTableType.OTH1 ? "OKY2" : "OKY1";
				int temp = type == ModeSwitchType.Mode1 ? pin.Range.Value + 1 : pin.Range_2nd.Value + 1;
				TRnF.Append(string.Format(", {0}_{1}_Sentence{2}", ModeString2[(int)type], mode, temp));
			}
			else
			{
				// An OKY key sets its table index instead, at random for the RANDOM trigger
				// function or by incrementing otherwise, and then jumps to its Play_OKY line,
				// where the index picks the sentence.
				TRnF.Append(inputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM ? ", " + OKY + "_INDEX = Random" : (", " + OKY + "_INDEX++"));
			}

			if (inputOption.LoopEnd.Value == SwitchType.OFF)
			{
				TRnF.Append(string.Format(", {0}_INDEX != {1}_{0}_Range ? Play_{0}_{2}", OKY, ModeString2[(int)type], ModeString[(int)type]));
				TRnF.Append(string.Format(", Key{0}_2_{1}", value, ModeString[(int)type]));
			}

			if (OKY != string.Empty)
			{
				TRnF.Append(", Play_" + OKY + "_" + ModeString[(int)type]);
			}

			return String.Format("{0}", TRnF);
		}

		private string GetKeyTrigger_TRnR(NY4Pin pin, NY4Option option, ModeSwitchType type)
		{
			int value = Collection_Pin3[pin.PinType];

			var inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;

			//-------------- TRnR --------------
			var TRnR = new StringBuilder();
			TRnR.Append(string.Format("TR{0}R_{1}:", value, ModeString[(int)type]));
			if (option.PauseResume.Value == SwitchType.OFF && option.PauseResume.Key.Value == pin.PinType)
			{
				return String.Format("{0}", TRnR);
			}

			// With trigger mode EF, release stops playback, clears bit 0, resets IO and continues
			// at TR{n}_End. Other modes only clear bit 0.
			TRnR.Append(inputOption.TriggerMode.UH.Value == PinTriggerMode2.EF ? string.Format(" Stop, KeyFlag.0=0, IO_State_INIT, {0}_TR{1}_End", ModeString2[(int)type], value) : " KeyFlag.0=0");

			return String.Format("{0}", TRnR);
		}

		private string GetKeyTrigger_OFFn(NY4Pin pin, NY4Option option, ModeSwitchType type)
		{
			int value = Collection_Pin3[pin.PinType];

			var inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;

			//-------------- OFFn --------------
			var OFFn = new StringBuilder();
			OFFn.Append(string.Format("OFF{0}_{1}: ", value, ModeString[(int)type]));
			if (option.PauseResume.Value == SwitchType.OFF && option.PauseResume.Key.Value == pin.PinType)
			{
				return String.Format("{0}", OFFn);
			}

			// Stop, IO_State_INIT and the jump to Sentence_End share one condition, so they appear
			// together or not at all. KeyFlag.1 = 0 is added only for LoopOnOff or LoopEnd.
			// Trim(',') removes only a comma at either end of the text.
			if (inputOption.Toggle.Value == SwitchType.OFF || inputOption.LoopOnOff.Value == SwitchType.OFF || inputOption.LoopEnd.Value == SwitchType.OFF)
			{
				OFFn.Append(" Stop,");
			}

			if (inputOption.LoopOnOff.Value == SwitchType.OFF || inputOption.LoopEnd.Value == SwitchType.OFF)
			{
				OFFn.Append(" KeyFlag.1 = 0,");
			}

			if (inputOption.Toggle.Value == SwitchType.OFF || inputOption.LoopOnOff.Value == SwitchType.OFF || inputOption.LoopEnd.Value == SwitchType.OFF)
			{
				OFFn.Append(" IO_State_INIT,");
			}

			if (inputOption.Toggle.Value == SwitchType.OFF || inputOption.LoopOnOff.Value == SwitchType.OFF || inputOption.LoopEnd.Value == SwitchType.OFF)
			{
				OFFn.Append(" " + ModeString2[(int)type] + "_Sentence_End");
			}

			return String.Format("{0}", OFFn).Trim(',');
		}

		private string GetKeyTrigger_IRTn(NY4Pin pin, NY4Option option, ModeSwitchType type)
		{
			int value = Collection_Pin3[pin.PinType];

			//-------------- IRTn --------------
			var IRTn = new StringBuilder();
			IRTn.Append(string.Format("IRT{0}_{1}: ", value, ModeString[(int)type]));
			if (option.PauseResume.Value == SwitchType.OFF && option.PauseResume.Key.Value == pin.PinType)
			{
				return String.Format("{0}", IRTn);
			}

			// The IRT state only sets flag bit 0, which TRn_End tests for level and sequential
			// replays.
			IRTn.Append(" KeyFlag.0 = 1");

			return String.Format("{0}", IRTn);
		}

		private string GetKeyTrigger_TRn_End(NY4Pin pin, NY4Option option, ModeSwitchType type, string OKY)
		{
			int value = Collection_Pin3[pin.PinType];

			var range = type == ModeSwitchType.Mode1 ? pin.Range.Value + 1 : pin.Range_2nd.Value + 1;
			var inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;

			// Uses the same OKY1/OKY2 choice and + 1 numbering as TRnF, so a replay returns to the
			// sentence the key started.
			string mode = (type == ModeSwitchType.Mode1 ? pin.Range : pin.Range_2nd).SentenceType.Value == StepTableType.OTH1 ? "OKY2" : "OKY1";

			var TRn_End = new StringBuilder();
			TRn_End.Append(string.Format("{0}_TR{1}_End: ", ModeString2[(int)type], value));
			if (option.PauseResume.Value == SwitchType.OFF && option.PauseResume.Key.Value == pin.PinType)
			{
				return String.Format("{0}", TRn_End);
			}

			// The first matching case decides how TR{n}_End continues. Sequential play with
			// EdgeLoop tests bit 1 and sequential alone tests bit 0, both going to
			// Level_Sequential. Edge loop alone replays on bit 1, and a LEVEL EL trigger replays
			// on bit 0. Otherwise no jump is added.
			if (inputOption.EdgeLoop.Value == SwitchType.OFF && inputOption.SentenceSeq.Value == SwitchType.OFF)
			{
				TRn_End.Append("KeyFlag.1=1?" + ModeString2[(int)type] + "_Level_Sequential, ");
			}
			else if (inputOption.SentenceSeq.Value == SwitchType.OFF)
			{
				TRn_End.Append("KeyFlag.0=1?" + ModeString2[(int)type] + "_Level_Sequential, ");
			}
			else if (inputOption.EdgeLoop.Value == SwitchType.OFF)
			{
				TRn_End.Append(OKY != string.Empty ? "KeyFlag.1=1?Play_" + OKY + "_" + ModeString[(int)type] + ", " : string.Format("KeyFlag.1=1?{0}_{1}_Sentence{2}, ", ModeString2[(int)type], mode, range));
			}
			else if (inputOption.TriggerMode.EL.Value == PinTriggerMode1.LEVEL)
			{
				TRn_End.Append(OKY != string.Empty ? "KeyFlag.0=1?Play_" + OKY + "_" + ModeString[(int)type] + ", " : string.Format("KeyFlag.0=1?{0}_{1}_Sentence{2}, ", ModeString2[(int)type], mode, range));
			}

			// Afterwards KeyID and all flags are cleared, motor recovery runs when either channel
			// is in use, and the key's state row 0 is restored.
			TRn_End.Append("KeyID=0, KeyFlag=0");
			if (option.MotorRecover1.Value == SwitchType.OFF || option.MotorRecover2.Value == SwitchType.OFF)
			{
				TRn_End.Append(", Motor_Recover");
			}
			TRn_End.Append(String.Format(", key{0}_0_{1}", value, ModeString[(int)type]));

			return String.Format("{0}", TRn_End);
		}

		private string GetKeyTrigger_Level_Sequential(NY4Pin pin, ModeSwitchType type, string OKY)
		{
			int value = Collection_Pin3[pin.PinType];

			var inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;

			//-------------- Mode1_Level_Sequential
			var level_Sequential = new StringBuilder();
			// Only sequential keys get this label. It advances the OKY index and plays the table
			// again, and when LoopEnd is OFF it first moves to state row 1, then checks the range
			// and moves to row 2.
			if (inputOption.SentenceSeq.Value == SwitchType.OFF)
			{
				level_Sequential.Append(ModeString2[(int)type] + "_Level_Sequential: ");
				level_Sequential.Append(OKY + "_INDEX++");
				if (inputOption.LoopEnd.Value == SwitchType.OFF)
				{
					level_Sequential.Append(string.Format(", Key{0}_1_{1}", value, ModeString[(int)type]));
					level_Sequential.Append(string.Format(", {0}_INDEX!={1}_{0}_Range?Play_{0}_{2}", OKY, ModeString2[(int)type], ModeString[(int)type]));
					level_Sequential.Append(string.Format(", Key{0}_2_{1}", value, ModeString[(int)type]));
				}
				level_Sequential.Append(", Play_" + OKY + "_" + ModeString[(int)type]);
			}

			return String.Format("{0}", level_Sequential);
		}

		// 回馬達參數
		private void Genreater_Path_Motor_Recover(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			IDictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);

			//--------------- Motor_Recover ---------------
			var motor_Recover = new StringBuilder();

			// [Motor_Recover]
			if (option.MotorRecover1.Value == SwitchType.OFF || option.MotorRecover2.Value == SwitchType.OFF)
			{
				// Written when either recover channel is in use. Motor_Recover switches recovery
				// on, waits the time from Collectionping_MotorRecoverTime and continues at
				// Motor_Recover_OK. That label switches recovery off and, with the mode switch,
				// reads the switch pin to pick the mode 1 path on 1 and the mode 2 path otherwise.
				motor_Recover.Append("Motor_Recover: Motor_Recover_On, Delay(" + Collectionping_MotorRecoverTime[option.MotorRecoverTime.Value] + "), Motor_Recover_OK");
				motor_Recover.AppendLine();
				motor_Recover.Append("Motor_Recover_OK: Motor_Recover_Off,");
				if (option.ModeSwitch.Value == SwitchType.OFF)
				{
					motor_Recover.Append(" " + Collection_Pin[option.ModeSwitch.Key.Value] + "=1?Mode1_Motor_Recover_OK,");
					motor_Recover.Append(" Mode2_Motor_Recover_OK");
				}
				else
				{
					motor_Recover.Append(" Mode1_Motor_Recover_OK");
				}
				motor_Recover.AppendLine();
				motor_Recover.Append("Mode1_Motor_Recover_OK: Input_INIT_1st");
				if (option.ModeSwitch.Value == SwitchType.OFF)
				{
					motor_Recover.AppendLine();
					motor_Recover.Append("Mode2_Motor_Recover_OK: Input_INIT_2nd");
				}

			}

			if (option.MotorRecover1.Value == SwitchType.OFF)
			{
				motor_Recover.AppendLine();
				// TR_M1_Input sets flag bit 2, drives the channel 1 output pin to 0 for PMOS and 1
				// otherwise, and stops background 1. When both channels are in use, it moves on to
				// Motor_Recover_OK only if bit 3, set by TR_M2_Input, is already set, so the OK
				// path follows whichever input arrives second.
				motor_Recover.Append("TR_M1_Input: KeyFlag.2=1,");
				motor_Recover.Append((pins[option.MotorRecover1.OutputPin.Value].OutputOption.OutputType.Value == PinOutputType.PMOS) ? " " + Collection_Pin[option.MotorRecover1.OutputPin.Value] + "=0," : " " + Collection_Pin[option.MotorRecover1.OutputPin.Value] + "=1,");
				motor_Recover.Append(" StopBG1");
				motor_Recover.Append((option.MotorRecover2.Value == SwitchType.OFF) ? ", KeyFlag.3=1?Motor_Recover_OK" : ", Motor_Recover_OK");
			}

			if (option.MotorRecover2.Value == SwitchType.OFF)
			{
				motor_Recover.AppendLine();
				// Mirror for channel 2: it sets bit 3, stops background 2, and waits on bit 2 when
				// channel 1 is also in use.
				motor_Recover.Append("TR_M2_Input: KeyFlag.3=1,");
				motor_Recover.Append((pins[option.MotorRecover2.OutputPin.Value].OutputOption.OutputType.Value == PinOutputType.PMOS) ? " " + Collection_Pin[option.MotorRecover2.OutputPin.Value] + "=0," : " " + Collection_Pin[option.MotorRecover2.OutputPin.Value] + "=1,");
				motor_Recover.Append(" StopBG2");
				motor_Recover.Append((option.MotorRecover1.Value == SwitchType.OFF) ? ", KeyFlag.2=1?Motor_Recover_OK" : ", Motor_Recover_OK");
			}

			data = data.Replace("{#PATH_MOTOR_RECOVER1}", String.Format("{0}", motor_Recover));
		}

		// 暫停-恢復參數
		private void Genreater_Path_Pause_Resume(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			//-------- Play_Pause函式 --------
			var playPause = string.Empty;
			// Play_Pause is written only when pause/resume is in use. It is the target of the
			// pause key's TRnF line.
			if (option.PauseResume.Value == SwitchType.OFF)
			{
				playPause = "Play_Pause: PauseV, PauseD(0), PauseD(1)";
			}

			data = data.Replace("{#PATH_PAUSE_RESUME}", playPause);
		}

		// 於背景 [線路1] 回復馬達
		private void Generater_Background1(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;
			//------------- 背景1 ------------
			var bg1 = new StringBuilder();
			if (option.MotorRecover1.Value == SwitchType.OFF)
			{
				// With recover 1 in use, Motor1_Recover jumps to TR_M1_Input once its input pin
				// reads 0, and otherwise runs Motor1_Recover_Signal, which inverts the output pin.
				// For a signal other than NONE, it waits the delay from
				// Collection_MotorRecoverOutputSignal and repeats. Generater_Marco names this
				// label in {#MOTOR_RECOVER1}.
				bg1.Append("Motor1_Recover: " + Collection_Pin[option.MotorRecover1.InputPin.Value] + "=0?TR_M1_Input, Motor1_Recover_Signal");
				bg1.AppendLine();
				bg1.Append("Motor1_Recover_Signal:");
				bg1.Append(" !" + Collection_Pin[option.MotorRecover1.OutputPin.Value]);
				if (option.MotorRecover1.Signal.Value != RecoverSignalType.NONE)
				{
					bg1.Append(string.Format(", Delay({0})", Collection_MotorRecoverOutputSignal[option.MotorRecover1.Signal.Value]));
					bg1.Append(", Motor1_Recover_Signal");
				}
			}

			data = data.Replace("{#BG1_MOTOR_RECOVER1}", String.Format("{0}", bg1));
		}

		// 於背景 [線路2] 回復馬達
		private void Generater_Background2(ref String data, QSpeechProject project)
		{
			var option = (NY4Option)project.Option;

			//------------- 背景2 ------------
			var bg2 = new StringBuilder();
			if (option.MotorRecover2.Value == SwitchType.OFF)
			{
				// Same background logic for recover channel 2, using the Motor2_Recover name that
				// Generater_Marco writes into {#MOTOR_RECOVER2}.
				bg2.Append("Motor2_Recover: " + Collection_Pin[option.MotorRecover2.InputPin.Value] + "=0?TR_M2_Input, Motor2_Recover_Signal");
				bg2.AppendLine();
				bg2.Append("Motor2_Recover_Signal:");
				bg2.Append(" !" + Collection_Pin[option.MotorRecover2.OutputPin.Value]);
				if (option.MotorRecover2.Signal.Value != RecoverSignalType.NONE)
				{
					bg2.Append(string.Format(", Delay({0})", Collection_MotorRecoverOutputSignal[option.MotorRecover2.Signal.Value]));
					bg2.Append(", Motor2_Recover_Signal");
				}
			}

			data = data.Replace("{#BG2_MOTOR_RECOVER2}", String.Format("{0}", bg2));
		}
		#endregion

		// 生成專案設定檔
		public AbstractConfigureFile BuildConfigure(QSpeechProject project)
		{
			return null;
		}

		/// <summary>
		/// Its values index ModeString and ModeString2, with Mode1 as 0 and Mode2 as 1, so the
		/// members must not be reordered.
		/// </summary>
		private enum ModeSwitchType
		{
			Mode1,
			Mode2,
		}
	}
}
