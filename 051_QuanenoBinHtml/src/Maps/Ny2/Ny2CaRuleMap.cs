/*
 * Configures the Ny2 rule map for this variant in two hooks, each of which runs its base version
 * first. GlobalItem renames the mode-switch and motor-recover options and forces each
 * motor-recover group to N/A on its own switch. It also hides the second-column pin settings under
 * the single-switch condition and relabels two sent outputs by internal-feedback options.
 * NonInternalItem adds per-row N/A rules for second-column trigger mode and debounce.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.RuleCondition;
using OptionItem = Quaneno.Bin.Core.OptionItem;

namespace Quaneno.Bin.Html.Maps.Ny2
{
    class Ny2CaRuleMap : Ny2RuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            base.GlobalItem(config);
            Set(DP.ModeSwitchKey, new ChangeOpName("Mode-Switch Pin"));
            Set(DP.MotorSensorInput1, new ChangeOpName("Motor Recover 1 Sensor Input"));
            Set(DP.MotorSensorInput2, new ChangeOpName("Motor Recover 2 Sensor Input"));
            Set(DP.MotorRecoveringSignal1, new ChangeOpName("Motor Recover 1 Recovering Signal"));
            Set(DP.MotorRecoveringSignal2, new ChangeOpName("Motor Recover 2 Recovering Signal"));
            Set(DP.MotorOutput1, new ChangeOpName("Motor Recover 1 Output"));
            Set(DP.MotorOutput2, new ChangeOpName("Motor Recover 2 Output"));

            // Groups 1 and 2 each key off their own switch option (KO30 and KO34), so one group
            // can read N/A while the other stays shown.
            OnSwitch isMotorMode1 = 
                new OnSwitch(OptionItem.KO30_MR1_SWITCH, SwitchType.On);
            Set(DP.MotorOutput1, new ForceOptionNa(isMotorMode1));
            Set(DP.MotorSensorInput1, new ForceOptionNa(isMotorMode1));
            Set(DP.MotorRecoveringSignal1, new ForceOptionNa(isMotorMode1));

            var isMotorMode2 = new OnSwitch(OptionItem.KO34_MR2_SWITCH, SwitchType.On);
            Set(DP.MotorOutput2, new ForceOptionNa(isMotorMode2));
            Set(DP.MotorSensorInput2, new ForceOptionNa(isMotorMode2));
            Set(DP.MotorRecoveringSignal2, new ForceOptionNa(isMotorMode2));

            // Recover time is shared by both groups, so it is forced to N/A only when both switch
            // conditions hold at once; with just one group's condition met it stays shown.
            Set(DP.MotorRecoverTime, new ForceOptionNa(new CondAnd(isMotorMode1, isMotorMode2)));

            var isNoModeSwitch = new OnBinfileSwitch(OptionItem.KO7_WA2_SINGLE_SWITCH, SwitchType.On);
            Set(DP.ModeSwitchKey, new ForceOptionNa(isNoModeSwitch));
            Set(DP.Pin_TriggerMode_2nd, new HideRule(isNoModeSwitch));
            Set(DP.Pin_Debounce_2nd, new HideRule(isNoModeSwitch));

            // Two separate feedback conditions: KO151 governs the label of Sent_O2 and KO152 the
            // label of Sent_O4.
            OnBinfileSwitch isIntFB1 = new OnBinfileSwitch(OptionItem.KO151_INTERNAL_FB, SwitchType.Off);
            Set(DP.Sent_O2, new ChangeOpName("Int.FB1", isIntFB1));
            OnBinfileSwitch isIntFB2 = new OnBinfileSwitch(OptionItem.KO152_INTERNAL_FB, SwitchType.Off);
            Set(DP.Sent_O4, new ChangeOpName("Int.FB2", isIntFB2));
        }

        protected override void NonInternalItem(IConfig config)
        {
            base.NonInternalItem(config);

            ////pin2 setting works differently compare to pin
            var isNotInput = new OnPinTableIo(PinIoModeType.Output);
            // Checked per pin table row: a row whose I/O mode is Output gets N/A in both
            // second-column cells, in addition to the hide rules GlobalItem registers.
            Set(DP.Pin_TriggerMode_2nd, new ForceOptionNa(isNotInput));
            Set(DP.Pin_Debounce_2nd, new ForceOptionNa(isNotInput));
        }
    }
}
