/*
 * Turns one project's pins, chip options and sentence tables into XML elements by overriding hooks
 * of AbstractPastProjectWriter. WriterPin writes each pin's settings under names built from a pin
 * prefix, and WriterOption writes chip-wide switches. WriterOption also derives whole groups of
 * values from a single choice, such as the internal feedback flags and the matrix flags.
 * WriterPinGroup appends four sentence groups. The dictionary properties give the base class the
 * element name for each pin, sentence range or matrix range, and each read builds a new dictionary
 * from the current Project. Names with a "p1" prefix carry the second set of values (the _2nd and
 * Page2 settings) beside the first.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using System.Collections.Generic;
using System.Xml;

namespace Quaneno.QTone.Core
{
  /// <summary>
  /// The hooks here only read option and pin values and pass them to XmlDoc.WriterPastElement or
  /// AppendChild.
  /// </summary>
  internal class NY2CAPastProjectWriter : AbstractPastProjectWriter
  {
    /// <summary>
    /// The value pairs the pin's type with its stored settings. The type picks the name prefix and
    /// whether the extra A or F elements are written. isModeSwitch adds the second-page trigger and
    /// debounce under "p1" names.
    /// </summary>
    protected override void WriterPin(XmlElement element, System.Tuple<PinType, NY2Pin> value, bool isModeSwitch = false)
    {
      // The element prefix is the pin's stored name ("oky", "io5", "io1" to "io4").
      string pinName = PastNodeName.PIN_TYPE_LIST[value.Item1];
      // Each element name is the prefix plus a fixed suffix, so prefix "io1" gives "io1_type".
      // Enum values that have a PastNodeName list go through that list; the others use the form
      // that takes two enum values.
      XmlDoc.WriterPastElement<PinIoModeType>(element, string.Format("{0}_type", pinName), value.Item2.IO, PastNodeName.IO_LIST);
      // Input settings come from InputOption and output settings from OutputOption. Only the
      // trigger and the debounce also have a second-page copy, in InputOption_2nd.
      XmlDoc.WriterPastElement<PinInputType>(element, string.Format("{0}_input", pinName), value.Item2.InputOption.InputType, PastNodeName.INPUT_TYPE_LIST);
      // Debounce is given the pair DebounceType.None and DebounceType.Type1 instead of a lookup
      // list. The second-page debounce below uses the same pair.
      XmlDoc.WriterPastElement<DebounceType>(element, string.Format("{0}_short_debounce", pinName), value.Item2.InputOption.Debounce, DebounceType.None, DebounceType.Type1);
      XmlDoc.WriterPastElement<PinOutputType>(element, string.Format("{0}_fix", pinName), value.Item2.OutputOption.OutputType, PastNodeName.OUTPUT_TYPE_LIST);
      XmlDoc.WriterPastElement<ConnectType>(element, string.Format("{0}_output", pinName), value.Item2.OutputOption.ConnectType, PastNodeName.CONNECTED_TYPE_LIST);

      // A trigger choice with no code in its list gives no codes.
      string[] Codes<T>(Dictionary<T, string[]> list, T key) => list.TryGetValue(key, out var codes) ? codes : new string[0];

      // The trigger name is found by intersection. Start from the codes listed for the edge/level
      // choice, keep those also listed for the unhold/hold choice, then keep those also listed for
      // the retrigger choice. For example, lists [x, y, z], [y, z] and [z, w] leave [z]. Survivors
      // keep the order of the edge/level list.
      List<string> targetList = Codes(PastNodeName.EDGE_LEVEL_LIST, value.Item2.InputOption.TriggerMode.EL.Value).ToList();
      // The copy is taken before Clear because Where runs lazily. Filtering targetList itself
      // after clearing it would see an empty list, and filtering it without clearing would change
      // the list while it is being enumerated.
      List<string> compareList = targetList.ToList();
      targetList.Clear();
      // A candidate stays if any code in the unhold/hold list equals it exactly.
      targetList.AddRange(compareList.Where(el => Codes(PastNodeName.UNHOLD_HOLD_LIST, value.Item2.InputOption.TriggerMode.UH.Value).Any(uh => el == uh)));
      compareList = targetList.ToList();
      targetList.Clear();
      // Third filter, same pattern, against the retrigger/irretrigger codes.
      targetList.AddRange(compareList.Where(el => Codes(PastNodeName.RETEIGGER_IRRETRIGGER_LIST, value.Item2.InputOption.TriggerMode.RI.Value).Any(ri => el == ri)));

      // Only the first surviving name is written. If the three choices share no name, or one of
      // them has no code in its list, no "_trigger" element is written for this pin at all.
      if (targetList.Count > 0)
        XmlDoc.WriterPastElement(element, string.Format("{0}_trigger", pinName), targetList[0]);

      // Only with mode switch are the settings from InputOption_2nd written. Without it, no "p1"
      // trigger or debounce element appears for the pin.
      if (isModeSwitch)
      {
        // Same three-step intersection as above, applied to the second-page trigger mode.
        targetList = Codes(PastNodeName.EDGE_LEVEL_LIST, value.Item2.InputOption_2nd.TriggerMode.EL.Value).ToList();
        compareList = targetList.ToList();
        targetList.Clear();
        targetList.AddRange(compareList.Where(el => Codes(PastNodeName.UNHOLD_HOLD_LIST, value.Item2.InputOption_2nd.TriggerMode.UH.Value).Any(uh => el == uh)));
        compareList = targetList.ToList();
        targetList.Clear();
        targetList.AddRange(compareList.Where(el => Codes(PastNodeName.RETEIGGER_IRRETRIGGER_LIST, value.Item2.InputOption_2nd.TriggerMode.RI.Value).Any(ri => el == ri)));

        // As on the first page, if the second-page choices share no code, no "p1..._trigger"
        // element is written.
        if (targetList.Count > 0)
          XmlDoc.WriterPastElement(element, string.Format("p1{0}_trigger", pinName), targetList[0]);

        // Here "p1" goes directly in front of the prefix, so "io1" gives "p1io1_short_debounce".
        // The range maps below use "p1_" with an underscore instead.
        XmlDoc.WriterPastElement<DebounceType>(element, string.Format("p1{0}_short_debounce", pinName), value.Item2.InputOption_2nd.Debounce, DebounceType.None, DebounceType.Type1);
      }

      // Pin A writes its random/sequential choice and sequence reset under "random" and
      // "seqreset".
      if (value.Item1 == PinType.A)
      {
        XmlDoc.WriterPastElement<PinTriggerFunciton>(element, "random", value.Item2.InputOption.TriggerFunction, PinTriggerFunciton.OKYRandom, PinTriggerFunciton.OKYSequential);
        XmlDoc.WriterPastElement<OKYResetSwitch>(element, "seqreset",value.Item2.InputOption.Reset, OKYResetSwitch.Off, OKYResetSwitch.On);
      }

      // Pin F writes the same two settings under names ending in "2"; every other pin writes
      // neither.
      if (value.Item1 == PinType.F)
      {
        XmlDoc.WriterPastElement<PinTriggerFunciton>(element, "random2", value.Item2.InputOption.TriggerFunction, PinTriggerFunciton.OKYRandom, PinTriggerFunciton.OKYSequential);
        XmlDoc.WriterPastElement<OKYResetSwitch>(element, "seqreset2", value.Item2.InputOption.Reset, OKYResetSwitch.Off, OKYResetSwitch.On);
      }
    }

    /// <summary>
    /// Most chip-wide options are single switches written straight through. Some elements are
    /// written only when a switch value is Off, and the internal feedback, motor recover and matrix
    /// groups are each derived from one choice.
    /// </summary>
    protected override void WriterOption(XmlElement element, NY2Option option)
    {
      // Voltage goes through the VDD_LIST lookup.
      XmlDoc.WriterPastElement<VoltageType>(element, "vdd", option.VDD, PastNodeName.VDD_LIST);
      XmlDoc.WriterPastElement<SwitchType>(element, "po_play", option.PowerOnPlay, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "po_repeat", option.PowerOnLoop, SwitchType.Off, SwitchType.On);
      // AlarmSnooze supplies both the switch state here and, through its Key, the pin written as
      // "alarm_pin" on the next line.
      XmlDoc.WriterPastElement<SwitchType>(element, "alarm", option.AlarmSnooze, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<PinType>(element, "alarm_pin", option.AlarmSnooze.Key, PastNodeName.PIN_TYPE_LIST);
      XmlDoc.WriterPastElement<SwitchType>(element, "alarm_repeat", option.AlarmLoop, SwitchType.Off, SwitchType.On);

      // The mode switch pin is written only when ModeSwitch.Value equals SwitchType.Off. For any
      // other value, no "mode_switch_pin" element is written.
      if (option.ModeSwitch.Value == SwitchType.Off)
        XmlDoc.WriterPastElement<PinType>(element, "mode_switch_pin", option.ModeSwitch.Key, PastNodeName.PIN_TYPE_LIST);

      XmlDoc.WriterPastElement<SwitchType>(element, "mode_switch_pop", option.POPModeSwitch, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<PWMTypes>(element, "pwm_driver", option.PWM, PastNodeName.PWM_LIST);
      // NoiseTrigger goes through NOISE_TRIGGER_LIST rather than the Off/On pair used by most
      // switches here.
      XmlDoc.WriterPastElement<SwitchType>(element, "oky_active", option.NoiseTrigger, PastNodeName.NOISE_TRIGGER_LIST);
      // LVR is written under this name and again under the six names from "lvren1" to "lvep1"
      // below, so all seven elements carry the same value.
      XmlDoc.WriterPastElement<SwitchType>(element, "enlvr", option.LVR, SwitchType.Off, SwitchType.On);
      // In each pair below, the plain option is written under the base name and its _2nd
      // counterpart under the same name ending in "2".
      XmlDoc.WriterPastElement<SwitchType>(element, "voice_select", option.VoiceSelect, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "voice_select2", option.VoiceSelect_2nd, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "repeat_seq", option.LevelSequential, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "repeat_seq2", option.LevelSequential_2nd, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "toggle_repeat", option.EdgeLoop, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "toggle_repeat2", option.EdgeLoop_2nd, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "toggle_stop", option.LoopOnOff, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "toggle_stop2", option.LoopOnOff_2nd, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "loop_end", option.LoopEnd, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "loop_end2", option.LoopEnd_2nd, SwitchType.Off, SwitchType.On);
      // Each of these six calls names option.LVR on its own, so changing what "enlvr" writes
      // leaves them untouched.
      XmlDoc.WriterPastElement<SwitchType>(element, "lvren1", option.LVR, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "lvren2", option.LVR, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "lven0", option.LVR, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "lven1", option.LVR, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "lvep0", option.LVR, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "lvep1", option.LVR, SwitchType.Off, SwitchType.On);
      // The pins for these two toggles are written further down, from the Keys of the same
      // options.
      XmlDoc.WriterPastElement<SwitchType>(element, "toggle", option.ToggleOnOff, SwitchType.Off, SwitchType.On);
      XmlDoc.WriterPastElement<SwitchType>(element, "toggle2", option.ToggleOnOff_2nd, SwitchType.Off, SwitchType.On);
   
      // Internal feedback turns one pin choice into three flags: oky_in, io1in2 and io2in2. When
      // Value is Off, exactly one of the three is written Off, chosen by the key: B makes io1in2
      // Off, C makes io2in2 Off, and any other key makes oky_in Off. For any other Value, all
      // three are written On.
      if (option.InternalFeedback.Value == SwitchType.Off)
      {
        switch (option.InternalFeedback.Key.Value)
        {
          case PinType.B:
            XmlDoc.WriterPastElement<SwitchType>(element, "oky_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_OKY1_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io1in2", SwitchType.Off, PastNodeName.INTERNAL_FEEDBACK_IO1_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io2in2", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO2_LIST);
            break;
          case PinType.C:
            XmlDoc.WriterPastElement<SwitchType>(element, "oky_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_OKY1_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io1in2", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO1_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io2in2", SwitchType.Off, PastNodeName.INTERNAL_FEEDBACK_IO2_LIST);
            break;
          // Every key other than B and C lands here, pin A included.
          default:
            XmlDoc.WriterPastElement<SwitchType>(element, "oky_in", SwitchType.Off, PastNodeName.INTERNAL_FEEDBACK_OKY1_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io1in2", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO1_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io2in2", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO2_LIST);
            break;
        }
      }
      else
      {
        XmlDoc.WriterPastElement<SwitchType>(element, "oky_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_OKY1_LIST);
        XmlDoc.WriterPastElement<SwitchType>(element, "io1in2", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO1_LIST);
        XmlDoc.WriterPastElement<SwitchType>(element, "io2in2", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO2_LIST);
      }

      // Same scheme for the second group. With Value Off, key D makes io3_in Off, E makes io4_in
      // Off, and any other key makes oky2_in Off. Otherwise all three are On.
      if (option.InternalFeedback_2nd.Value == SwitchType.Off)
      {
        switch (option.InternalFeedback_2nd.Key.Value)
        {
          case PinType.D:
            XmlDoc.WriterPastElement<SwitchType>(element, "oky2_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_OKY2_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io3_in", SwitchType.Off, PastNodeName.INTERNAL_FEEDBACK_IO3_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io4_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO4_LIST);
            break;
          case PinType.E:
            XmlDoc.WriterPastElement<SwitchType>(element, "oky2_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_OKY2_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io3_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO3_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io4_in", SwitchType.Off, PastNodeName.INTERNAL_FEEDBACK_IO4_LIST);
            break;
          default:
            XmlDoc.WriterPastElement<SwitchType>(element, "oky2_in", SwitchType.Off, PastNodeName.INTERNAL_FEEDBACK_OKY2_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io3_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO3_LIST);
            XmlDoc.WriterPastElement<SwitchType>(element, "io4_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO4_LIST);
            break; 
        }
      }
      else
      {
        XmlDoc.WriterPastElement<SwitchType>(element, "oky2_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_OKY2_LIST);
        XmlDoc.WriterPastElement<SwitchType>(element, "io3_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO3_LIST);
        XmlDoc.WriterPastElement<SwitchType>(element, "io4_in", SwitchType.On, PastNodeName.INTERNAL_FEEDBACK_IO4_LIST);
      }

      // The motor recover input pin and signal are written only when the switch value is Off;
      // otherwise both elements are left out.
      if (option.MotorRecover1.Value == SwitchType.Off)
      {
        XmlDoc.WriterPastElement<PinType>(element, "motor_recover1_in", option.MotorRecover1.InputPin, PastNodeName.PIN_TYPE_LIST);
        XmlDoc.WriterPastElement<RecoverSignalType>(element, "motor_recover1_signal", option.MotorRecover1.Signal, PastNodeName.MOTOR_RECOVER_SIGNAL_LIST);
      }

      // Same rule for the second motor recover.
      if (option.MotorRecover2.Value == SwitchType.Off)
      {
        XmlDoc.WriterPastElement<PinType>(element, "motor_recover2_in", option.MotorRecover2.InputPin, PastNodeName.PIN_TYPE_LIST);
        XmlDoc.WriterPastElement<RecoverSignalType>(element, "motor_recover2_signal", option.MotorRecover2.Signal, PastNodeName.MOTOR_RECOVER_SIGNAL_LIST);
      }
      // The recover time is always written, whatever either recover switch holds.
      XmlDoc.WriterPastElement<TimeType>(element, "motor_recover_time", option.MotorRecoverTime, PastNodeName.MOTOR_RECOVER_TIME_LIST);

      // The toggle pins come from the Keys of the same options whose states were written as
      // "toggle" and "toggle2".
      XmlDoc.WriterPastElement<PinType>(element, "toggle_pin", option.ToggleOnOff.Key, PastNodeName.PIN_TYPE_LIST);
      XmlDoc.WriterPastElement<PinType>(element, "toggle2_pin", option.ToggleOnOff_2nd.Key, PastNodeName.PIN_TYPE_LIST);
      // Writes one flag for each of six names, each call getting the chosen type and NONE. Only
      // the order varies: oky and io5 always take (type, NONE), and the other four follow the
      // case. A MatrixCombination value with no case here, such as NONE, writes no matrix element
      // at all.
      switch (option.MatrixCombination.Value)
      {
        // 2x1: oky, io5 and io3 take (type, NONE); io1, io2 and io4 take (NONE, type).
        case MatrixCombinationType.Matrix2x1:
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "oky_matrix", option.MatrixCombination, MatrixCombinationType.Matrix2x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io5_matrix", option.MatrixCombination, MatrixCombinationType.Matrix2x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io1_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix2x1);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io2_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix2x1);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io3_matrix", option.MatrixCombination, MatrixCombinationType.Matrix2x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io4_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix2x1);
          break;

        // 3x1: io1 joins the (type, NONE) side, leaving io2 and io4 reversed.
        case MatrixCombinationType.Matrix3x1:
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "oky_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io5_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io1_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io2_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix3x1);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io3_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io4_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix3x1);
          break;

        // 4x1: only io4 is reversed.
        case MatrixCombinationType.Matrix4x1:
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "oky_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io5_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io1_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io2_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io3_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x1, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io4_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix4x1);
          break;

        // 2x2: oky, io5, io3 and io4 take (type, NONE); io1 and io2 are reversed.
        case MatrixCombinationType.Matrix2x2:
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "oky_matrix", option.MatrixCombination, MatrixCombinationType.Matrix2x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io5_matrix", option.MatrixCombination, MatrixCombinationType.Matrix2x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io1_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix2x2);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io2_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix2x2);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io3_matrix", option.MatrixCombination, MatrixCombinationType.Matrix2x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io4_matrix", option.MatrixCombination, MatrixCombinationType.Matrix2x2, MatrixCombinationType.NONE);
          break;

        // 3x2: only io2 is reversed.
        case MatrixCombinationType.Matrix3x2:
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "oky_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io5_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io1_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io2_matrix", option.MatrixCombination, MatrixCombinationType.NONE, MatrixCombinationType.Matrix3x2);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io3_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io4_matrix", option.MatrixCombination, MatrixCombinationType.Matrix3x2, MatrixCombinationType.NONE);
          break;

        // 4x2: all six take (type, NONE).
        case MatrixCombinationType.Matrix4x2:
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "oky_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io5_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io1_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io2_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io3_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x2, MatrixCombinationType.NONE);
          XmlDoc.WriterPastElement<MatrixCombinationType>(element, "io4_matrix", option.MatrixCombination, MatrixCombinationType.Matrix4x2, MatrixCombinationType.NONE);
          break;
      }
    }

    /// <summary>
    /// Appends four sentence groups, first-page before second-page. The first two take the OKY1 and
    /// OKY2 tables from Sentences; the last two take the same tables from Sentences_Page2 under
    /// "p1" names. The order of the appends is the order of the groups in the output.
    /// </summary>
    protected override void WriterPinGroup(XmlNode element)
    {
      // Both first-page groups read the same Sentences object and differ only by step table type.
      element.AppendChild(WriterSentenceGroup("sentences", StepTableType.OKY1, this.Project.Sentences, false));
      element.AppendChild(WriterSentenceGroup("sentences_oky2", StepTableType.OKY2, this.Project.Sentences, false));

      element.AppendChild(WriterSentenceGroup("sentences_p1", StepTableType.OKY1, this.Project.Sentences_Page2, false));
      element.AppendChild(WriterSentenceGroup("sentences_p1_oky2", StepTableType.OKY2, this.Project.Sentences_Page2, false));
    }

    /// <summary>
    /// Maps pins B to F to "out1" to "out5"; pin A has no entry. A new dictionary is built on every
    /// read.
    /// </summary>
    protected override Dictionary<PinType, string> OutputSignalPinCollection
    {
      get
      {
        return new Dictionary<PinType, string>()
        {
          { PinType.B, "out1" },
          { PinType.C, "out2" },
          { PinType.D, "out3" },
          { PinType.E, "out4" },
          { PinType.F, "out5" }
        };
      }
    }

    /// <summary>
    /// Pins A and F map to "range" names and B to E to "sentence" names. Unlike the output map, pin
    /// A is included.
    /// </summary>
    protected override Dictionary<PinType, string> PinRangeCollection
    {
      get
      {
        return new Dictionary<PinType, string>()
        {
          { PinType.A, "oky_range" },
          { PinType.F, "oky2_range" },
          { PinType.B, "io1_sentence" },
          { PinType.C, "io2_sentence" },
          { PinType.D, "io3_sentence" },
          { PinType.E, "io4_sentence" }
        };
      }
    }

    /// <summary>
    /// Same pins as PinRangeCollection, each name with "p1_" in front, for the second-page ranges.
    /// </summary>
    protected override Dictionary<PinType, string> PinRangeCollection_2nd
    {
      get
      {
        return new Dictionary<PinType, string>()
        {
          { PinType.A, "p1_oky_range" },
          { PinType.F, "p1_oky2_range" },
          { PinType.B, "p1_io1_sentence" },
          { PinType.C, "p1_io2_sentence" },
          { PinType.D, "p1_io3_sentence" },
          { PinType.E, "p1_io4_sentence" }
        };
      }
    }

    /// <summary>
    /// Keys are sentence range objects read from Project on each access, so the map follows the
    /// current project. The collection initializer adds entries one by one, so construction throws
    /// ArgumentException if two of the four keys compare equal.
    /// </summary>
    protected override Dictionary<RuleOption_SentenceRange<int>, string> SentenceCollection
    {
      get
      {
        return new Dictionary<RuleOption_SentenceRange<int>, string>()
        {
          { this.Project.Sentences.POPSentence, "poweron_sentence" },
          { this.Project.Sentences.JumpSentence, "io2_greeting_sentence" },
          { this.Project.Sentences_Page2.POPSentence, "p1_poweron_sentence" },
          { this.Project.Sentences_Page2.JumpSentence, "p1_io2_greeting_sentence" }
        };
      }
    }

    /// <summary>
    /// Each of the ten ranges is picked by two pins: the first index picks a pin's settings and the
    /// second picks an entry in its MatrixRange. mtx2 and mtx3 pair B and C with VDD, mtx4 to mtx7
    /// pair A, F, B and C with D, and mtx8 to mtx11 pair the same four with E. As with the sentence
    /// map, equal keys make construction throw.
    /// </summary>
    protected override Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection
    {
      get 
      {
        return new Dictionary<RuleOption_SentenceRange<int>, string>()
        {
          { this.Project.Pins[PinType.B].MatrixRange[PinType.VDD], "mtx2_sentence" },
          { this.Project.Pins[PinType.C].MatrixRange[PinType.VDD], "mtx3_sentence" },
          { this.Project.Pins[PinType.A].MatrixRange[PinType.D], "mtx4_sentence" },
          { this.Project.Pins[PinType.F].MatrixRange[PinType.D], "mtx5_sentence" },
          { this.Project.Pins[PinType.B].MatrixRange[PinType.D], "mtx6_sentence" },
          { this.Project.Pins[PinType.C].MatrixRange[PinType.D], "mtx7_sentence" },
          { this.Project.Pins[PinType.A].MatrixRange[PinType.E], "mtx8_sentence" },
          { this.Project.Pins[PinType.F].MatrixRange[PinType.E], "mtx9_sentence" },
          { this.Project.Pins[PinType.B].MatrixRange[PinType.E], "mtx10_sentence" },
          { this.Project.Pins[PinType.C].MatrixRange[PinType.E], "mtx11_sentence" },
        };
      }
    }

    /// <summary>
    /// The same ten entries, read from MatrixRange_2nd and named with "p1_".
    /// </summary>
    protected override Dictionary<RuleOption_SentenceRange<int>, string> MatrixRangeCollection_2nd
    {
      get
      {
        return new Dictionary<RuleOption_SentenceRange<int>, string>()
        {
          { this.Project.Pins[PinType.B].MatrixRange_2nd[PinType.VDD], "p1_mtx2_sentence" },
          { this.Project.Pins[PinType.C].MatrixRange_2nd[PinType.VDD], "p1_mtx3_sentence" },
          { this.Project.Pins[PinType.A].MatrixRange_2nd[PinType.D], "p1_mtx4_sentence" },
          { this.Project.Pins[PinType.F].MatrixRange_2nd[PinType.D], "p1_mtx5_sentence" },
          { this.Project.Pins[PinType.B].MatrixRange_2nd[PinType.D], "p1_mtx6_sentence" },
          { this.Project.Pins[PinType.C].MatrixRange_2nd[PinType.D], "p1_mtx7_sentence" },
          { this.Project.Pins[PinType.A].MatrixRange_2nd[PinType.E], "p1_mtx8_sentence" },
          { this.Project.Pins[PinType.F].MatrixRange_2nd[PinType.E], "p1_mtx9_sentence" },
          { this.Project.Pins[PinType.B].MatrixRange_2nd[PinType.E], "p1_mtx10_sentence" },
          { this.Project.Pins[PinType.C].MatrixRange_2nd[PinType.E], "p1_mtx11_sentence" },
        };
      }
    }
  }
}
