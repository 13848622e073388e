/*
 * Adds NY2CA rules after the shared NY2 ones. It renames the mode-switch key and the two motor
 * recover channels' items, and forces each channel's items to N/A when that channel is Off. It
 * ties mode-switch items to the global switch type and relabels outputs O2 and O4 for the two
 * feedback paths. NonInternalItem adds Io-mode N/A rules for the second-stage pin settings.
 */
using SP = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;

namespace Quaneno.Bin.Html.Maps
{
    class NY2CA_RuleMap : NY2RuleMap 
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            //特化項目。
            Set(DP.ModeSwitchKey, Rule.ChangeOptionName("Mode-Switch Pin", null));
            // Motor recover items get channel-numbered names with no condition.
            Set(DP.MotorSensorInput1, Rule.ChangeOptionName("Motor Recover 1 Sensor Input", null));
            Set(DP.MotorSensorInput2, Rule.ChangeOptionName("Motor Recover 2 Sensor Input", null));
            Set(DP.MotorRecoveringSignal1, Rule.ChangeOptionName("Motor Recover 1 Recovering Signal", null));
            Set(DP.MotorRecoveringSignal2, Rule.ChangeOptionName("Motor Recover 2 Recovering Signal", null));
            Set(DP.MotorOutput1, Rule.ChangeOptionName("Motor Recover 1 Output", null));
            Set(DP.MotorOutput2, Rule.ChangeOptionName("Motor Recover 2 Output", null));

            // Despite its name, mtrrecv1Use is true when MotorRecover1 is Off; then the three
            // channel-1 motor items become N/A.
            IRuleCondition mtrrecv1Use = When.OptionEqual(SP.MotorRecover1, SwitchType.Off);
            Set(DP.MotorOutput1, Rule.ForceNa(mtrrecv1Use));
            Set(DP.MotorSensorInput1, Rule.ForceNa(mtrrecv1Use));
            Set(DP.MotorRecoveringSignal1, Rule.ForceNa(mtrrecv1Use));

            IRuleCondition mtrrecv2Use = When.OptionEqual(SP.MotorRecover2, SwitchType.Off);
            Set(DP.MotorOutput2, Rule.ForceNa(mtrrecv2Use));
            Set(DP.MotorSensorInput2, Rule.ForceNa(mtrrecv2Use));
            Set(DP.MotorRecoveringSignal2, Rule.ForceNa(mtrrecv2Use));

            // Recover time is N/A only when both channels are Off; one channel On keeps it.
            Set(DP.MotorRecoverTime, Rule.ForceNa(new CondAnd(new IRuleCondition[] { mtrrecv1Use, mtrrecv2Use })));

            // Global SwitchType Off makes the mode-switch key N/A and hides the second trigger and
            // debounce settings.
            IRuleCondition mtrMode = When.GlobalOptionEqual(SP.SwitchType, SwitchType.Off);
            Set(DP.ModeSwitchKey, Rule.ForceNa(mtrMode));
            Set(DP.Pin_TriggerMode_2nd, Rule.Hide(mtrMode));
            Set(DP.Pin_Debounce_2nd, Rule.Hide(mtrMode));

            // O2 PIN name FB1
            IRuleCondition n0 = When.GlobalOptionEqual(SP.InternalFeedbackPath1Service, SwitchType.On);
            // Each label follows its own service option: path 1 relabels O2, and path 2 relabels
            // O4.
            Set(DP.Sent_O2, Rule.ChangeOptionName("Int.FB1", n0));
            // O4 PIN name FB2
            IRuleCondition n1 = When.GlobalOptionEqual(SP.InternalFeedbackPath2Service, SwitchType.On);
            Set(DP.Sent_O4, Rule.ChangeOptionName("Int.FB2", n1));
        }

        protected override void NonInternalItem(ConfigData config)
        {
            base.NonInternalItem(config);
            
            //特化項目。
            IRuleCondition condOutputTypeSw = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Io);
            // condOutputTypeSw tests Io mode. In Io mode the second trigger and debounce settings
            // become N/A, besides being hidden when SwitchType is Off.
            Set(DP.Pin_TriggerMode_2nd, Rule.ForceNa(condOutputTypeSw));
            Set(DP.Pin_Debounce_2nd, Rule.ForceNa(condOutputTypeSw));
            
        }
    }
}
