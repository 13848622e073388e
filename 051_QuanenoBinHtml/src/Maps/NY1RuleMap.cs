/*
 * Base rule map for NY1 parts that registers display rules for each item through Set. GlobalItem
 * forces power-on and playback items to N/A when the BootOnly pin works in Io mode. It hides
 * output sentence columns for ASIC pins that are absent, and splits pin settings by I/O mode.
 * InternalItem appends (EV used) to trim and timing items. NonInternalItem is empty.
 */
using SP = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny1;
using Quaneno.Bin.Html.Rules.Ny2;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Maps
{
    abstract class NY1RuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(ConfigData config)
        {
            //特化項目。
            IRuleCondition condIsOutputTypeFixed = When.PinOptionEqual(PinType.BootOnly, SP.Pin_IoMode, PinIoModeType.Io);

            IRuleCondition condIsTrimOrMemo = When.OptionEqual(SP.TrimOrMemo, SwitchType.On);
            // These five items become N/A only when the BootOnly pin's I/O mode is Io and
            // TrimOrMemo is On. With TrimOrMemo Off they stay available.
            Set(DP.PowerOnPlay, Rule.ForceNa(new CondAnd(new IRuleCondition[] { condIsOutputTypeFixed, condIsTrimOrMemo })));
            Set(DP.PowerOnSentence, Rule.ForceNa(new CondAnd(new IRuleCondition[] { condIsOutputTypeFixed, condIsTrimOrMemo })));
           
            // This is a separate N/A rule: RootPowerOn Off is enough on its own for the power-on
            // sentence.
            Set(DP.PowerOnSentence, Rule.ForceNa(When.OptionEqual(SP.RootPowerOn, SwitchType.Off)));
            Set(DP.PowerOnLoop, Rule.ForceNa(new CondAnd(new IRuleCondition[] { condIsOutputTypeFixed, condIsTrimOrMemo })));
            Set(DP.ModeSwitch, Rule.ForceNa(new CondAnd(new IRuleCondition[] { condIsOutputTypeFixed, condIsTrimOrMemo })));
            Set(DP.PopAtModeSwitch, Rule.ForceNa(new CondAnd(new IRuleCondition[] { condIsOutputTypeFixed, condIsTrimOrMemo })));
            // These playback items need only the BootOnly-pin Io test, without TrimOrMemo.
            Set(DP.ToggleOnOff, Rule.ForceNa(condIsOutputTypeFixed));
            Set(DP.PauseResume, Rule.ForceNa(condIsOutputTypeFixed));
            Set(DP.EdgeLoop, Rule.ForceNa(condIsOutputTypeFixed));
            Set(DP.LoopOnOff, Rule.ForceNa(condIsOutputTypeFixed));
            Set(DP.LoopEnd, Rule.ForceNa(condIsOutputTypeFixed));
            Set(DP.LevelSequential, Rule.ForceNa(condIsOutputTypeFixed));
            Set(DP.LevelStop, Rule.ForceNa(condIsOutputTypeFixed));
            // Under the same combined test, the noise trigger is relabelled instead of disabled.
            Set(DP.NoiseTrigger, Rule.ChangeOptionName("VDD Dimming", new CondAnd(new IRuleCondition[] { condIsOutputTypeFixed, condIsTrimOrMemo })));

            IRuleCondition condIsPioPort = new CondOr(new IRuleCondition[] { When.PinType(PinType.IoSwitch), When.PinType(PinType.IoResistance), When.PinType(PinType.IoResistanceConstant) });
            // Null space is hidden for the three PIO-style pin types; IoConstant is not among
            // them.
            Set(DP.Pin_NullSpace, Rule.Hide(condIsPioPort));

            // Output sentence column n is hidden when HaveNoAicIoPin(n) holds, for n from 1 to 6.
            Set(DP.Sent_O1, Rule.Hide(When.HaveNoAicIoPin(1)));
            Set(DP.Sent_O2, Rule.Hide(When.HaveNoAicIoPin(2)));
            Set(DP.Sent_O3, Rule.Hide(When.HaveNoAicIoPin(3)));
            Set(DP.Sent_O4, Rule.Hide(When.HaveNoAicIoPin(4)));
            Set(DP.Sent_O5, Rule.Hide(When.HaveNoAicIoPin(5)));
            Set(DP.Sent_O6, Rule.Hide(When.HaveNoAicIoPin(6)));

            IRuleCondition condOutputTypeSw = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Switch);
            IRuleCondition condIsOutputTypeIo = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Io);
            // In Io mode the input-side pin items are N/A; in Switch mode the output-side items
            // are N/A.
            Set(DP.Pin_TriggerMode, Rule.ForceNa(condIsOutputTypeIo));
            Set(DP.Pin_Debounce, Rule.ForceNa(condIsOutputTypeIo));

            Set(DP.Pin_InputType, Rule.ForceNa(condIsOutputTypeIo));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(condIsOutputTypeIo));
            Set(DP.Pin_OutputType, Rule.ForceNa(condOutputTypeSw));
            Set(DP.Pin_ConnectType, Rule.ForceNa(condOutputTypeSw));
            Set(DP.Pin_OutputCurrent, Rule.ForceNa(condOutputTypeSw));

            // Output current also gets a rule built from the config, registered after its
            // Switch-mode N/A rule.
            Set(DP.Pin_OutputCurrent, new Ny1OutputCurrentRule(config));
            
        }

        protected override void InternalItem(ConfigData config)
        {
            // Section ID and step index get dedicated rules, the latter the NY2 one. Five items
            // have (EV used) appended with no condition.
            Set(DP.Sent_SectionId, new Ny1SectionIdRule());
            Set(DP.ResetStrength, Rule.AppendText("(EV used)", null));
            Set(DP.TimeBase, Rule.AppendText("(EV used)", null));
            Set(DP.CurrentTrim, Rule.AppendText("(EV used)", null));
            Set(DP.CurrentTrimOption, Rule.AppendText("(EV used)", null));
            Set(DP.CurrentTrimModule, Rule.AppendText("(EV used)", null));
            Set(DP.Sent_StepIndexHex, new Ny2SentenceIndexRule());
        }

        /// <summary>
        /// Empty, so a subclass calling base here adds nothing.
        /// </summary>
        protected override void NonInternalItem(ConfigData config)
        {
        }

    }
}
