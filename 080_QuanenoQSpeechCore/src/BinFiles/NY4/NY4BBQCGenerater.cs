/*
 * Builds a chip configuration script by filling the template resource with text derived from a
 * QSpeechProject. The derived text covers option settings, voice files, pin IO, input-state
 * tables, symbols, assembly helpers, macros, control paths and background paths. Build runs a
 * fixed sequence of private generator steps, and each step takes the whole template by ref and
 * replaces only its own {#...} placeholders. CheckProjectForBuild is separate and is not called by
 * Build; it throws on the first invalid setting it finds. Labels for two modes are produced side
 * by side: ModeString and ModeString2 turn a ModeSwitchType into the "1st"/"2nd" suffix and the
 * "Mode1"/"Mode2" prefix, and most Mode2 text depends on the mode switch option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Properties;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core.BinFiles.NY4
{
	/// <summary>
	/// Mode1、Mode2 支援 4位元 輸出腳位
	/// </summary>
	internal class NY4BBQCGenerater : IQCBuilder
	{
		/// <summary>
		/// Upper bound for a single emitted delay, in the same units as the delay computed in
		/// GetStep. Longer delays are split into chunks of this size, each written as Delay(15),
		/// which agrees with GetDelayString dividing by 1000.
		/// </summary>
		private const Int32 MAX_DELAY = 15000;

		/// <summary>
		/// Delays below this value are written by GetDelayString as SDelay(...ms) instead of
		/// Delay(...). For example, 3.5 becomes SDelay(3.5ms), while 4 becomes Delay(0.004).
		/// </summary>
		private const Single MIN_DELAY = 4;

		/// <summary>
		/// Smallest SDelay value that GetDelayString writes; any smaller delay is raised to it, so
		/// 0.01 becomes SDelay(0.05ms).
		/// </summary>
		private const Single MIN_SDELAY = 0.05f;

		/// <summary>
		/// Lookup tables indexed by option values or pin types. The FlashDynamic table supplies the
		/// {#FD} text, and the Factor table supplies the factor column of each voice file line.
		/// </summary>
		protected Tree_FlashDynamic Collection_FD { get; }

		protected Tree_Factor Collection_Factor { get; }

		/// <summary>
		/// Collection_Pin supplies the pin text used in path conditions and assignments, and
		/// Collection_Pin2 appears only in the 1 kHz test path. Collection_Pin3 supplies the
		/// integer written into TRnF, Keyn, OFFn, IRTn and TRn_End labels. Collection_Pin4 supplies
		/// the bit position used for the PAM and PBM masks.
		/// </summary>
		protected Tree_PinName1 Collection_Pin { get; }

		protected Tree_PinName2 Collection_Pin2 { get; }

		protected Tree_PinName3 Collection_Pin3 { get; }

		protected Tree_PinName4 Collection_Pin4 { get; }

		/// <summary>
		/// Lookups for motor recover signal delays, motor recover time delays, and the per-step
		/// output values written into each step's PA and PB columns.
		/// </summary>
		protected Tree_MotorRecoverOutputSignal Collectionping_MotorRecoverOutputSignal { get; }

		protected Tree_MotorRecoverTime Collectionping_MotorRecoverTime { get; }

		protected Tree_StepOutputSignal Collectionping_StepOutputSignal { get; }

		/// <summary>
		/// Every lookup table is created once here; the properties are get-only, so the tables are
		/// reused by every Build call on this instance.
		/// </summary>
		public NY4BBQCGenerater()
		{
			this.Collection_FD = new Tree_FlashDynamic();
			this.Collection_Factor = new Tree_Factor();
			this.Collection_Pin = new Tree_PinName1();
			this.Collection_Pin2 = new Tree_PinName2();
			this.Collection_Pin3 = new Tree_PinName3();
			this.Collection_Pin4 = new Tree_PinName4();
			this.Collectionping_MotorRecoverOutputSignal = new Tree_MotorRecoverOutputSignal();
			this.Collectionping_MotorRecoverTime = new Tree_MotorRecoverTime();
			this.Collectionping_StepOutputSignal = new Tree_StepOutputSignal();
		}

		/// <summary>
		/// Starts from the template resource and passes it through each generator by ref. Each
		/// generator replaces only its own placeholders, so a placeholder that no step matches,
		/// such as a MARCO entry for a pin absent from the project, stays in the returned text.
		/// </summary>
		public String Build(QSpeechProject project)
		{
			String data = Properties.Resources.NY4BBQCTemplate;
			//選項－選項、變數
			this.Generater_Option(ref data, project);
			//語音素材－檔案
			this.Generater_VoiceFile(ref data, project);
			//輸入輸出－IO、輸入狀態
			this.Generater_IO(ref data, project);
			this.Generater_InputeState(ref data, project);
			//語音範例－代號、範例
			this.Generater_Symbol(ref data, project);
			// Generater_ASM must emit the Mod_OKY1 block labels that the Play_OKY paths written
			// later by Generater_Path call when random selection is on.
			this.Generater_ASM(ref data, project);
			//設定項目－巨集
			this.Generater_Marco(ref data, project);
			//程序控制－路徑
			this.Generater_Path(ref data, project);
			this.Generater_Background1(ref data, project);
			this.Generater_Background2(ref data, project);
			return data;
		}

        /// <summary>
        /// Validates the project and throws an Exception carrying a factory message at the first
        /// problem found. Checks run in this order: an empty client name; then, for each enabled
        /// page-one table, too many sentences, too many steps in a sentence, or a step without a
        /// voice section; finally, an empty page-two OKY1 or OKY2 table while the mode switch is
        /// on.
        /// </summary>
        public void CheckProjectForBuild(QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			if (project.Info.Client.Value.Trim() == String.Empty)
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.W0009));
			}
			// Only enabled tables are checked, and only enabled tables are later turned into
			// sentence paths by the Genereater_Path_Sentence methods.
			foreach (var pair in project.Sentences.Items.Where(stepTable => stepTable.Value.Enabled))
			{
				if (pair.Value.SentenceCount > pair.Value.MaxSentenceCount)
				{
					throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, $"{pair.Value.MaxSentenceCount}"));
				}
				foreach (var sentence in pair.Value.SentenceCollection)
				{
					if (sentence.Count > pair.Value.MaxStepCount)
					{
						throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, $"{pair.Value.MaxSentenceCount}"));
					}
					// The loop body throws, so this reports only the first step whose section is
					// null. The message names the table and the three-digit step index, so step 7
					// is shown as 007.
					foreach (var step in sentence.Where(step => step.Section.Value == null))
					{
						throw new Exception(MessageFactory.GetMessage(ErrorCode.W0006, OptionFactory.GetOptionText<StepTableType>(project.Chip.ICSeries, pair.Key), String.Format("{0:D3}", step.StepIndex)));
					}
				}
			}

			// A page-two table fails this check only when it is enabled, holds zero sentences and
			// the mode switch is on.
			if (project.Sentences_Page2[StepTableType.OKY1].Enabled && project.Sentences_Page2[StepTableType.OKY1].SentenceCount < 1 && option.ModeSwitch.Value == SwitchType.On)
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0051));
			}
			if (project.Sentences_Page2[StepTableType.OKY2].Enabled && project.Sentences_Page2[StepTableType.OKY2].SentenceCount < 1 && option.ModeSwitch.Value == SwitchType.On)
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0051));
			}
		}

		/// <summary>
		/// Fills the header placeholders from the option set: chip, client, VDD, PWM, reset, flash
		/// dynamic, random, short debounce, power-on trigger and package test. The package test
		/// placeholder is always emptied.
		/// </summary>
		private void Generater_Option(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			Dictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
			// OKY1 is the pin chosen for OKY1 when that option is on and the pin exists in the
			// project; otherwise it is null. The random test below reads its trigger functions
			// only when it is set.
			if (option.Oky1Select.Value != SwitchType.On || !OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.Oky1Select.Key.Value, out NY4Pin OKY1))
			{
				OKY1 = null;
			}
			data = data.Replace("{#ICBODY}", String.Format("{0}", project.Chip.Value));
			data = data.Replace("{#CLIENT}", project.Info.Client.Value);
			data = data.Replace("{#VDD}", option.VDD.Value.GetDescription());
			data = data.Replace("{#PWM_CURRENT}", option.PWM.Value == PWMTypes.Large ? "Large" : "Normal");
			data = data.Replace("{#RESET}", option.Reset.Value == SwitchType.On ? "Reset = P:W" : string.Empty);
			data = data.Replace("{#FD}", this.Collection_FD[option.FlashDynamic.Value]);
			// A random line is written when table random is on or the OKY1 pin uses RANDOM in
			// either mode. The interpolation formats the integer 0XFF in decimal, so the line
			// reads "Random = 255".
			var random = string.Empty;
			if (option.TableRandom.Value == SwitchType.On || OKY1 != null && OKY1.InputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM || OKY1 != null && OKY1.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
			{
				random = $"Random = {0XFF}";
			}
			data = data.Replace("{#RANDOM}", random);
			// Joins every pin set to short debounce as a comma list of PinType names, so PA0 and
			// PB1 give "ShortDebounce = PA0,PB1". With no such pin the placeholder becomes empty.
			StringBuilder builder = new StringBuilder();
			foreach (var kvp in pins.Where(kvp => kvp.Value.InputOption.Debounce.Value == DebounceType.Short))
			{
				builder.Append($"{kvp.Key},");
			}
			data = data.Replace("{#SHORT_DEBOUNCE}", builder.Length > 0 ? "ShortDebounce = " + $"{builder}".Trim(',') : string.Empty);
			data = data.Replace("{#POWER_ON_TRIGGER}", option.PowerOnPlay.Value == SwitchType.Off ? "Disable" : "Enable");
			data = data.Replace("{#PACKAGE_TEST}", string.Empty);
		}

		/// <summary>
		/// Writes one line per non-mute voice section. The V number is the section's index in the
		/// full section list, mute sections included, so numbers can skip: sections [voice, mute,
		/// voice] give V0 and V2. GetStep uses the same IndexOf, so its PlayV references match
		/// these lines.
		/// </summary>
		private void Generater_VoiceFile(ref String data, QSpeechProject project)
		{
			StringBuilder builder = new StringBuilder();
			foreach (var section in project.VoiceSection.Items.Where(section => section.SectionType != SectionType.Mute))
			{
				builder.AppendLine(String.Format("V{0} = {1} /{2} /fs",
					project.VoiceSection.Items.IndexOf(section),
					section.Path.Value,
					this.Collection_Factor[section.Factor.Value]));
			}
			data = data.Replace("{#VoiceFiles}", $"{builder}");
		}

		/// <summary>
		/// Writes an input declaration for each listed pin and the pull-high resistor list.
		/// </summary>
		private void Generater_IO(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			Dictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
			// {#DIRECT} is 7 when reset is on and 8 otherwise, matching how PB4 is dropped from
			// the pin lists whenever reset is on.
			Int32 direct = option.Reset.Value == SwitchType.On ? 7 : 8;
			data = data.Replace("{#DIRECT}", $"{direct}");
			StringBuilder io = new StringBuilder();
			List<String> resistor = new List<String>();
			// Splits a pin text into its leading non-digit part and trailing digits, so a text
			// like PA0 is written as PA.0. A text that does not match this shape produces neither
			// an IO line nor a resistor entry.
			Regex regex = new Regex(@"^([\D]+)([^\D]+)$");
			foreach (var kvp in pins.Where(pin => option.Reset.Value == SwitchType.Off || pin.Key != PinType.PB4))
			{
				Match match = regex.Match(kvp.Value.Text);
				if (match.Success)
				{
					// Every listed pin is declared as an input here, whatever its IO setting.
					// Floating pins get a low trigger, and the others are declared pull-high.
					io.AppendLine($"{match.Groups[1]}.{match.Groups[2]} = [Direction:Input, {(kvp.Value.InputOption.InputType.Value == PinInputType.Floating ? "InputType:floating, Trigger:low, " : "InputType:pull-high, ")}Initial:low, Busy:low]");
					if (kvp.Value.InputOption.InputType.Value != PinInputType.Floating)
					{
						// Only non-floating pins get a resistor entry: strong when the option is
						// K33 and weak otherwise. Entries are joined with ", ".
						resistor.Add($"{match.Groups[1]}.{match.Groups[2]}:{(option.PullHighResistor.Value == ResistanceType.K33 ? "strong" : "weak")}");
					}
				}
			}
			// Trim drops the line break left by the last AppendLine, along with any other outer
			// whitespace.
			data = data.Replace("{#IO}", $"{io}".Trim());
			data = data.Replace("{#INPUT_RESISTOR}", String.Join(", ", resistor));
		}

		/// <summary>
		/// The input state text comes in two parts: a pin table for each mode and a single motor
		/// recover row.
		/// </summary>
		private void Generater_InputeState(ref String data, QSpeechProject project)
		{
			this.Generater_InputState_Pin(ref data, project);
			this.Generate_InputState_Motro_Recover(ref data, project);
		}

		/// <summary>
		/// The Mode1 table is always written. The Mode2 table is written only when the mode switch
		/// is on; otherwise its placeholder is emptied.
		/// </summary>
		private void Generater_InputState_Pin(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			String mode1 = this.Get_InputState_Pin(project, ModeSwitchType.Mode1);
			data = data.Replace("{#INPUT_STATE_MODE1}", mode1);
			String mode2 = String.Empty;
			if (option.ModeSwitch.Value == SwitchType.On)
			{
				mode2 = this.Get_InputState_Pin(project, ModeSwitchType.Mode2);
			}
			data = data.Replace("{#INPUT_STATE_MODE2}", mode2);
		}

		/// <summary>
		/// Builds one mode's input state table. It starts with a Mode_Reset row and an Input_INIT
		/// row, each with one cell per column pin from Get_InputState_Count. Then, for every pin
		/// returned with inputState true, it adds Keyn_0, Keyn_1 and Keyn_2 rows showing the cells
		/// while that pin is the active key. The TRnF paths from GetKeyTrigger_TRnF jump to one of
		/// these Keyn rows by name.
		/// </summary>
		private String Get_InputState_Pin(QSpeechProject project, ModeSwitchType type)
		{
			NY4Option option = (NY4Option)project.Option;
			StringBuilder result = new StringBuilder();
			result.Append("Mode_Reset_" + this.ModeString[(Int32)type] + ":    ");
			foreach (PinType pinType in this.Get_InputState_Count(project.Pins, option, false))
			{
				result.Append(this.Get_InputState_Mode_Reset(project.Pins[pinType], option, type));
			}
			result.AppendLine();

			result.AppendLine();
			result.Append("Input_INIT_" + this.ModeString[(Int32)type] + ":    ");
			foreach (PinType pinType in this.Get_InputState_Count(project.Pins, option, false))
			{
				result.Append(this.Get_InputState_INIT(project.Pins[pinType], option, type));
			}
			result.AppendLine();
			// With inputState true and no input pin, the list is empty, so no Key rows are
			// written.
			foreach (PinType pinType in this.Get_InputState_Count(project.Pins, option, true))
			{
				result.AppendLine();
				result.Append($"Key{this.Collection_Pin3[pinType]}_0_{this.ModeString[(Int32)type]}:    ");
				foreach (PinType pinType2 in this.Get_InputState_Count(project.Pins, option, false))
				{
					result.Append(this.Get_InputState_Key0(project.Pins[pinType2], option, type, pinType));
				}
				result.AppendLine();
				result.Append($"Key{this.Collection_Pin3[pinType]}_1_{this.ModeString[(Int32)type]}:    ");
				foreach (PinType pinType2 in this.Get_InputState_Count(project.Pins, option, false))
				{
					result.Append(this.Get_InputState_Key1(project.Pins[pinType2], option, type, pinType));
				}
				result.AppendLine();
				result.Append($"Key{this.Collection_Pin3[pinType]}_2_{this.ModeString[(Int32)type]}:    ");
				foreach (PinType pinType2 in this.Get_InputState_Count(project.Pins, option, false))
				{
					result.Append(this.Get_InputState_Key2(project.Pins[pinType2], option, type, pinType));
				}
				result.AppendLine();
			}
			return $"{result}";
		}

		/// <summary>
		/// Returns the pins used as table columns or key rows, with PB4 left out when reset is on.
		/// If any pin is an input, the last input pin in dictionary order is found and every pin up
		/// to and including it is returned, dropping the trailing ones. For example, PA0 input, PA1
		/// output, PA2 input, PA3 output gives PA0, PA1, PA2.
		/// </summary>
		private List<PinType> Get_InputState_Count(Dictionary<PinType, IPin> pins, NY4Option option, Boolean inputState)
		{
			List<PinType> result = new List<PinType>();

			PinType? pinInput = null;
			foreach (var kvp in pins)
			{
				if (option.Reset.Value == SwitchType.Off || kvp.Key != PinType.PB4)
				{
					if (kvp.Value.IO.Value == PinIoModeType.Input)
					{
						pinInput = kvp.Key;
					}
				}
			}

			// With no input pin, key rows get nothing, while columns get every pin, again without
			// PB4 under reset.
			if (pinInput == null)
			{
				if (inputState)
				{
					return result;
				}
				foreach (var kvp in pins.Where(pin => option.Reset.Value == SwitchType.Off || pin.Key != PinType.PB4))
				{
					result.Add(kvp.Key);
				}
				return result;
			}
			foreach (var kvp in pins)
			{
				if (option.Reset.Value == SwitchType.Off || kvp.Key != PinType.PB4)
				{
					result.Add(kvp.Key);
				}
				if (pinInput == kvp.Key)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// The mode switch pin shows Mode_Switch in its own mode's slot and X in the other; every
		/// other column is X.
		/// </summary>
		private String Get_InputState_Mode_Reset(IPin pin, NY4Option option, ModeSwitchType type)
		{
			if (option.ModeSwitch.Value == SwitchType.On && option.ModeSwitch.Key.Value == pin.PinType)
			{
				return type == ModeSwitchType.Mode2 ? "X/Mode_Switch    " : "Mode_Switch/X    ";
			}

			return "X    ";
		}

		/// <summary>
		/// Input pins that are neither the mode switch nor an active motor recover input use this
		/// mode's TRnF label. Pin index 2 in Mode1 gives TR2F_1st; all other cells are X.
		/// </summary>
		private String Get_InputState_INIT(IPin pin, NY4Option option, ModeSwitchType type)
		{
			if (option.ModeSwitch.Value == SwitchType.On && option.ModeSwitch.Key.Value == pin.PinType)
			{
				return type == ModeSwitchType.Mode2 ? "X/Mode_Switch    " : "Mode_Switch/X    ";
			}
			if (pin.IO.Value == PinIoModeType.Input
				&& (option.MotorRecover1.Value != SwitchType.On || option.MotorRecover1.InputPin.Value != pin.PinType)
				&& (option.MotorRecover2.Value != SwitchType.On || option.MotorRecover2.InputPin.Value != pin.PinType))
			{
				return $"TR{this.Collection_Pin3[pin.PinType]}F_{this.ModeString[(Int32)type]}    ";
			}
			return "X    ";
		}

		/// <summary>
		/// Key0 row. The active key's own column also waits for release (TRnF/TRnR) unless it is
		/// the pause/resume pin. Every other usable input column gets only TRnF, with wider padding
		/// to line up with the two-label cells.
		/// </summary>
		private String Get_InputState_Key0(IPin pin, NY4Option option, ModeSwitchType type, PinType pinType)
		{
			if (option.ModeSwitch.CheckKey(SwitchType.On, pin.PinType))
			{
				return type == ModeSwitchType.Mode2 ? "X/Mode_Switch    " : "Mode_Switch/X    ";
			}

			if (pin.IO.Value == PinIoModeType.Input
				&& !option.MotorRecover1.CheckInputKey(SwitchType.On, pin.PinType)
				&& !option.MotorRecover2.CheckInputKey(SwitchType.On, pin.PinType))
			{
				Int32 pinIndex = this.Collection_Pin3[pin.PinType];
				if (pin.PinType != pinType || option.PauseResume.CheckKey(SwitchType.On, pin.PinType))
				{
					return $"TR{pinIndex}F_{this.ModeString[(Int32)type]}             ";
				}
				return $"TR{pinIndex}F_{this.ModeString[(Int32)type]}/TR{pinIndex}R_{this.ModeString[(Int32)type]}    ";
			}
			return "X    ";
		}

		/// <summary>
		/// Key1 row. The active key's column becomes IRTn/TRnR. Other usable inputs are masked to a
		/// padded X, except the pause/resume pin, which still reacts with TRnF.
		/// </summary>
		private String Get_InputState_Key1(IPin pin, NY4Option option, ModeSwitchType type, PinType pinType)
		{
			if (option.ModeSwitch.CheckKey(SwitchType.On, pin.PinType))
			{
				return type == ModeSwitchType.Mode2 ? "X/Mode_Switch    " : "Mode_Switch/X    ";
			}

			if (pin.IO.Value == PinIoModeType.Input
				&& !option.MotorRecover1.CheckInputKey(SwitchType.On, pin.PinType)
				&& !option.MotorRecover2.CheckInputKey(SwitchType.On, pin.PinType))
			{
				Int32 pinIndex = this.Collection_Pin3[pin.PinType];
				if (pinType != pin.PinType)
				{
					if (option.PauseResume.CheckKey(SwitchType.On, pin.PinType))
					{
						return $"TR{pinIndex}F_{this.ModeString[(Int32)type]}             ";
					}
					return "X                    ";
				}
				return $"IRT{pinIndex}_{this.ModeString[(Int32)type]}/TR{pinIndex}R_{this.ModeString[(Int32)type]}    ";
			}
			return "X    ";
		}

		/// <summary>
		/// Key2 row. It follows the same rule as Key0, but the active key's column is OFFn/TRnR, so
		/// it leads into the OFFn path built by GetKeyTrigger_OFFn.
		/// </summary>
		private String Get_InputState_Key2(IPin pin, NY4Option option, ModeSwitchType type, PinType pinType)
		{
			if (option.ModeSwitch.CheckKey(SwitchType.On, pin.PinType))
			{
				return type == ModeSwitchType.Mode2 ? "X/Mode_Switch    " : "Mode_Switch/X    ";
			}

			if (pin.IO.Value == PinIoModeType.Input
				&& !option.MotorRecover1.CheckInputKey(SwitchType.On, pin.PinType)
				&& !option.MotorRecover2.CheckInputKey(SwitchType.On, pin.PinType))
			{
				Int32 pinIndex = this.Collection_Pin3[pin.PinType];
				if (pinType != pin.PinType || option.PauseResume.CheckKey(SwitchType.On, pin.PinType))
				{
					return $"TR{pinIndex}F_{this.ModeString[(Int32)type]}             ";
				}
				return $"OFF{pinIndex}_{this.ModeString[(Int32)type]}/TR{pinIndex}R_{this.ModeString[(Int32)type]}    ";
			}
			return "X    ";
		}

		/// <summary>
		/// Writes one cell per pin, skipping PB4 under reset. Active motor recover inputs get
		/// TR_M1_Input or TR_M2_Input, the mode switch pin gets Mode_Switch for both modes, and the
		/// rest get X. Motor recover 1 is tested first, so a pin set as both inputs takes the first
		/// label.
		/// </summary>
		private void Generate_InputState_Motro_Recover(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			StringBuilder builder = new StringBuilder();
			foreach (PinType pinType in project.Pins.Keys.Where(key => option.Reset.Value == SwitchType.Off || key != PinType.PB4))
			{
				if (option.MotorRecover1.Value == SwitchType.On && pinType == option.MotorRecover1.InputPin.Value)
				{
					builder.Append("TR_M1_Input    ");
					continue;
				}

				if (option.MotorRecover2.Value == SwitchType.On && pinType == option.MotorRecover2.InputPin.Value)
				{
					builder.Append("TR_M2_Input    ");
					continue;
				}

				if (option.ModeSwitch.Value == SwitchType.On && pinType == option.ModeSwitch.Key.Value)
				{
					builder.Append("Mode_Switch/Mode_Switch    ");
					continue;
				}
				builder.Append("X    ");
			}
			data = data.Replace("{#INPUT_STATE_MOTOR_RECOVER}", $"{builder}");
		}

		/// <summary>
		/// Writes the OKY1 range symbols used by the assembly blocks and path conditions, and the
		/// two QIO invert masks.
		/// </summary>
		private void Generater_Symbol(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			Dictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
			// The Mode1 range symbol is OKY1's Range in hexadecimal, so range 10 gives
			// "Mode1_OKY1_RANGE = 0xA". The Mode2 symbol also needs the mode switch on and uses
			// Range_2nd.
			if (option.Oky1Select.Value != SwitchType.On)
			{
				data = data.Replace("{#MODE1_OKY_RANGE}", string.Empty);
			}
			else
			{
				OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.Oky1Select.Key.Value, out NY4Pin OKY1);
				data = data.Replace("{#MODE1_OKY_RANGE}", $"Mode1_OKY1_RANGE = 0x{OKY1.Range.Value:X}");
			}

			if (option.ModeSwitch.Value != SwitchType.On || option.Oky1Select.Value != SwitchType.On)
			{
				data = data.Replace("{#MODE2_OKY_RANGE}", string.Empty);
			}
			else
			{
				OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.Oky1Select.Key.Value, out NY4Pin OKY1);
				data = data.Replace("{#MODE2_OKY_RANGE}", $"Mode2_OKY1_RANGE = 0x{OKY1.Range_2nd.Value:X}");
			}

			// Each port mask sets one bit per pin whose output type is IOEX. PA0 to PA3 map to
			// 0x1, 0x2, 0x4, 0x8, and PB0, PB1, PB2, PB4 map to the same four bits. For example,
			// PA0 and PA2 on IOEX give PA 0x5.
			Int32 paQioInvert = 0, pbQioInvert = 0;
			foreach (KeyValuePair<PinType, NY4Pin> kvp in pins)
			{
				if (kvp.Key == PinType.PA0 && kvp.Value.OutputOption.OutputType.Value == PinOutputType.IOEX)
				{
					paQioInvert += 0x1;
				}
				if (kvp.Key == PinType.PA1 && kvp.Value.OutputOption.OutputType.Value == PinOutputType.IOEX)
				{
					paQioInvert += 0x2;
				}
				if (kvp.Key == PinType.PA2 && kvp.Value.OutputOption.OutputType.Value == PinOutputType.IOEX)
				{
					paQioInvert += 0x4;
				}
				if (kvp.Key == PinType.PA3 && kvp.Value.OutputOption.OutputType.Value == PinOutputType.IOEX)
				{
					paQioInvert += 0x8;
				}

				if (kvp.Key == PinType.PB0 && kvp.Value.OutputOption.OutputType.Value == PinOutputType.IOEX)
				{
					pbQioInvert += 0x1;
				}
				if (kvp.Key == PinType.PB1 && kvp.Value.OutputOption.OutputType.Value == PinOutputType.IOEX)
				{
					pbQioInvert += 0x2;
				}
				if (kvp.Key == PinType.PB2 && kvp.Value.OutputOption.OutputType.Value == PinOutputType.IOEX)
				{
					pbQioInvert += 0x4;
				}
				if (kvp.Key == PinType.PB4 && kvp.Value.OutputOption.OutputType.Value == PinOutputType.IOEX)
				{
					pbQioInvert += 0x8;
				}
			}

			data = data.Replace("{#PA_QIO_INVERT}", $"0x{paQioInvert:X}");
			data = data.Replace("{#PB_QIO_INVERT}", $"0x{pbQioInvert:X}");
		}

		/// <summary>
		/// Adds the OKY1 assembly helper blocks. The 1st block is added for table random or OKY1
		/// RANDOM in Mode1. The 2nd is added for table random together with the mode switch, or
		/// OKY1 RANDOM in Mode2, after a line break. With neither, {#Mod_OKY} becomes empty.
		/// </summary>
		private void Generater_ASM(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.Oky1Select.Key.Value, out NY4Pin OKY1))
			{
				OKY1 = null;
			}
			StringBuilder builder = new StringBuilder();
			if (option.TableRandom.Value == SwitchType.On || (option.Oky1Select.Value == SwitchType.On && OKY1.InputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM))
			{
				builder.Append(Generater_ASM_Mode_OKY1_1st());
			}
			if ((option.TableRandom.Value == SwitchType.On && option.ModeSwitch.Value == SwitchType.On) || (option.Oky1Select.Value == SwitchType.On && OKY1.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.RANDOM))
			{
				builder.AppendLine();
				builder.Append(Generater_ASM_Mode_OKY1_2nd());
			}
			data = data.Replace("{#Mod_OKY}", $"{builder}");
		}

		/// <summary>
		/// Returns a fixed assembly block labelled Mod_OKY1_1st that reads the Mode1_OKY1_RANGE
		/// symbol written by Generater_Symbol. Apart from whitespace, it differs from the 2nd block
		/// only in its label, its local label names and the range symbol it reads.
		/// </summary>
		private String Generater_ASM_Mode_OKY1_1st()
		{
			StringBuilder builder1 = new StringBuilder();
			builder1.Append("Mod_OKY1_1st");
			builder1.AppendLine("{");
			builder1.AppendLine("   local	@@Mod_Process1, @@Mod_Loop1");
			builder1.AppendLine();
			builder1.AppendLine("	        DATA_RANGE = Mode1_OKY1_RANGE + 1");
			builder1.AppendLine();
			builder1.AppendLine("   if (DATA_RANGE < 0x4)");
			builder1.AppendLine("       Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x7");
			builder1.AppendLine("       jmp   @@Mod_Process1");
			builder1.AppendLine("   endif                                    ;endif(DATA1 < 0x4)");
			builder1.AppendLine();
			builder1.AppendLine("   if (DATA_RANGE < 0x10)");
			builder1.AppendLine("      Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x1F");
			builder1.AppendLine("      jmp	  @@Mod_Process1");
			builder1.AppendLine("   endif                                    ;endif(DATA1 < 0x10)");
			builder1.AppendLine();
			builder1.AppendLine("   if (DATA_RANGE < 0x40)");
			builder1.AppendLine("      Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x7F");
			builder1.AppendLine("   endif                                    ;endif(DATA1 < 0x40)");
			builder1.AppendLine();
			builder1.AppendLine("   @@Mod_Process1:");
			builder1.AppendLine();
			builder1.AppendLine("   @@Mod_Loop1:");
			builder1.AppendLine();
			builder1.AppendLine("            rstc");
			builder1.AppendLine("            mvla	Low0((DATA_RANGE ^ 0XFF) + 1)");
			builder1.AppendLine("            addm	X0L");
			builder1.AppendLine("            mvam	X0L");
			builder1.AppendLine();
			builder1.AppendLine("            mvla	Low1((DATA_RANGE ^ 0XFF) + 1)");
			builder1.AppendLine("            addm	X0H");
			builder1.AppendLine("            mvam	X0H");
			builder1.AppendLine();
			builder1.AppendLine("            jc		@@Mod_Loop1");
			builder1.AppendLine();
			builder1.AppendLine("            mvla	low0(DATA_RANGE)");
			builder1.AppendLine("            addm	X0L");
			builder1.AppendLine("            mvam	X0L");
			builder1.AppendLine();
			builder1.AppendLine("            mvla	low1(DATA_RANGE)");
			builder1.AppendLine("            addm	X0H");
			builder1.AppendLine("            mvam	X0H");
			builder1.AppendLine("}");
			return $"{builder1}";
		}

		/// <summary>
		/// The label text must match the Mod_OKY1_2nd name that Genereater_Path_OKY_Sentence writes
		/// into Play_OKY1_2nd, and it reads the Mode2_OKY1_RANGE symbol.
		/// </summary>
		private String Generater_ASM_Mode_OKY1_2nd()
		{
			StringBuilder builder1 = new StringBuilder();
			builder1.Append("Mod_OKY1_2nd");
			builder1.AppendLine("{");
			builder1.AppendLine("   local	@@Mod_Process2, @@Mod_Loop2");
			builder1.AppendLine();
			builder1.AppendLine("	        DATA_RANGE = Mode2_OKY1_RANGE + 1");
			builder1.AppendLine();
			builder1.AppendLine("   if (DATA_RANGE < 0x4)");
			builder1.AppendLine("       Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x7");
			builder1.AppendLine("       jmp	@@Mod_Process2");
			builder1.AppendLine("   endif                                    ;endif(DATA1 < 0x4)");
			builder1.AppendLine();
			builder1.AppendLine("   if (DATA_RANGE < 0x10)");
			builder1.AppendLine("      Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x1F");
			builder1.AppendLine("      jmp	@@Mod_Process2");
			builder1.AppendLine("   endif                                    ;endif(DATA1 < 0x10)");
			builder1.AppendLine();
			builder1.AppendLine("   if (DATA_RANGE < 0x40)");
			builder1.AppendLine("      Xi_Xj_AND_DATA PAGE1,X0H,PAGE1,X0L, PAGE1,X0H,PAGE1,X0L,0x7F");
			builder1.AppendLine("   endif                                    ;endif(DATA1 < 0x40)");
			builder1.AppendLine();
			builder1.AppendLine("   @@Mod_Process2:");
			builder1.AppendLine();
			builder1.AppendLine("   @@Mod_Loop2:");
			builder1.AppendLine();
			builder1.AppendLine("            rstc");
			builder1.AppendLine("            mvla	Low0((DATA_RANGE ^ 0XFF) + 1)");
			builder1.AppendLine("            addm	X0L");
			builder1.AppendLine("            mvam	X0L");
			builder1.AppendLine();
			builder1.AppendLine("            mvla	Low1((DATA_RANGE ^ 0XFF) + 1)");
			builder1.AppendLine("            addm	X0H");
			builder1.AppendLine("            mvam	X0H");
			builder1.AppendLine();
			builder1.AppendLine("            jc		@@Mod_Loop2");
			builder1.AppendLine();
			builder1.AppendLine("            mvla	low0(DATA_RANGE)");
			builder1.AppendLine("            addm	X0L");
			builder1.AppendLine("            mvam	X0L");
			builder1.AppendLine();
			builder1.AppendLine("            mvla	low1(DATA_RANGE)");
			builder1.AppendLine("            addm	X0H");
			builder1.AppendLine("            mvam	X0H");
			builder1.AppendLine("}");
			return $"{builder1}";
		}

		/// <summary>
		/// Writes the port masks, a macro value for each pin, the OKY1 index start value and the
		/// two motor recover macros.
		/// </summary>
		private void Generater_Marco(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			Dictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
			Int32 pam = 0, pbm = 0;
			// PAM gets a bit for each PA input pin and PBM a bit for each PB input pin, at the
			// position Collection_Pin4 gives. If PA0 and PA1 are inputs at positions 0 and 1, PAM
			// is 0x3.
			foreach (KeyValuePair<PinType, NY4Pin> kvp in pins)
			{
				if (kvp.Key == PinType.PA0 || kvp.Key == PinType.PA1 || kvp.Key == PinType.PA2 || kvp.Key == PinType.PA3)
				{
					pam += this.GetValue_PAM_PBM(kvp.Value);
				}
				if (kvp.Key == PinType.PB0 || kvp.Key == PinType.PB1 || kvp.Key == PinType.PB2 || kvp.Key == PinType.PB4)
				{
					pbm += this.GetValue_PAM_PBM(kvp.Value);
				}
				this.Generater_Marco_PA_PB(ref data, kvp.Value, option);
			}
			data = data.Replace("{#PAM}", $"0x{pam:X}");
			data = data.Replace("{#PBM}", $"0x{pbm:X}");

			// With table random on, OKY1 starts at Random; otherwise it starts at the literal text
			// 0xFF.
			data = data.Replace("{#OKY1_INDEX}", option.TableRandom.Value == SwitchType.On ? "Random" : "0xFF");

			String motor1 = "X";
			String motor1Out = String.Empty;
			if (option.MotorRecover1.Value == SwitchType.On)
			{
				motor1 = "Motor1_Recover";
				// The interpolation first picks the literal text ", {0} = 0" for an IO output or
				// ", {0} = 1" otherwise. String.Format then fills {0} with the output pin's text.
				// The output pin must be a key in pins, or the indexer throws.
				motor1Out = String.Format($"{(pins[option.MotorRecover1.OutputPin.Value].OutputOption.OutputType.Value == PinOutputType.IO ? ", {0} = 0" : ", {0} = 1")}", this.Collection_Pin[option.MotorRecover1.OutputPin.Value]);
			}
			data = data.Replace("{#MOTOR_RECOVER1}", motor1);
			data = data.Replace("{#MOTOR_RECOVER1_OUT}", motor1Out);

			String motor2 = "X";
			String motor2Out = String.Empty;
			if (option.MotorRecover2.Value == SwitchType.On)
			{
				motor2 = "Motor2_Recover";
				motor2Out = String.Format($"{(pins[option.MotorRecover2.OutputPin.Value].OutputOption.OutputType.Value == PinOutputType.IO ? ", {0} = 0" : ", {0} = 1")}", this.Collection_Pin[option.MotorRecover2.OutputPin.Value]);
			}
			data = data.Replace("{#MOTOR_RECOVER2}", motor2);
			data = data.Replace("{#MOTOR_RECOVER2_OUT}", motor2Out);
		}

		/// <summary>
		/// Returns 1 shifted to the pin's bit position for an input, and 0 for any other pin.
		/// </summary>
		private Int32 GetValue_PAM_PBM(NY4Pin pin)
		{
			return ((pin.IO.Value == PinIoModeType.Input) ? 1 : 0) << this.Collection_Pin4[pin.PinType];
		}

		/// <summary>
		/// Replaces {#MARCO_&lt;PinType&gt;} for this pin. It writes X for PB4 when reset is on, 0
		/// for an output whose type is IO, and 1 for everything else, inputs included.
		/// </summary>
		private void Generater_Marco_PA_PB(ref String data, NY4Pin pin, NY4Option option)
		{
			var marco = $"{{#MARCO_{pin.PinType}}}";
			if (option.Reset.Value == SwitchType.On && pin.PinType == PinType.PB4)
			{
				data = data.Replace(marco, "X");
				return;
			}
			if (pin.IO.Value == PinIoModeType.Output && pin.OutputOption.OutputType.Value == PinOutputType.IO)
			{
				data = data.Replace(marco, "0");
			}
			else
			{
				data = data.Replace(marco, "1");
			}
		}

		/// <summary>
		/// Each helper replaces its own placeholders and none reads another's output, so they can
		/// run in any order.
		/// </summary>
		private void Generater_Path(ref String data, QSpeechProject project)
		{
			this.Generater_Path_1KHZ_TEST(ref data, project);
			this.Generater_Path_ModeSwitch(ref data, project);
			this.Generater_Path_POP_1(ref data, project);
			this.Generater_Path_POP_2(ref data, project);
			this.Genereater_Path_OKY_Sentence(ref data, project);
			this.Genereater_Path_Sentence_Mode1(ref data, project);
			this.Genereater_Path_Sentence_Mode2(ref data, project);
			this.Genreater_Path_Pin(ref data, project);
			this.Genreater_Path_Motor_Recover(ref data, project);
			this.Genreater_Path_Pause_Resume(ref data, project);
		}

		/// <summary>
		/// With test mode on, adds a conditional jump on the test pin and an Output_1Khz path; with
		/// it off, both placeholders become empty.
		/// </summary>
		private void Generater_Path_1KHZ_TEST(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			String outpuOneKHZ = String.Empty;
			String outpuOneKHZPATH = String.Empty;
			if (option.TestMode.Value == SwitchType.On)
			{
				outpuOneKHZ = $"{this.Collection_Pin[option.TestMode.Key.Value]}=0?Output_1Khz, ";
				outpuOneKHZPATH = $"Output_1Khz: {this.Collection_Pin2[option.TestMode.Key.Value]} = 0, {this.Collection_Pin[option.TestMode.Key.Value]} = 1 khz(0)";
			}
			data = data.Replace("{#OUTPUT_1K}", outpuOneKHZ);
			data = data.Replace("{#OUTPUT_1K_PATH}", outpuOneKHZPATH);
		}

		/// <summary>
		/// {#MODE_SWITCH} defaults to a jump to Mode1_POP_Input. With the mode switch on, it tests
		/// the mode pin, choosing Mode1 when the pin is 1 and Mode2 otherwise. The same text ends
		/// the Mode_Switch path.
		/// </summary>
		private void Generater_Path_ModeSwitch(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;

			String modeSwitch = ", Mode1_POP_Input";
			if (option.ModeSwitch.Value == SwitchType.On)
			{
				modeSwitch = $", {this.Collection_Pin[option.ModeSwitch.Key.Value]}=1?Mode1_POP_Input, Mode2_POP_Input";
			}
			data = data.Replace("{#MODE_SWITCH}", modeSwitch);

			String pathModeSwitch = String.Empty;
			if (option.ModeSwitch.Value == SwitchType.On)
			{
				pathModeSwitch = $"Mode_Switch: Stop, IO_Initial, IO_State_INIT, REG_Initial{modeSwitch}";
			}
			data = data.Replace("{#PATH_MODE_SWITCH}", pathModeSwitch);

			// Mode1's POP input target: POP interrupt takes priority over the mode switch, and
			// with neither on it is Input_Reset.
			String mode1Pop = "Input_Reset";
			if (option.POPInterrupt.Value == SwitchType.On)
			{
				mode1Pop = "Input_INIT_1st";
			}
			else if (option.ModeSwitch.Value == SwitchType.On)
			{
				mode1Pop = "Mode_Reset_1st";
			}
			data = data.Replace("{#MODE1_POP_INPUT}", mode1Pop);

			// The Mode2 POP input path is written only with the mode switch on; its last step
			// depends on the Mode2 POP interrupt option.
			StringBuilder mode2Pop = new StringBuilder();
			if (option.ModeSwitch.Value == SwitchType.On)
			{
				mode2Pop.Append("Mode2_POP_Input: Input_INIT_2nd, Key_CLR, Delay(200ms), ");
				mode2Pop.Append(option.POPInterrupt_2nd.Value == SwitchType.On ? "Input_INIT_2nd" : "Mode_Reset_2nd");
				mode2Pop.Append(", Mode2_POP");
			}
			data = data.Replace("{#MODE2_POP_INPUT}", $"{mode2Pop}");
		}

		/// <summary>
		/// Sentence labels are numbered from 1, so a POPSentence of 0 jumps to Mode1_OKY1_Sentence1
		/// when power-on play is on.
		/// </summary>
		private void Generater_Path_POP_1(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			Int32 popIndex = project.Sentences.POPSentence.Value + 1;
			String popEnd = "Mode1_POP_END";
			if (option.PowerOnPlay.Value == SwitchType.On)
			{
				popEnd = $"Mode1_OKY1_Sentence{popIndex}";
			}
			data = data.Replace("{#MODE1_POP}", popEnd);
			StringBuilder pop = new StringBuilder();
			// After POP ends, the path loops back when power-on loop is on. Otherwise it runs
			// Motor_Recover first if either motor recover is on, then Input_INIT_1st. Key_CLR is
			// appended when the mode switch is on.
			if (option.PowerOnLoop.Value == SwitchType.On)
			{
				pop.Append("Mode1_POP");
			}
			else if (option.MotorRecover1.Value == SwitchType.On || option.MotorRecover2.Value == SwitchType.On)
			{
				pop.Append("Motor_Recover, Input_INIT_1st");
			}
			else
			{
				pop.Append("Input_INIT_1st");
			}
			if (option.ModeSwitch.Value == SwitchType.On)
			{
				pop.Append(", Key_CLR");
			}
			data = data.Replace("{#MODE1_POP_END}", $"{pop}");
		}

		/// <summary>
		/// Mode2 counterpart, reading page two. Both lines, labels included, are written only with
		/// the mode switch on, and Mode2_POP_END always ends with Key_CLR.
		/// </summary>
		private void Generater_Path_POP_2(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			Int32 popIndex = project.Sentences_Page2.POPSentence.Value + 1;
			StringBuilder pop = new StringBuilder();
			if (option.ModeSwitch.Value == SwitchType.On)
			{
				pop.Append("Mode2_POP: ");
				pop.Append(option.PowerOnPlay_2nd.Value == SwitchType.On ? $"Mode2_OKY1_Sentence{popIndex}" : "Mode2_POP_END");
			}
			data = data.Replace("{#MODE2_POP}", $"{pop}");

			StringBuilder popEnd = new StringBuilder();
			if (option.ModeSwitch.Value == SwitchType.On)
			{
				popEnd.Append("Mode2_POP_END: ");
				if (option.PowerOnLoop_2nd.Value == SwitchType.On)
				{
					popEnd.Append("Mode2_POP");
				}
				else if (option.MotorRecover1.Value == SwitchType.On || option.MotorRecover2.Value == SwitchType.On)
				{
					popEnd.Append("Motor_Recover, Input_INIT_2nd");
				}
				else
				{
					popEnd.Append("Input_INIT_2nd");
				}
				popEnd.Append(", Key_CLR");
			}
			data = data.Replace("{#MODE2_POP_END}", $"{popEnd}");
		}

		/// <summary>
		/// Builds the Play_OKY paths. OKY1 and OKY2 paths for Mode1 go into {#Play_OKY_1ST}. Mode2
		/// paths go into {#Play_OKY_2ND}, and only with the mode switch on.
		/// </summary>
		private void Genereater_Path_OKY_Sentence(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			StringBuilder oky1 = new StringBuilder();
			StringBuilder oky2 = new StringBuilder();
			if (option.Oky1Select.Value == SwitchType.On)
			{

				if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.Oky1Select.Key.Value, out NY4Pin OKY1))
				{
					OKY1 = null;
				}

				oky1.Append("Play_OKY1_1st: ");
				// Each path may start with a Mod block call, then switches over every sentence in
				// range and resets the index to 0. With LoopEnd, it adds a conditional jump back
				// while the index differs from the range symbol, plus the Key n_2 row, before the
				// final jump to itself.
				if (option.TableRandom.Value == SwitchType.On || OKY1.InputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
				{
					oky1.Append("Mod_OKY1_1st, ");
				}
				oky1.Append("Switch(OKY1_INDEX) = [" + this.GetOKY_Sentence(OKY1.Range, "Mode1", "OKY1") + "], OKY1_INDEX = 0,");
				if (OKY1.InputOption.LoopEnd.Value == SwitchType.On)
				{
					oky1.Append($" OKY1_INDEX!=Mode1_OKY1_Range?Play_OKY1_1st, Key{this.Collection_Pin3[OKY1.PinType]}_2_1st,");
				}
				oky1.Append(" Play_OKY1_1st");

				if (option.ModeSwitch.Value == SwitchType.On)
				{
					oky2.Append("Play_OKY1_2nd: ");
					if (option.TableRandom.Value == SwitchType.On || OKY1.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
					{
						oky2.Append("Mod_OKY1_2nd, ");
					}
					oky2.Append("Switch(OKY1_INDEX) = [" + this.GetOKY_Sentence(OKY1.Range_2nd, "Mode2", "OKY1") + "], OKY1_INDEX = 0,");
					if (OKY1.InputOption_2nd.LoopEnd.Value == SwitchType.On)
					{
						oky2.Append($" OKY1_INDEX!=Mode2_OKY1_Range?Play_OKY1_2nd, Key{this.Collection_Pin3[OKY1.PinType]}_2_2nd,");
					}
					oky2.Append(" Play_OKY1_2nd");
				}
			}
			if (option.Oky2Select.Value == SwitchType.On)
			{
				if (!OptionFactory.TryGetPin<NY4Pin>(project.Pins, option.Oky2Select.Key.Value, out NY4Pin OKY2))
				{
					OKY2 = null;
				}

				// A line break puts the OKY2 label on a new line after any OKY1 text.
				if (oky1.Length > 0)
				{
					oky1.AppendLine();
				}
				oky1.Append("Play_OKY2_1st: ");
				if (option.TableRandom.Value == SwitchType.On || OKY2.InputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
				{
					oky1.Append("Mod_OKY2_1st, ");
				}
				oky1.Append("Switch(OKY2_INDEX) = [" + this.GetOKY_Sentence(OKY2.Range, "Mode1", "OKY2") + "], OKY2_INDEX = 0,");
				if (OKY2.InputOption.LoopEnd.Value == SwitchType.On)
				{
					oky1.Append($" OKY2_INDEX!=Mode1_OKY2_Range?Play_OKY2_1st, Key{this.Collection_Pin3[OKY2.PinType]}_2_1st,");
				}
				oky1.Append(" Play_OKY2_1st");

				if (option.ModeSwitch.Value == SwitchType.On)
				{
					if (oky2.Length > 0)
					{
						oky2.AppendLine();
					}
					oky2.Append("Play_OKY2_2nd: ");
					if (option.TableRandom.Value == SwitchType.On || OKY2.InputOption_2nd.TriggerFunction.Value == PinTriggerFunciton.RANDOM)
					{
						oky2.Append("Mod_OKY2_2nd, ");
					}
					oky2.Append("Switch(OKY2_INDEX) = [" + this.GetOKY_Sentence(OKY2.Range_2nd, "Mode2", "OKY2") + "], OKY2_INDEX = 0,");
					if (OKY2.InputOption_2nd.LoopEnd.Value == SwitchType.On)
					{
						oky2.Append($" OKY2_INDEX!=Mode2_OKY2_Range?Play_OKY2_2nd, Key{this.Collection_Pin3[OKY2.PinType]}_2_2nd,");
					}
					oky2.Append(" Play_OKY2_2nd");
				}
			}
			data = data.Replace("{#Play_OKY_1ST}", $"{oky1}");
			data = data.Replace("{#Play_OKY_2ND}", $"{oky2}");
		}

		/// <summary>
		/// Lists sentence labels 1 through range+1. Range 2 in Mode1 OKY1 gives
		/// "Mode1_OKY1_Sentence1,Mode1_OKY1_Sentence2,Mode1_OKY1_Sentence3".
		/// </summary>
		private String GetOKY_Sentence(RuleOption_SentenceRange<Int32> range, String mode, String OKY)
		{
			StringBuilder builder1 = new StringBuilder();
			for (Int32 i = 0; i < range.Value + 1; i++)
			{
				builder1.Append($"{mode}_{OKY}_Sentence{i + 1},");
			}
			return $"{builder1}".Trim(',');
		}

		/// <summary>
		/// Writes Mode1 sentence paths for the enabled page-one OKY tables, then
		/// Mode1_Sentence_End. Its KeyID switch lists Mode1_POP_END first, then one entry per pin
		/// in project.Pins order, skipping PB4 under reset. Usable inputs get Mode1_TRn_End;
		/// outputs, the mode switch pin and motor recover inputs get X.
		/// </summary>
		private void Genereater_Path_Sentence_Mode1(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;

			StringBuilder sentence = new StringBuilder();
			if (project.Sentences[StepTableType.OKY1].Enabled)
			{
				sentence.AppendLine(this.GetSentence(project, StepTableType.OKY1, ModeSwitchType.Mode1, "Mode1_OKY1_Sentence", "Mode1_Sentence_End"));
			}
			if (project.Sentences[StepTableType.OKY2].Enabled)
			{
				sentence.AppendLine(this.GetSentence(project, StepTableType.OKY2, ModeSwitchType.Mode1, "Mode1_OKY2_Sentence", "Mode1_Sentence_End"));
			}
			StringBuilder end = new StringBuilder();
			foreach (KeyValuePair<PinType, IPin> kvp in project.Pins.Where(kvp => option.Reset.Value == SwitchType.Off || kvp.Key != PinType.PB4))
			{
				if (kvp.Value.IO.Value == PinIoModeType.Input
					&& (option.ModeSwitch.Value != SwitchType.On || kvp.Key != option.ModeSwitch.Key.Value)
					&& (option.MotorRecover1.Value != SwitchType.On || kvp.Key != option.MotorRecover1.InputPin.Value)
					&& (option.MotorRecover2.Value != SwitchType.On || kvp.Key != option.MotorRecover2.InputPin.Value))
				{
					end.Append($"Mode1_TR{this.Collection_Pin3[kvp.Key]}_End,");
				}
				else
				{
					end.Append("X,");
				}
			}
			sentence.AppendLine("Mode1_Sentence_End: Stop, IO_State_INIT, Switch(KeyID)=[Mode1_POP_END," + $"{end}".Trim(',') + "]");
			data = data.Replace("{#SENTENCE_MODE1}", $"{sentence}");
		}

		/// <summary>
		/// Same as Mode1 but reads the page-two tables. Mode2_Sentence_End is written only if at
		/// least one enabled table produced text.
		/// </summary>
		private void Genereater_Path_Sentence_Mode2(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;

			StringBuilder sentence = new StringBuilder();
			if (project.Sentences_Page2[StepTableType.OKY1].Enabled)
			{
				sentence.AppendLine(this.GetSentence(project, StepTableType.OKY1, ModeSwitchType.Mode2, "Mode2_OKY1_Sentence", "Mode2_Sentence_End"));
			}
			if (project.Sentences_Page2[StepTableType.OKY2].Enabled)
			{
				sentence.AppendLine(this.GetSentence(project, StepTableType.OKY2, ModeSwitchType.Mode2, "Mode2_OKY2_Sentence", "Mode2_Sentence_End"));
			}
			if (sentence.Length > 0)
			{
				StringBuilder end = new StringBuilder();
				end.Append($"Mode2_POP_END,");
				foreach (KeyValuePair<PinType, IPin> kvp in project.Pins.Where(kvp => option.Reset.Value == SwitchType.Off || kvp.Key != PinType.PB4))
				{
					if (kvp.Value.IO.Value == PinIoModeType.Input
					&& (option.ModeSwitch.Value != SwitchType.On || kvp.Key != option.ModeSwitch.Key.Value)
					&& (option.MotorRecover1.Value != SwitchType.On || kvp.Key != option.MotorRecover1.InputPin.Value)
					&& (option.MotorRecover2.Value != SwitchType.On || kvp.Key != option.MotorRecover2.InputPin.Value))
					{
						end.Append($"Mode2_TR{this.Collection_Pin3[kvp.Key]}_End,");
					}
					else
					{
						end.Append("X,");
					}
				}
				sentence.AppendLine("Mode2_Sentence_End: Stop, IO_State_INIT, Switch(KeyID)=[" + $"{end}".Trim(',') + "]");
			}
			data = data.Replace("{#SENTENCE_MODE2}", $"{sentence}");
		}

		/// <summary>
		/// Uses page one for Mode1 and page two for Mode2. Each sentence is written as a label
		/// numbered from 1, matching GetOKY_Sentence, then its steps one per line, a jump to the
		/// given end label and a blank line. Steps with no voice section are left out here.
		/// </summary>
		private String GetSentence(QSpeechProject project, StepTableType type, ModeSwitchType mode, String format, String end)
		{
			Option_Sentence option = mode == ModeSwitchType.Mode1 ? project.Sentences : project.Sentences_Page2;
			Int32 index = 1;
			StringBuilder sentenceBuilder = new StringBuilder();
			foreach (var sentence in option[type].SentenceCollection)
			{
				sentenceBuilder.Append(format + $"{index}: ");
				sentenceBuilder.AppendLine();
				foreach (NY3Step step in sentence.Where(step => step.Section.Value != null))
				{
					sentenceBuilder.AppendLine(this.GetStep(step, OptionFactory.GetPins<NY4Pin>(project.Pins), (NY4Option)project.Option, project.VoiceSection));
				}
				sentenceBuilder.AppendLine(end);
				sentenceBuilder.AppendLine();
				index++;
			}
			return $"{sentenceBuilder}";
		}

		/// <summary>
		/// Builds one step line from these parts in order: port output columns, optional LED signal
		/// masks with Flash_INIT, PlayV, a delay, StopBG1 when signals were set, and IO_State_INIT.
		/// Each item ends with a comma.
		/// </summary>
		private String GetStep(NY3Step step, Dictionary<PinType, NY4Pin> pins, NY4Option option, Option_Section voiceSection)
		{
			StringBuilder builder = new StringBuilder();
			// Port columns run from high to low, PA3 PA2 PA1 PA0 and PB4 PB2 PB1 PB0. With reset
			// on, the PB4 column is the literal X.
			if (option.Reset.Value == SwitchType.Off)
			{
				builder.Append(String.Format($"PA=[{this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PA3, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PA2, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PA1, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PA0, step)}], "
					+ $"PB=[{this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PB4, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PB2, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PB1, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PB0, step)}],"));
			}
			else
			{
				builder.Append(String.Format($"PA=[{this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PA3, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PA2, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PA1, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PA0, step)}], "
					+ $"PB=[X {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PB2, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PB1, step)} {this.Collectionping_StepOutputSignal.GetValue(pins, PinType.PB0, step)}],"));

			}
			String OutputSignal = this.GetOutputSignal(pins, step.OutputSignal);
			if (OutputSignal != string.Empty)
			{
				builder.Append(OutputSignal);
				builder.Append(" Flash_INIT,");
			}
			// Mute sections get no PlayV but can still add a delay. The speed is PlaySpeed/1000
			// followed by K, so 8000 gives 8K, and the V index matches Generater_VoiceFile.
			if (step.Section.Value.SectionType != SectionType.Mute)
			{
				builder.Append($" PlayV($V{voiceSection.Items.IndexOf(step.Section.Value)},{(Single)step.PlaySpeed.Value / 1000}K),");
			}

			if (step.Section.Value.Mute.Value > 0)
			{
				// The delay is Mute divided by PlaySpeed times 1000, computed in floating point.
				// Mute 4000 with PlaySpeed 8000 gives 500, written as Delay(0.5).
				Single delay = (Single)step.Section.Value.Mute.Value / (Single)step.PlaySpeed.Value * 1000;
				// Above MAX_DELAY the delay is split. 32000 gives two Delay(15) items from the
				// integer quotient 2, then the remainder 2000 as Delay(2). An exact multiple such
				// as 30000 gives only the chunks.
				if (delay > MAX_DELAY)
				{
					StringBuilder delayBuilder = new StringBuilder();
					for (Int32 index = 0; index < (Int32)(delay / MAX_DELAY); index++)
					{
						delayBuilder.Append($" Delay({15}),");
					}
					if (delay % MAX_DELAY > 0)
					{
						delayBuilder.Append($" {this.GetDelayString(delay % MAX_DELAY)},");
					}
					builder.Append(delayBuilder);
				}
				else
				{
					builder.Append($" {this.GetDelayString(delay)},");
				}
			}

			if (OutputSignal != string.Empty)
			{
				builder.Append(" StopBG1,");
			}

			builder.Append(" IO_State_INIT,");
			return $"{builder}";
		}

		/// <summary>
		/// Values below MIN_DELAY are written as SDelay with an ms suffix, raised to at least
		/// MIN_SDELAY. Other values are written as Delay of value/1000, so 2000 gives Delay(2). The
		/// numbers are formatted with the current culture.
		/// </summary>
		private String GetDelayString(Single time)
		{
			if (time < MIN_DELAY)
			{
				if (time < MIN_SDELAY)
				{
					time = MIN_SDELAY;
				}
				return $"SDelay({time}ms)";
			}
			else
			{
				return $"Delay({time / 1000})";
			}
		}

		/// <summary>
		/// Builds six 4-bit masks, one per port and LED sink rate. A pin adds its bit (1, 2, 4, 8
		/// for PA0..PA3 or PB0, PB1, PB2, PB4) when its signal has that type, the signal and pin
		/// are enabled, and the pin is in pins. signals needs all eight keys. If any mask is
		/// non-zero, all six are written: PA1 at 60 and PB4 at 15 give PA_6Hz = 0x2, PB_1_5Hz =
		/// 0x8, others 0x0.
		/// </summary>
		private String GetOutputSignal(Dictionary<PinType, NY4Pin> pins, Dictionary<PinType, ListRuleOption_Step<StepOutputSignalType>> signals)
		{
			Int32 pa6Hz = 0
				+ (signals[PinType.PA0].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.PA0) && signals[PinType.PA0].Enabled && pins[PinType.PA0].Enabled ? 1 : 0)
				+ (signals[PinType.PA1].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.PA1) && signals[PinType.PA1].Enabled && pins[PinType.PA1].Enabled ? 2 : 0)
				+ (signals[PinType.PA2].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.PA2) && signals[PinType.PA2].Enabled && pins[PinType.PA2].Enabled ? 4 : 0)
				+ (signals[PinType.PA3].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.PA3) && signals[PinType.PA3].Enabled && pins[PinType.PA3].Enabled ? 8 : 0);
			Int32 pa3Hz = 0
				+ (signals[PinType.PA0].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.PA0) && signals[PinType.PA0].Enabled && pins[PinType.PA0].Enabled ? 1 : 0)
				+ (signals[PinType.PA1].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.PA1) && signals[PinType.PA1].Enabled && pins[PinType.PA1].Enabled ? 2 : 0)
				+ (signals[PinType.PA2].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.PA2) && signals[PinType.PA2].Enabled && pins[PinType.PA2].Enabled ? 4 : 0)
				+ (signals[PinType.PA3].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.PA3) && signals[PinType.PA3].Enabled && pins[PinType.PA3].Enabled ? 8 : 0);
			Int32 pa1_5Hz = 0
				+ (signals[PinType.PA0].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.PA0) && signals[PinType.PA0].Enabled && pins[PinType.PA0].Enabled ? 1 : 0)
				+ (signals[PinType.PA1].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.PA1) && signals[PinType.PA1].Enabled && pins[PinType.PA1].Enabled ? 2 : 0)
				+ (signals[PinType.PA2].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.PA2) && signals[PinType.PA2].Enabled && pins[PinType.PA2].Enabled ? 4 : 0)
				+ (signals[PinType.PA3].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.PA3) && signals[PinType.PA3].Enabled && pins[PinType.PA3].Enabled ? 8 : 0);
			Int32 pb6Hz = 0
				+ (signals[PinType.PB0].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.PB0) && signals[PinType.PB0].Enabled && pins[PinType.PB0].Enabled ? 1 : 0)
				+ (signals[PinType.PB1].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.PB1) && signals[PinType.PB1].Enabled && pins[PinType.PB1].Enabled ? 2 : 0)
				+ (signals[PinType.PB2].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.PB2) && signals[PinType.PB2].Enabled && pins[PinType.PB2].Enabled ? 4 : 0)
				+ (signals[PinType.PB4].Value == StepOutputSignalType.LED_SinkSignal_60 && pins.ContainsKey(PinType.PB4) && signals[PinType.PB4].Enabled && pins[PinType.PB4].Enabled ? 8 : 0);
			Int32 pb3Hz = 0
				+ (signals[PinType.PB0].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.PB0) && signals[PinType.PB0].Enabled && pins[PinType.PB0].Enabled ? 1 : 0)
				+ (signals[PinType.PB1].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.PB1) && signals[PinType.PB1].Enabled && pins[PinType.PB1].Enabled ? 2 : 0)
				+ (signals[PinType.PB2].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.PB2) && signals[PinType.PB2].Enabled && pins[PinType.PB2].Enabled ? 4 : 0)
				+ (signals[PinType.PB4].Value == StepOutputSignalType.LED_SinkSignal_30 && pins.ContainsKey(PinType.PB4) && signals[PinType.PB4].Enabled && pins[PinType.PB4].Enabled ? 8 : 0);
			Int32 pb1_5Hz = 0
				+ (signals[PinType.PB0].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.PB0) && signals[PinType.PB0].Enabled && pins[PinType.PB0].Enabled ? 1 : 0)
				+ (signals[PinType.PB1].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.PB1) && signals[PinType.PB1].Enabled && pins[PinType.PB1].Enabled ? 2 : 0)
				+ (signals[PinType.PB2].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.PB2) && signals[PinType.PB2].Enabled && pins[PinType.PB2].Enabled ? 4 : 0)
				+ (signals[PinType.PB4].Value == StepOutputSignalType.LED_SinkSignal_15 && pins.ContainsKey(PinType.PB4) && signals[PinType.PB4].Enabled && pins[PinType.PB4].Enabled ? 8 : 0);
			if (pa6Hz > 0 || pa3Hz > 0 || pa1_5Hz > 0 || pb6Hz > 0 || pb3Hz > 0 || pb1_5Hz > 0)
			{
				return $" PA_6Hz = 0x{pa6Hz:X}, PB_6Hz = 0x{pb6Hz:X}," +
					$" PA_3Hz = 0x{pa3Hz:X}, PB_3Hz = 0x{pb3Hz:X}," +
					$" PA_1_5Hz = 0x{pa1_5Hz:X}, PB_1_5Hz = 0x{pb1_5Hz:X},";
			}
			return string.Empty;
		}

		/// <summary>
		/// Writes key trigger paths for every usable pin in Mode1, and in Mode2 only with the mode
		/// switch on. GetKeyTrigger returns an empty string for skipped pins, and those are
		/// filtered out.
		/// </summary>
		private void Genreater_Path_Pin(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			Dictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
			StringBuilder key = new StringBuilder();
			foreach (String text in pins.Select(kvp => this.GetKeyTrigger(kvp.Value, option, pins, ModeSwitchType.Mode1)).Where(line => line != string.Empty))
			{
				key.AppendLine(text);
			}
			data = data.Replace("{#Key Trigger Mode1}", $"{key}");

			StringBuilder key2 = new StringBuilder();
			if (option.ModeSwitch.Value == SwitchType.On)
			{
				foreach (String text in pins.Select(kvp => this.GetKeyTrigger(kvp.Value, option, pins, ModeSwitchType.Mode2)).Where(line => line != string.Empty))
				{
					key2.AppendLine(text);
				}
			}
			data = data.Replace("{#Key Trigger Mode2}", $"{key2}");
		}

		/// <summary>
		/// Returns nothing for outputs, PB4 under reset, the mode switch pin and motor recover
		/// inputs. OKY names the OKY table this pin drives; a pin selected as both takes OKY2
		/// because that test runs last. Otherwise it returns six labelled lines, each ending in a
		/// line break, so the caller's AppendLine leaves a blank line between pins.
		/// </summary>
		private String GetKeyTrigger(NY4Pin pin, NY4Option option, Dictionary<PinType, NY4Pin> pins, ModeSwitchType type)
		{
			if (pin.IO.Value == PinIoModeType.Output
				|| (option.Reset.Value == SwitchType.On && pin.PinType == PinType.PB4)
				|| (option.ModeSwitch.Value == SwitchType.On && option.ModeSwitch.Key.Value == pin.PinType)
				|| (option.MotorRecover1.Value == SwitchType.On && option.MotorRecover1.InputPin.Value == pin.PinType)
				|| (option.MotorRecover2.Value == SwitchType.On && option.MotorRecover2.InputPin.Value == pin.PinType))
			{
				return string.Empty;
			}

			// The selected OKY pins must be keys in pins, or the indexer throws.
			NY4Pin OKY1 = option.Oky1Select.Value == SwitchType.On ? pins[option.Oky1Select.Key.Value] : null;
			NY4Pin OKY2 = option.Oky2Select.Value == SwitchType.On ? pins[option.Oky2Select.Key.Value] : null;
			String OKY = string.Empty;
			if (OKY1 != null && OKY1.PinType == pin.PinType)
			{
				OKY = "OKY1";
			}
			if (OKY2 != null && OKY2.PinType == pin.PinType)
			{
				OKY = "OKY2";
			}
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(this.GetKeyTrigger_TRnF(pin, option, OKY1, OKY2, type, OKY));
			builder.AppendLine(this.GetKeyTrigger_TRnR(pin, option, type));
			builder.AppendLine(this.GetKeyTrigger_OFFn(pin, option, type));
			builder.AppendLine(this.GetKeyTrigger_IRTn(pin, option, type));
			builder.AppendLine(this.GetKeyTrigger_TRn_End(pin, option, type, OKY));
			builder.AppendLine(this.GetKeyTrigger_Level_Sequential(pin, type, OKY));
			return $"{builder}";
		}

		/// <summary>
		/// Press path. The pause/resume pin gets a fixed pause-or-resume line. For other pins,
		/// keyID picks the Key row from Get_InputState_Pin: 2 with Toggle or LoopOnOff, else 1 with
		/// RI trigger mode, else 0. Index 3 in Mode1 with Toggle jumps to Key3_2_1st.
		/// </summary>
		private String GetKeyTrigger_TRnF(NY4Pin pin, NY4Option option, NY4Pin OKY1, NY4Pin OKY2, ModeSwitchType type, String OKY)
		{
			NY4PinInputOption inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;
			Int32 pinIndex = this.Collection_Pin3[pin.PinType];
			StringBuilder builder = new StringBuilder();
			builder.Append($"TR{pinIndex}F_{this.ModeString[(Int32)type]}:");
			if (option.PauseResume.Value == SwitchType.On && option.PauseResume.Key.Value == pin.PinType)
			{
				builder.Append(" Voice?Play_Pause, Delay(0)?Play_Pause, ResumeV, ResumeD(0), ResumeD(1)");
				return $"{builder}";
			}
			Int32 keyID = 0;
			if (inputOption.Toggle.Value == SwitchType.On || inputOption.LoopOnOff.Value == SwitchType.On)
			{
				keyID = 2;
			}
			else if (inputOption.TriggerMode.RI.Value == PinTriggerMode3.RI)
			{
				keyID = 1;
			}

			// Pressing any key other than an OKY pin resets that OKY's index when the OKY pin's
			// Reset option for this mode is on.
			if (OKY1 != null && OKY1.PinType != pin.PinType)
			{
				if (type == ModeSwitchType.Mode1 ? OKY1.InputOption.Reset.Value == SwitchType.On : OKY1.InputOption_2nd.Reset.Value == SwitchType.On)
				{
					builder.Append(" OKY1_Reset,");
				}
			}
			if (OKY2 != null && OKY2.PinType != pin.PinType)
			{
				if (type == ModeSwitchType.Mode1 ? OKY2.InputOption.Reset.Value == SwitchType.On : OKY2.InputOption_2nd.Reset.Value == SwitchType.On)
				{
					builder.Append(" OKY2_Reset,");
				}
			}

			builder.Append($" Stop, Key{pinIndex}_{keyID}_{this.ModeString[(Int32)type]}, KeyID={pinIndex}");
			// EdgeLoop sets both low flag bits at once with 0x3; otherwise only bit 0 is set.
			builder.Append(inputOption.EdgeLoop.Value == SwitchType.On ? ", KeyFlag=0x3" : ", KeyFlag.0=1");
			builder.Append(", IO_State_INIT");

			// A non-OKY pin jumps straight to its configured sentence, from table OKY2 or else
			// OKY1, so Range 4 on OKY1 in Mode2 gives Mode2_OKY1_Sentence5. An OKY pin sets its
			// index to Random or increments it, then jumps to its Play_OKY path.
			if (OKY == string.Empty)
			{
				RuleOption_SentenceRange<Int32> range = type == ModeSwitchType.Mode1 ? pin.Range : pin.Range_2nd;
				String oky = range.SentenceType.Value == StepTableType.OKY2 ? "OKY2" : "OKY1";
				builder.Append($", {this.ModeString2[(Int32)type]}_{oky}_Sentence{range.Value + 1}");
			}
			else
			{
				builder.Append(inputOption.TriggerFunction.Value == PinTriggerFunciton.RANDOM ? $", {OKY}_INDEX = Random" : $", {OKY}_INDEX++");
			}
			if (inputOption.LoopEnd.Value == SwitchType.On)
			{
				builder.Append($", {OKY}_INDEX != {this.ModeString2[(Int32)type]}_{OKY}_Range ? Play_{OKY}_{this.ModeString[(Int32)type]}");
				builder.Append($", Key{pinIndex}_2_{this.ModeString[(Int32)type]}");
			}
			if (OKY != string.Empty)
			{
				builder.Append($", Play_{OKY}_{this.ModeString[(Int32)type]}");
			}
			return $"{builder}";
		}

		/// <summary>
		/// Release path. The pause/resume pin gets only the label. With UH trigger mode, it stops,
		/// clears bit 0 and goes to this pin's TRn_End; otherwise it only clears bit 0.
		/// </summary>
		private String GetKeyTrigger_TRnR(NY4Pin pin, NY4Option option, ModeSwitchType type)
		{
			Int32 pinIndex = this.Collection_Pin3[pin.PinType];
			NY4PinInputOption inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;
			StringBuilder builder = new StringBuilder();
			builder.Append($"TR{pinIndex}R_{this.ModeString[(Int32)type]}:");
			if (option.PauseResume.Value == SwitchType.On && option.PauseResume.Key.Value == pin.PinType)
			{
				return $"{builder}";
			}
			builder.Append(inputOption.TriggerMode.UH.Value == PinTriggerMode2.UH ? $" Stop, KeyFlag.0=0, IO_State_INIT, {this.ModeString2[(Int32)type]}_TR{pinIndex}_End" : " KeyFlag.0=0");
			return $"{builder}";
		}

		/// <summary>
		/// OFFn path. Stop, IO_State_INIT and the mode's Sentence_End are added when Toggle,
		/// LoopOnOff or LoopEnd is on, with KeyFlag.1 cleared only for LoopOnOff or LoopEnd. With
		/// none of these on, only the label remains.
		/// </summary>
		private String GetKeyTrigger_OFFn(NY4Pin pin, NY4Option option, ModeSwitchType type)
		{
			Int32 pinIndex = this.Collection_Pin3[pin.PinType];
			NY4PinInputOption inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;
			StringBuilder builder = new StringBuilder();
			builder.Append($"OFF{pinIndex}_{this.ModeString[(Int32)type]}: ");
			if (option.PauseResume.Value == SwitchType.On && option.PauseResume.Key.Value == pin.PinType)
			{
				return $"{builder}";
			}
			if (inputOption.Toggle.Value == SwitchType.On || inputOption.LoopOnOff.Value == SwitchType.On || inputOption.LoopEnd.Value == SwitchType.On)
			{
				builder.Append(" Stop,");
			}

			if (inputOption.LoopOnOff.Value == SwitchType.On || inputOption.LoopEnd.Value == SwitchType.On)
			{
				builder.Append(" KeyFlag.1 = 0,");
			}
			if (inputOption.Toggle.Value == SwitchType.On || inputOption.LoopOnOff.Value == SwitchType.On || inputOption.LoopEnd.Value == SwitchType.On)
			{
				builder.Append(" IO_State_INIT,");
			}
			if (inputOption.Toggle.Value == SwitchType.On || inputOption.LoopOnOff.Value == SwitchType.On || inputOption.LoopEnd.Value == SwitchType.On)
			{
				builder.Append($" {this.ModeString2[(Int32)type]}_Sentence_End");
			}
			return $"{builder}".Trim(',');
		}

		/// <summary>
		/// IRTn path sets bit 0 of KeyFlag; the pause/resume pin gets only the label.
		/// </summary>
		private String GetKeyTrigger_IRTn(NY4Pin pin, NY4Option option, ModeSwitchType type)
		{
			Int32 pinIndex = this.Collection_Pin3[pin.PinType];
			StringBuilder builder = new StringBuilder();
			builder.Append($"IRT{pinIndex}_{this.ModeString[(Int32)type]}: ");
			if (option.PauseResume.Value == SwitchType.On && option.PauseResume.Key.Value == pin.PinType)
			{
				return $"{builder}";
			}
			builder.Append(" KeyFlag.0 = 1");
			return $"{builder}";
		}

		/// <summary>
		/// End path, with conditions tried in order. EdgeLoop plus SentenceSeq tests bit 1 and goes
		/// to Level_Sequential; SentenceSeq alone tests bit 0 for it. EdgeLoop alone tests bit 1
		/// and replays, and EL trigger mode tests bit 0 and replays. The replay goes to Play_OKY
		/// for OKY pins, or else to the configured sentence. KeyID and KeyFlag are then cleared,
		/// with an optional Motor_Recover.
		/// </summary>
		private String GetKeyTrigger_TRn_End(NY4Pin pin, NY4Option option, ModeSwitchType type, String OKY)
		{
			Int32 pinIndex = this.Collection_Pin3[pin.PinType];
			NY4PinInputOption inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;
			String oky = (type == ModeSwitchType.Mode1 ? pin.Range : pin.Range_2nd).SentenceType.Value == StepTableType.OKY2 ? "OKY2" : "OKY1";
			Int32 range = type == ModeSwitchType.Mode1 ? pin.Range.Value + 1 : pin.Range_2nd.Value + 1;
			StringBuilder builder = new StringBuilder();
			builder.Append($"{this.ModeString2[(Int32)type]}_TR{pinIndex}_End: ");
			if (option.PauseResume.Value == SwitchType.On && option.PauseResume.Key.Value == pin.PinType)
			{
				return $"{builder}";
			}
			if (inputOption.EdgeLoop.Value == SwitchType.On && inputOption.SentenceSeq.Value == SwitchType.On)
			{
				builder.Append($"KeyFlag.1=1?{this.ModeString2[(Int32)type]}_Level_Sequential, ");
			}
			else if (inputOption.SentenceSeq.Value == SwitchType.On)
			{
				builder.Append($"KeyFlag.0=1?{this.ModeString2[(Int32)type]}_Level_Sequential, ");
			}
			else if (inputOption.EdgeLoop.Value == SwitchType.On)
			{
				builder.Append(OKY != string.Empty ? $"KeyFlag.1=1?Play_{OKY}_{this.ModeString[(Int32)type]}, " : $"KeyFlag.1=1?{this.ModeString2[(Int32)type]}_{oky}_Sentence{range}, ");
			}
			else if (inputOption.TriggerMode.EL.Value == PinTriggerMode1.EL)
			{
				builder.Append(OKY != string.Empty ? $"KeyFlag.0=1?Play_{OKY}_{this.ModeString[(Int32)type]}, " : $"KeyFlag.0=1?{this.ModeString2[(Int32)type]}_{oky}_Sentence{range}, ");
			}
			builder.Append($"KeyID=0, KeyFlag=0");
			if (option.MotorRecover1.Value == SwitchType.On || option.MotorRecover2.Value == SwitchType.On)
			{
				builder.Append(", Motor_Recover");
			}
			builder.Append($", key{pinIndex}_0_{this.ModeString[(Int32)type]}");
			return $"{builder}";
		}

		/// <summary>
		/// Written only with SentenceSeq on. It advances the OKY index and plays it. With LoopEnd,
		/// it first adds the Key n_1 row, a conditional replay while the index differs from the
		/// range symbol, and the Key n_2 row.
		/// </summary>
		private String GetKeyTrigger_Level_Sequential(NY4Pin pin, ModeSwitchType type, String OKY)
		{
			Int32 pinIndex = this.Collection_Pin3[pin.PinType];
			NY4PinInputOption inputOption = type == ModeSwitchType.Mode1 ? pin.InputOption : pin.InputOption_2nd;
			StringBuilder builder = new StringBuilder();
			if (inputOption.SentenceSeq.Value == SwitchType.On)
			{
				builder.Append($"{this.ModeString2[(Int32)type]}_Level_Sequential: ");
				builder.Append($"{OKY}_INDEX++");
				if (inputOption.LoopEnd.Value == SwitchType.On)
				{
					builder.Append($", Key{pinIndex}_1_{this.ModeString[(Int32)type]}");
					builder.Append($", {OKY}_INDEX!={this.ModeString2[(Int32)type]}_{OKY}_Range?Play_{OKY}_{this.ModeString[(Int32)type]}");
					builder.Append($", Key{pinIndex}_2_{this.ModeString[(Int32)type]}");
				}
				builder.Append($", Play_{OKY}_{this.ModeString[(Int32)type]}");
			}
			return $"{builder}";
		}

		/// <summary>
		/// Writes the motor recover paths used by Generater_Background1 and 2 and by the POP and
		/// TRn_End paths.
		/// </summary>
		private void Genreater_Path_Motor_Recover(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			Dictionary<PinType, NY4Pin> pins = OptionFactory.GetPins<NY4Pin>(project.Pins);
			StringBuilder builder1 = new StringBuilder();
			// The shared routine is written when either motor recover is on. It turns recovery on,
			// waits the time looked up from MotorRecoverTime, then turns it off. With the mode
			// switch, it picks the mode from the mode pin and returns to that mode's Input_INIT.
			if (option.MotorRecover1.Value == SwitchType.On || option.MotorRecover2.Value == SwitchType.On)
			{
				builder1.Append($"Motor_Recover: Motor_Recover_On, Delay({this.Collectionping_MotorRecoverTime[option.MotorRecoverTime.Value]}), Motor_Recover_OK");
				builder1.AppendLine();
				builder1.Append($"Motor_Recover_OK: Motor_Recover_Off,");
				if (option.ModeSwitch.Value == SwitchType.On)
				{
					builder1.Append($" {this.Collection_Pin[option.ModeSwitch.Key.Value]}=1?Mode1_Motor_Recover_OK,");
					builder1.Append(" Mode2_Motor_Recover_OK");
				}
				else
				{
					builder1.Append(" Mode1_Motor_Recover_OK");
				}
				builder1.AppendLine();
				builder1.Append("Mode1_Motor_Recover_OK: Input_INIT_1st");
				if (option.ModeSwitch.Value == SwitchType.On)
				{
					builder1.AppendLine();
					builder1.Append("Mode2_Motor_Recover_OK: Input_INIT_2nd");
				}
			}
			// TR_M1_Input sets KeyFlag.2, writes 0 to the output pin for the IO output type or 1
			// otherwise, and stops BG1. When motor 2 is also on, it continues to Motor_Recover_OK
			// only if KeyFlag.3, set by TR_M2_Input, is already set.
			if (option.MotorRecover1.Value == SwitchType.On)
			{
				builder1.AppendLine();
				builder1.Append("TR_M1_Input: KeyFlag.2=1,");
				builder1.Append(pins[option.MotorRecover1.OutputPin.Value].OutputOption.OutputType.Value == PinOutputType.IO ? $" {this.Collection_Pin[option.MotorRecover1.OutputPin.Value]}=0," : $" {this.Collection_Pin[option.MotorRecover1.OutputPin.Value]}=1,");
				builder1.Append(" StopBG1");
				builder1.Append(option.MotorRecover2.Value == SwitchType.Off ? ", Motor_Recover_OK" : ", KeyFlag.3=1?Motor_Recover_OK");
			}
			// Mirror of motor 1, using KeyFlag.3 and BG2, and waiting on KeyFlag.2 when both are
			// on.
			if (option.MotorRecover2.Value == SwitchType.On)
			{
				builder1.AppendLine();
				builder1.Append("TR_M2_Input: KeyFlag.3=1,");
				builder1.Append(pins[option.MotorRecover2.OutputPin.Value].OutputOption.OutputType.Value == PinOutputType.IO ? $" {this.Collection_Pin[option.MotorRecover2.OutputPin.Value]}=0," : $" {this.Collection_Pin[option.MotorRecover2.OutputPin.Value]}=1,");
				builder1.Append(" StopBG2");
				builder1.Append(option.MotorRecover1.Value == SwitchType.Off ? ", Motor_Recover_OK" : ", KeyFlag.2=1?Motor_Recover_OK");
			}
			data = data.Replace("{#PATH_MOTOR_RECOVER1}", $"{builder1}");
		}

		/// <summary>
		/// The pause path is written only when pause/resume is on; the TRnF line of the
		/// pause/resume pin jumps to it.
		/// </summary>
		private void Genreater_Path_Pause_Resume(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			String path = String.Empty;
			if (option.PauseResume.Value == SwitchType.On)
			{
				path = "Play_Pause: PauseV, PauseD(0), PauseD(1)";
			}
			data = data.Replace("{#PATH_PAUSE_RESUME}", path);
		}

		/// <summary>
		/// Background path 1. Motor1_Recover jumps to TR_M1_Input when the input pin reads 0, and
		/// otherwise runs the signal path. That path writes the negated output pin and, unless the
		/// signal is NONE, waits the looked-up delay and repeats itself.
		/// </summary>
		private void Generater_Background1(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			StringBuilder builder = new StringBuilder();
			if (option.MotorRecover1.Value == SwitchType.On)
			{
				builder.Append($"Motor1_Recover: {this.Collection_Pin[option.MotorRecover1.InputPin.Value]}=0?TR_M1_Input, Motor1_Recover_Signal");
				builder.AppendLine();
				builder.Append("Motor1_Recover_Signal:");
				builder.Append($" !{this.Collection_Pin[option.MotorRecover1.OutputPin.Value]}");
				if (option.MotorRecover1.Signal.Value != RecoverSignalType.NONE)
				{
					builder.Append($", Delay({this.Collectionping_MotorRecoverOutputSignal[option.MotorRecover1.Signal.Value]})");
					builder.Append(", Motor1_Recover_Signal");
				}
			}
			data = data.Replace("{#BG1_MOTOR_RECOVER1}", $"{builder}");
		}

		/// <summary>
		/// Background path 2, the same as path 1 for motor recover 2, going to TR_M2_Input.
		/// </summary>
		private void Generater_Background2(ref String data, QSpeechProject project)
		{
			NY4Option option = (NY4Option)project.Option;
			StringBuilder builder = new StringBuilder();
			if (option.MotorRecover2.Value == SwitchType.On)
			{
				builder.Append($"Motor2_Recover: {this.Collection_Pin[option.MotorRecover2.InputPin.Value]}=0?TR_M2_Input, Motor2_Recover_Signal");
				builder.AppendLine();
				builder.Append("Motor2_Recover_Signal:");
				builder.Append($" !{this.Collection_Pin[option.MotorRecover2.OutputPin.Value]}");
				if (option.MotorRecover2.Signal.Value != RecoverSignalType.NONE)
				{
					builder.Append($", Delay({this.Collectionping_MotorRecoverOutputSignal[option.MotorRecover2.Signal.Value]})");
					builder.Append(", Motor2_Recover_Signal");
				}
			}
			data = data.Replace("{#BG2_MOTOR_RECOVER2}", $"{builder}");
		}

		/// <summary>
		/// Indexed by (Int32)ModeSwitchType: Mode1, which is 0, gives the "1st" suffix here and
		/// "Mode1" in ModeString2; Mode2 gives "2nd" and "Mode2".
		/// </summary>
		private readonly String[] ModeString = new String[] { "1st", "2nd" };

		private readonly String[] ModeString2 = new String[] { "Mode1", "Mode2" };

		///<inheritdoc/>
		/// <summary>
		/// 輔助函數
		/// </summary>
		public AbstractConfigureFile BuildConfigure(QSpeechProject project) => null;

		/// <summary>
		/// The enum values are used as array indexes into ModeString and ModeString2, so the order
		/// Mode1, Mode2 must match those arrays.
		/// </summary>
		private enum ModeSwitchType
		{
			Mode1, Mode2
		}
	}
}
