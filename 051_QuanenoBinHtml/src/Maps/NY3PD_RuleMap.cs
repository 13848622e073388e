/*
 * Registers the NY3-PD display rules. GlobalItem runs the shared NY3 rules, then relabels OKY
 * sentences and pin names, and adds anti-noise, max-sentence and one-wire rules. InternalItem adds
 * nothing. NonInternalItem splits pin items by pin type. Pins that are neither SC nor Capacitance
 * follow Pin1IoMode. Capacitance pins also follow the Oprcv recovery option through the nested
 * OpRcvInput and OpRcvOutput conditions, which throw when their target is not a pin.
 */
using OP = Quaneno.Bin.Core.OptionItem;
namespace Quaneno.Bin.Html.Maps
{
    using Quaneno.Bin.Core;
    using ConfigData = Quaneno.Bin.Html.ConfigData;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Rules;
    using Quaneno.Bin.Html.Rules.Ny3;
    using Quaneno.Bin.Html.RuleCondition;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;

    /// <summary>
    /// Rules of NY3_PD
    /// </summary>
    internal class NY3PD_RuleMap : NY3RuleMapBase
    {
        #region Methods

        /// <see cref="Rules.IRuleMap.GlobalItem"/>
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            Set(DP.Sent_Oky2, Rule.ChangeOptionName("O4"));
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O5"));

            // Each of the two items carries one rename per pin type, so a Sensing pin shows O5 and
            // a Capacitance pin shows O4, matching the Sent_Oky1 and Sent_Oky2 labels.
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", When.PinType(PinType.Sensing)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O4", When.PinType(PinType.Capacitance)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", When.PinType(PinType.Sensing)));
            Set(DP.Pin_OutputType, new ChangePinName("O4", When.PinType(PinType.Capacitance)));

            // Unlike the MA map, the anti-noise rule is registered here among the global items and
            // is built from the config.
            Set(DP.AntiNoiseDebounce, new Ny3MaskAntiNoiseRule(config));
            // The two OKY lines use the same rule type but different step tables: SqNqStb for OKY1
            // and NqStbMrp for OKY2.
            Set(DP.Misc_OKY1_MaxSentenceLength, new Ny3PDMaxSentenceRule(StepTableType.SqNqStb));
            Set(DP.Misc_OKY2_MaxSentenceLength, new Ny3PDMaxSentenceRule(StepTableType.NqStbMrp));

            Set(DP.OneWireKey, Rule.ForceNa(When.GlobalOptionEqual(OP.OneWire, SwitchType.Enable)));
        }

        /// <see cref="Rules.IRuleMap.InternalItem"/>
        protected override void InternalItem(ConfigData config)
        {
        }

