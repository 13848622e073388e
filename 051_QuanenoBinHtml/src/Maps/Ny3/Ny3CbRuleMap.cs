/*
 * Registers how Ny3 Cb options and pins are presented by overriding the three AbstractRuleMap
 * hooks, each of which receives the config. GlobalItem renames an output, a ROM-size entry and
 * some pin rows, and attaches Ny3-specific rules. InternalItem adds nothing. NonInternalItem
 * forces options to N/A from binfile switches and from each pin's I/O direction.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;
using Quaneno.Bin.Html.Core.RuleCondition;

namespace Quaneno.Bin.Html.Maps.Ny3 {
 class Ny3CbRuleMap : AbstractRuleMap {
  protected override void GlobalItem(IConfig config) {
   Set(DP.Sent_Oky1, new ChangeOpName("O3"));

   // The O3 rename applies only to pin rows whose table type is Undefined.
   Set(DP.Pin_OutputType, new ChangePinName("O3", new OnPinTableType(PinType.Undefined)));
   Set(DP.Pin_SinkCurrent, new ChangePinName("O3", new OnPinTableType(PinType.Undefined)));

   // Of the rules set here, only this one receives the config.
   Set(DP.AntiNoiseDebounce, new Ny3MaskAntiNoiseRule(config));
   Set(DP.Misc_MaxSentenceLength, new Ny3CbMaxSentenceRule());
   Set(DP.VoiceRomSize, new ChangeOpName("Rom Size (Mask)"));
   Set(DP.VoiceRomSizeInternal, new ChangeOpName("Rom Size (Mask)"));
  }

  protected override void InternalItem(IConfig config) {
  }

  protected override void NonInternalItem(IConfig config) {
   Set(DP.ScInput, new ForceOptionNa(new OnBinfileSwitch(OptionItem.ScInput, SwitchType.OutputPin)));

   // Input-side settings become N/A on Output pins; the output-side settings further down become
   // N/A on Input pins.
   Set(DP.Pin_TriggerMode, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_Debounce, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_InputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_Reset, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
   Set(DP.Pin_OutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
   Set(DP.Pin_SinkCurrent, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
   Set(DP.Pin_QioOutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));

   // Pin_SinkCurrent gets a second Set here, placed after its N/A rule above.
   Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());

   // The toggle key becomes N/A when either branch holds: MotorMode is MotorRunning, or ScEnable2
   // is Disabled.
   var cond = new CondOr(new OnBinfileSwitch(OptionItem.MotorMode, SwitchType.MotorRunning),
           new OnBinfileSwitch(OptionItem.ScEnable2, SwitchType.Disabled));

   Set(DP.ToggleOnOffKey, new ForceOptionNa(cond));
  }
 }
}
