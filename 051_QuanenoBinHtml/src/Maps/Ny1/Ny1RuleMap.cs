/*
 * Declares the base rule map for Ny1 parts: its three overrides register per-item display rules
 * through Set, most of them gated by a condition object. The global override first builds reusable
 * conditions (a GPIO output pin, a mode-display switch, an OR over pin table types, and
 * input/output pin-table checks) and passes the same instances to many rules. The internal
 * override registers section-id, suffix and sentence-index rules, and the non-internal override
 * registers nothing.
 */
using Quaneno.Bin.Html.Maps;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Rules.Common;
using Quaneno.Bin.Html.Core.Rules.Ny1;
using Quaneno.Bin.Html.Core.RuleCondition;

namespace Quaneno.Bin.Html.Maps.Ny1
{
    /// <summary>
    /// Abstract, so it serves as a base for concrete Ny1 maps, which keep these overrides unless
    /// they override them again.
    /// </summary>
    abstract class Ny1RuleMap : AbstractRuleMap
    {
        /// <summary>
        /// Rule Over global option , if you want to use , pls place in the last step 
        /// </summary>
        /// <param name="config"></param>
        protected override void GlobalItem(IConfig config)
        {
            // Shared condition for a GPIO pin in output mode; it is used alone and also inside
            // each CondAnd below.
            IRuleCondition pinIOCon = new OnPinIo(PinType.Gpio, PinIoModeType.Output);
            // Combined with pinIOCon through CondAnd for the power-on, mode-switch and
            // noise-trigger items.
            IRuleCondition modeOnConfigCon = new OnSwitch(OptionItem.HasModeSettingOnConfigDisplay, SwitchType.On);

            this.Set(DP.PowerOnPlay, new ForceOptionNa(new CondAnd(pinIOCon, modeOnConfigCon)));
            this.Set(DP.PowerOnSentence, new ForceOptionNa(new CondAnd(pinIOCon, modeOnConfigCon)));
            // Second Set for PowerOnSentence, keyed on EdgeTriggerSetting being off; whether it
            // adds to or replaces the rule above is decided by Set.
            this.Set(DP.PowerOnSentence, new ForceOptionNa(new OnSwitch(OptionItem.EdgeTriggerSetting, SwitchType.Off)));
            this.Set(DP.PowerOnLoop, new ForceOptionNa(new CondAnd(pinIOCon, modeOnConfigCon)));
            this.Set(DP.ModeSwitch, new ForceOptionNa(new CondAnd(pinIOCon, modeOnConfigCon)));
            this.Set(DP.PopAtModeSwitch, new ForceOptionNa(new CondAnd(pinIOCon, modeOnConfigCon)));
            // These trigger items take pinIOCon alone, without the mode-display switch.
            this.Set(DP.ToggleOnOff, new ForceOptionNa(pinIOCon));//gpio : input            
            this.Set(DP.PauseResume, new ForceOptionNa(pinIOCon));//gpio : input            
            this.Set(DP.EdgeLoop, new ForceOptionNa(pinIOCon));//gpio : input            
            this.Set(DP.LoopOnOff, new ForceOptionNa(pinIOCon));//gpio : input            
            this.Set(DP.LoopEnd, new ForceOptionNa(pinIOCon));//gpio : input            
            this.Set(DP.LevelSequential, new ForceOptionNa(pinIOCon));//gpio : input            
            this.Set(DP.LevelStop, new ForceOptionNa(pinIOCon));//gpio : input            
            // NoiseTrigger is renamed under the combined condition instead of being wrapped in
            // ForceOptionNa.
            this.Set(DP.NoiseTrigger, new ChangeOpName("VDD Dimming", new CondAnd(pinIOCon, modeOnConfigCon)));
            this.Set(DP.LVR, new ChangeOpName("Low-Voltage-Reset"));
            // PowerOnPlay and PowerOnLoop each get a second, unconditional rename after their
            // ForceOptionNa registrations.
            this.Set(DP.PowerOnPlay, new ChangeOpName("Power-On-Play (POP)"));
            this.Set(DP.PowerOnLoop, new ChangeOpName("Power-On-Loop (POL)"));

            // Matches any of the three pin table types and is used only to hide Pin_NullSpace.
            IRuleCondition pinLayoutCon = new CondOr(
                    new OnPinTableType(PinType.Ai), 
                    new OnPinTableType(PinType.Di),
                    new OnPinTableType(PinType.Do)
                    );

            this.Set(DP.Pin_NullSpace, new HideRule(pinLayoutCon));
            // Each sentence output column passes its own index to HaveNoAicIoPin, e.g. Sent_O3
            // uses 3.
            this.Set(DP.Sent_O1, new HideRule(new HaveNoAicIoPin(1)));
            this.Set(DP.Sent_O2, new HideRule(new HaveNoAicIoPin(2)));
            this.Set(DP.Sent_O3, new HideRule(new HaveNoAicIoPin(3)));
            this.Set(DP.Sent_O4, new HideRule(new HaveNoAicIoPin(4)));
            this.Set(DP.Sent_O5, new HideRule(new HaveNoAicIoPin(5)));
            this.Set(DP.Sent_O6, new HideRule(new HaveNoAicIoPin(6)));


            IRuleCondition isInput = new OnPinTableIo(PinIoModeType.Input);
            IRuleCondition isOutput = new OnPinTableIo(PinIoModeType.Output);

            // Input-side pin settings are gated by isOutput, while the output-side ones that
            // follow use isInput, so each is tied to the opposite direction.
            this.Set(DP.Pin_TriggerMode, new ForceOptionNa(isOutput));
            this.Set(DP.Pin_Debounce, new ForceOptionNa(isOutput));
            this.Set(DP.Pin_InputType, new ForceOptionNa(isOutput));
            this.Set(DP.Pin_TriggerFunction, new ForceOptionNa(isOutput));
            this.Set(DP.Pin_OutputType, new ForceOptionNa(isInput));
            this.Set(DP.Pin_ConnectedType, new ForceOptionNa(isInput));
            this.Set(DP.Pin_OutputCurrent, new ForceOptionNa(isInput));
            // Pin_OutputCurrent receives a second Set with the Ny1-specific rule after its isInput
            // registration.
            this.Set(DP.Pin_OutputCurrent, new Ny1OutputCurrentRule());
        }



        /// <summary>
        /// Rule Over internal option , if you want to use , pls place in the last step 
        /// </summary>
        /// <param name="config"></param>
        protected override void InternalItem(IConfig config)
        {
            Set(DP.Sent_SectionId, new Ny1SectionIdRule());
            // The same "(EV used)" suffix is appended to five items.
            Set(DP.ResetStrength, new AppendText("(EV used)"));
            Set(DP.TimeBase, new AppendText("(EV used)"));
            Set(DP.CurrentTrim, new AppendText("(EV used)"));
            Set(DP.CurrentTrimOption, new AppendText("(EV used)"));
            Set(DP.CurrentTrimModule, new AppendText("(EV used)"));
            // Takes its sentence index rule from the Ny2 rules namespace.
            Set(DP.Sent_StepIndexHex, new Core.Rules.Ny2.Ny2SentenceIndexRule());
        }

        /// <summary>
        /// Rule Over non - internal option , if you want to use , pls place in the last step 
        /// </summary>
        /// <param name="config"></param>
        protected override void NonInternalItem(IConfig config)
        {

        }
    }
}