        /// <see cref="Rules.IRuleMap.NonInternalItem"/>
        protected override void NonInternalItem(ConfigData config)
        {
            Set(DP.ScInput, Rule.ForceNa(When.GlobalOptionEqual(OP.ClsType, SwitchType.Enable)));

            // True when mode switch is enabled or debounce type is disabled. With DbncType Disable
            // the toggle key is N/A and the toggle reads as the Enable description.
            var keySwitchCond = new CondOr(
                When.GlobalOptionEqual(OP.Modeswitch, SwitchType.Enable),
                When.GlobalOptionEqual(OP.DbncType, SwitchType.Disable));
            Set(DP.ToggleOnOffKey, Rule.ForceNa(keySwitchCond));
            Set(DP.ToggleOnOff, new ForceOptionText(SwitchType.Enable.GetDescription(),
                When.GlobalOptionEqual(OP.DbncType, SwitchType.Disable)));

            // True only for pins that are neither Capacitance nor SC, so c1 and c2 below leave
            // those two pin types to the recovery-based rules further down.
            var notScAndCapacitance = new CondAnd(
                new NotPin(PinType.Capacitance),
                new NotPin(PinType.SC));
            var pinInput = When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input);
            var pinOutput = When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output);

            // c1 matches such a pin in Output mode, which makes its input-side rows N/A. c2
            // matches the same pin in Input mode, which makes its output-side rows N/A.
            var c1 = new CondAnd(notScAndCapacitance, pinOutput); 
            var c2 = new CondAnd(notScAndCapacitance, pinInput);

            Set(DP.Pin_TriggerMode, Rule.ForceNa(c1));
            Set(DP.Pin_Debounce, Rule.ForceNa(c1));
            Set(DP.Pin_InputType, Rule.ForceNa(c1));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(c1));
            Set(DP.Pin_Reset, Rule.ForceNa(c1));
            Set(DP.Pin_OutputType, Rule.ForceNa(c2));
            // For Capacitance pins, sink current is N/A when the pin is an input or oprcv
            // recovery is on; for other pins the c2 rule below applies.
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(new OpRcvInput(OP.Oprcv, PinType.Capacitance)));
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(c2));
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());// sink current laws over riding force na rule in disabled modes
            // QIO output type is N/A for a Capacitance pin that is not in Input mode and whose
            // recovery is not On. Among Capacitance pins, this is the exact complement of the
            // sink-current condition above.
            Set(DP.Pin_QioOutputType, Rule.ForceNa(new OpRcvOutput(OP.Oprcv, PinType.Capacitance)));

            var pinRecoveringCond = new Oprcv(OP.Oprcv, RecoverType.On);
            var pinRecoveringOrCPRCond = new Oprcv(OP.OprcvCPR, RecoverType.On);

            var pinMode_1Cond = When.PinType(PinType.Capacitance);
            var pinMode_2Cond = When.PinType(PinType.SC);

            // IO mode is shown as Input for a Capacitance pin whose Oprcv condition holds, or for
            // an SC pin whose OprcvCPR condition holds. Other pins keep their real IO mode text.
            var Cond_Input = new CondAnd(pinMode_1Cond, pinRecoveringCond);
            var Cond_Input_CPR = new CondAnd(pinMode_2Cond, pinRecoveringOrCPRCond);
            var Cond_All = new CondOr(Cond_Input, Cond_Input_CPR);

            Set(DP.Pin_IoMode, new ForceOptionText("Input", Cond_All));

            // Motor items become N/A when the global IMMOEn option is Enable; this map registers
            // them among the non-internal items.
            var imoModeCond = When.GlobalOptionEqual(OP.IMMOEn, SwitchType.Enable);
            Set(DP.MotorOutput, Rule.ForceNa(imoModeCond));
            Set(DP.MotorSensorInput, Rule.ForceNa(imoModeCond));
            Set(DP.MotorRecoveringSignal, Rule.ForceNa(imoModeCond));

            var oprcvCond = new OpRcvInput(OP.Oprcv, PinType.Capacitance);
            var opCondRcv = new OpRcvOutput(OP.Oprcv, PinType.Capacitance);

            // Output-side items are N/A when the Capacitance pin is an input or recovery is on;
            // input-side items are N/A in the opposite case.
            var pin1CondInput = oprcvCond;
            var pin1CondOutput = opCondRcv;

            // Example: a Capacitance pin in Output mode with Oprcv On makes OpRcvInput true, so
            // sink current and output type are N/A while the input-side rows below stay available.
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(pin1CondInput));
            Set(DP.Pin_OutputType, Rule.ForceNa(pin1CondInput));
            Set(DP.Pin_TriggerMode, Rule.ForceNa(pin1CondOutput));
            Set(DP.Pin_Debounce, Rule.ForceNa(pin1CondOutput));
            Set(DP.Pin_InputType, Rule.ForceNa(pin1CondOutput));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(pin1CondOutput));
            Set(DP.Pin_Reset, Rule.ForceNa(pin1CondOutput));

            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", When.PinType(PinType.Sensing)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O4", When.PinType(PinType.Capacitance)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", When.PinType(PinType.Sensing)));
            Set(DP.Pin_OutputType, new ChangePinName("O4", When.PinType(PinType.Capacitance)));
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// The condition is true when the pin's type differs from the given one; a target that is
        /// not a pin raises an Exception.
        /// </summary>
        private class NotPin : IRuleCondition
        {
            readonly PinType _pin;

            public NotPin(PinType pin)
            {
                _pin = pin;
            }

            #region IRuleCondition メンバ

            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                var pin = target as IPinWarp;
                if (!(target is IPinWarp)) throw new Exception("not pin");

                if (pin.GetPinType() != _pin) return true;
                return false;
            }

            #endregion
        }

        /// <summary>
        /// For pins of the given type only: true if the pin is in input mode or the recovery
        /// option is On. If the recovery option cannot be read, only the input-mode test counts.
        /// Pins of any other type give false.
        /// </summary>
        class OpRcvInput : IRuleCondition
        {
            /// <summary>
            /// Read from the bin file rather than from the pin, so every pin of the matching type
            /// sees the same recovery setting.
            /// </summary>
            private readonly OptionItem _oprcv;
            private readonly PinType _pin;

            public OpRcvInput(OptionItem oprcv, PinType pin)
            {
                _oprcv = oprcv;
                _pin = pin;
            }

            #region IRuleCondition メンバ

            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                var pin = target as IPinWarp;
                if (pin == null) throw new Exception("not pin");
                if (pin.GetPinType() != _pin) return false;

                var ioMode = (Result<PinIoModeType>)pin.GetOption(OP.Pin1IoMode);
                var oprcv = (Result<RecoverType>)binfile.GetOption(_oprcv);

                bool cond1 = ioMode.Value == PinIoModeType.Input;
                bool cond2 = oprcv != null && oprcv.Value == RecoverType.On;

                // A non-short-circuit OR of two booleans that are already computed; it gives the
                // same result as ||.
                return cond1 | cond2;
            }

            #endregion
        }

        /// <summary>
        /// Complement of OpRcvInput for pins of the given type: for such a pin exactly one of the
        /// two is true, and for pins of any other type both are false.
        /// </summary>
        class OpRcvOutput : IRuleCondition
        {
            private readonly OpRcvInput _input;
            private readonly PinType _pin;

            public OpRcvOutput(OptionItem oprcv, PinType pin)
            {
                _pin = pin;
                _input = new OpRcvInput(oprcv, pin);
            }

            #region IRuleCondition メンバ

            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                var pin = target as IPinWarp;
                if (!(target is IPinWarp)) throw new Exception("not pin");
                // This type check is needed because negating OpRcvInput alone would give true for
                // pins of other types.
                if (pin.GetPinType() != _pin) return false;

                return !_input.True(target, binfile);
            }

            #endregion
        }

        #endregion
    }
}
