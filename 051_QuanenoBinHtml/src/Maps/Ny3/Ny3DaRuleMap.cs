/*
 * Builds the Ny3 Da rule map through the same three AbstractRuleMap hooks. GlobalItem renames the
 * ROM-size options and one sentence output, hides I/O mode and null-space on undefined pins, and
 * routes play speeds and times through Ny3PlaySpeedAsFrequencyRule. It then calls Add3P010Rule,
 * which adds hiding that applies only when the config targets a Ny3p010 OTP id and the pin is
 * seven-segment or unused. NonInternalItem forces options to N/A from pin direction and from motor
 * and key switches, and hides two sentence outputs on Ny3p010 targets.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Maps.Ny3 {
 class Ny3DaRuleMap : AbstractRuleMap {
  protected override void GlobalItem(IConfig config) {
   Set(DP.VoiceRomSize, new ChangeOpName("Rom Size (Mask)"));
   Set(DP.VoiceRomSizeInternal, new ChangeOpName("Rom Size (Mask)"));

   Set(DP.Sent_Oky2, new ChangeOpName("O4"));

   // Unlike the Cb map, the O4 rename here applies only to rows whose pin type is SevenSegment.
   Set(DP.Pin_OutputType, new ChangePinName("O4", new OnPinTableType(PinType.SevenSegment)) );

   // Both hide rules below share this one condition instance.
   IRuleCondition undefinedPin = new OnPinTableType(PinType.Undefined);
   Set(DP.Pin_IoMode, new HideRule(undefinedPin));
   Set(DP.Pin_NullSpace, new HideRule(undefinedPin));

   Set(DP.Misc_MaxSentenceLength, new Ny3DaMaxSentenceRule());

   Set(DP.VoicePlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
   Set(DP.VoiceTime, new Ny3PlaySpeedAsFrequencyRule());
   Set(DP.MutePlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
   Set(DP.MuteTime, new Ny3PlaySpeedAsFrequencyRule());
   Set(DP.Sent_PlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
   Set(DP.Sent_TotalTime, new Ny3PlaySpeedAsFrequencyRule());

   Add3P010Rule(config);
  }

  private void Add3P010Rule(IConfig config) {
   // True when the config targets any one of the three Ny3p010 ids.
   var isP010 = new CondOr(new TargetOtpId(config, OtpId.Ny3p010a),
        new TargetOtpId(config, OtpId.Ny3p010b),
        new TargetOtpId(config, OtpId.Ny3p010c)
    );

   var pinSevenSegment = new OnPinTableType(PinType.SevenSegment);
   var pinUndefined = new OnPinTableType(PinType.Unused);
   // True for a pin typed SevenSegment or Unused.
   var anyPinUndefined = new CondOr(pinSevenSegment, pinUndefined);

   // Both parts must hold. For example, a seven-segment pin on a target that is not Ny3p010 gives
   // false, so none of the rules below act on it.
   var condForIoMode = new CondAnd(isP010, anyPinUndefined);

   // Pin_IoMode is usually HideRule so set this first!
   Set(DP.Pin_IoMode, new Ny3P010NaPinRule(config, condForIoMode));

   // Hide
   Set(DP.Pin_IoMode, new HideOptionName(condForIoMode));
   // The remaining pin settings, including the second trigger and debounce entries, are hidden
   // under the same combined condition.
   Set(DP.Pin_TriggerMode, new HideRule(condForIoMode));
   Set(DP.Pin_Debounce, new HideRule(condForIoMode));
   Set(DP.Pin_InputType, new HideRule(condForIoMode));
   Set(DP.Pin_TriggerFunction, new HideRule(condForIoMode));
   Set(DP.Pin_Reset, new HideRule(condForIoMode));
   Set(DP.Pin_TriggerMode_2nd, new HideRule(condForIoMode));
   Set(DP.Pin_Debounce_2nd, new HideRule(condForIoMode));
   Set(DP.Pin_OutputType, new HideRule(condForIoMode));
   Set(DP.Pin_SinkCurrent, new HideRule(condForIoMode));
   Set(DP.Pin_SinkCurrent, new HideRule(condForIoMode));
   Set(DP.Pin_SinkCurrent, new HideRule(condForIoMode));
   Set(DP.Pin_QioOutputType, new HideRule(condForIoMode));
   // Sentence I/O range also uses the pin-based condition, not the target check alone.
   Set(DP.Sent_IoRange, new HideRule(condForIoMode));
  }

  protected override void InternalItem(IConfig config) {
  }

  protected override void NonInternalItem(IConfig config) {
   // Becomes N/A when the ScInput switch is set to OutputPin.
   Set(DP.ScInput, new ForceOptionNa(new OnBinfileSwitch(OptionItem.ScInput, SwitchType.OutputPin)));

   Set(DP.Pin_TriggerMode, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_Debounce, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_InputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_Reset, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_OutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));

   // A single condition covers all three motor options: when KeyMotor is MotorRunning, each of
   // them becomes N/A.
   var logicOnForMotors = new OnBinfileSwitch(OptionItem.KeyMotor, SwitchType.MotorRunning);
   Set(DP.MotorOutput, new ForceOptionNa(logicOnForMotors));
   Set(DP.MotorSensorInput, new ForceOptionNa(logicOnForMotors));
   Set(DP.MotorRecoveringSignal, new ForceOptionNa(logicOnForMotors));

   var logicEnableToggleKey = new OnBinfileSwitch(OptionItem.MotorMode, SwitchType.MotorRunning);
   Set(DP.ToggleOnOffKey, new ForceOptionNa(logicEnableToggleKey));

   // KeyPressed becomes N/A when KeyMode is PulseKey.
   var logicEnableKeyPressed = new OnBinfileSwitch(OptionItem.KeyMode, SwitchType.PulseKey);
   Set(DP.KeyPressed, new ForceOptionNa(logicEnableKeyPressed));

   // This check is built again here instead of being shared with Add3P010Rule, and it tests only
   // the target, not the pin type.
   IRuleCondition isP010 = new CondOr(new TargetOtpId(config, OtpId.Ny3p010a),
        new TargetOtpId(config, OtpId.Ny3p010b),
        new TargetOtpId(config, OtpId.Ny3p010c));

   // Both sentence outputs are hidden on any Ny3p010 target, whatever the pin.
   Set(DP.Sent_O3, new HideRule(isP010));
   Set(DP.Sent_Oky2, new HideRule(isP010));
  }
 }
}
