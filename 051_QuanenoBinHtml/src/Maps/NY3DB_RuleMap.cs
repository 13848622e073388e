/*
 * Adjusts how the shared NY3 option table is shown for NY3DB parts: it renames options and pins,
 * forces values to N/A, forces option text, or hides entries. Each rule is gated by a condition
 * checked against global options, the pin's type, the pin's options or the target OTP id.
 * GlobalItem runs the base NY3 global rules first, then adds NY3DB renames, the mask and
 * sentence-length rules, and the hide rules from Add3P010Rule. NonInternalItem adds the N/A rules
 * for pins, motor, mode switch and second-stage settings, while InternalItem adds nothing. Three
 * private conditions test a pin's type together with its IO mode and a recovery option read from
 * the bin file.
 */
using System;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;
using Quaneno.Bin.Html.RuleCondition;

namespace Quaneno.Bin.Html.Maps
{
    class NY3DB_RuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            // The base NY3 global rules are registered before any NY3DB-specific entry in this
            // method.
            base.GlobalItem(config);

            // OKY2 sentence entries are labelled O4 and OKY1 entries O5, which matches the PIN7 =
            // O4 and OUTPUT1 = O5 pin renames below.
            Set(DP.Sent_Oky2, Rule.ChangeOptionName("O4"));
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O5"));

            // Each key gets two rename rules, each gated on a different pin type, so OUTPUT1 is
            // labelled O5 and PIN7 is labelled O4. The same four registrations are repeated at the
            // end of NonInternalItem.
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", When.PinType(PinType.OUTPUT1)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O4", When.PinType(PinType.PIN7)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", When.PinType(PinType.OUTPUT1)));
            Set(DP.Pin_OutputType, new ChangePinName("O4", When.PinType(PinType.PIN7)));

            Set(DP.AntiNoiseDebounce, new Ny3MaskAntiNoiseRule(config));  //  マスクみたいです
            // The one-wire key entry is forced to N/A whenever the global motor-0 drive mode
            // option is USE.
            Set(DP.OneWireKey, Rule.ForceNa(When.GlobalOptionEqual(OptionItem.OptionMotor0DrvMode, SwitchType.USE)));
            // Both OKY sentence-length entries use the same rule type, and each one gets its own
            // instance.
            Set(DP.Misc_OKY1_MaxSentenceLength, new Ny3DbMaxSentenceRule());
            Set(DP.Misc_OKY2_MaxSentenceLength, new Ny3DbMaxSentenceRule());

            // Registers the hide rules for the three OTP ids. It runs after the other global rules
            // and before the ROM size renames.
            Add3P010Rule(config);

            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)"));
        }

        protected override void InternalItem(ConfigData config)
        {
            //  Nothing to do.   (NY3DB=インターナル品の設定を変更するためのクラスは無いです。)
        }

        protected override void NonInternalItem(ConfigData config)
        {
            // The SC input entry becomes N/A once the UART function option is USE.
            Set(DP.ScInput, Rule.ForceNa(When.GlobalOptionEqual(OptionItem.OptionUartFct, SwitchType.USE)));

            // isOpen is true when either recovery D reset is USE or preset is DELAY. The forced
            // "USE" text for ToggleOnOff below depends on preset DELAY alone.
            IRuleCondition isOpen = new CondOr(
                When.GlobalOptionEqual(OptionItem.OptionRecovDRst, SwitchType.USE),
                When.GlobalOptionEqual(OptionItem.OptionPreset, SwitchType.DELAY));
            Set(DP.ToggleOnOffKey, Rule.ForceNa(isOpen));
            Set(DP.ToggleOnOff, new ForceOptionText(SwitchType.USE.GetDescription(), When.GlobalOptionEqual(OptionItem.OptionPreset, SwitchType.DELAY)));

            // cond1 is true for every pin except PIN7 and PIN3. Those two pins are handled by the
            // recovery-option conditions further down. For example, PIN5 in Output mode makes
            // pinCond1 true, so its trigger, debounce, input type, trigger function and reset
            // entries become N/A.
            IRuleCondition cond1 = new CondAnd(
                new NotPin(PinType.PIN7),
                new NotPin(PinType.PIN3));
            IRuleCondition cond2 = When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Output);
            IRuleCondition cond3 = When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Input);

            IRuleCondition pinCond1 = new CondAnd(cond1, cond2);
            IRuleCondition pinCond2 = new CondAnd(cond1, cond3);
            Set(DP.Pin_TriggerMode, Rule.ForceNa(pinCond1));
            Set(DP.Pin_Debounce, Rule.ForceNa(pinCond1));
            Set(DP.Pin_InputType, Rule.ForceNa(pinCond1));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(pinCond1));
            Set(DP.Pin_Reset, Rule.ForceNa(pinCond1));
            Set(DP.Pin_OutputType, Rule.ForceNa(pinCond2));

            // PIN7 sink current becomes N/A when PIN7 acts as an input, meaning either its IO mode
            // is Input or the O4 recovery option is IN.
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(new OpRcvInput(OptionItem.OptionRecovO4, PinType.PIN7)));
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(pinCond2));
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());
            Set(DP.Pin_QioOutputType, Rule.ForceNa(new OpRcvOutput(OptionItem.OptionRecovO4, PinType.PIN7)));

            IRuleCondition motorCond = 
                When.GlobalOptionEqual(OptionItem.OptionMotor1Drv, SwitchType.USE);
            Set(DP.MotorOutput, Rule.ForceNa(motorCond));
            Set(DP.MotorSensorInput, Rule.ForceNa(motorCond));
            Set(DP.MotorRecoveringSignal, Rule.ForceNa(motorCond));

            // Pin_IoMode is forced to the text "Input" on PIN7 when the O4 recovery option is IN,
            // and on PIN3 when the O3 recovery option is IN.
            IRuleCondition rcvIo4IsInput = 
                new Oprcv(OptionItem.OptionRecovO4, RecoverType.IN);
            IRuleCondition rcvIo3IsInput =
                new Oprcv(OptionItem.OptionRecovO3, RecoverType.IN);
            IRuleCondition isO4 = When.PinType(PinType.PIN7);
            IRuleCondition isIo3 = When.PinType(PinType.PIN3);

            IRuleCondition fiO4 = new CondAnd(isO4, rcvIo4IsInput);
            IRuleCondition fiIo3 = new CondAnd(isIo3, rcvIo3IsInput);
            IRuleCondition cond1bb = new CondOr(fiO4, fiIo3);
            Set(DP.Pin_IoMode, new ForceOptionText("Input", cond1bb));

            OpRcvInput rcvInputIo4 = new OpRcvInput(OptionItem.OptionRecovO4, PinType.PIN7);
            OpRcvOutput rcvOutputIo4 = new OpRcvOutput(OptionItem.OptionRecovO4, PinType.PIN7);
            OpRcvInput rcvInputIo3 = new OpRcvInput(OptionItem.OptionRecovO3, PinType.PIN3);
            OpRcvOutput rcvOutputIo3 = new OpRcvOutput(OptionItem.OptionRecovO3, PinType.PIN3);

            // Only PIN7 and PIN3 can make fi or fix true. Example: PIN3 with IO mode Output and O3
            // recovery not IN gives OpRcvInput false and OpRcvOutput true, so its input-side
            // settings become N/A.
            IRuleCondition fi = new CondOr(rcvInputIo4, rcvInputIo3);
            IRuleCondition fix = new CondOr(rcvOutputIo4, rcvOutputIo3);
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(fi));
            Set(DP.Pin_OutputType, Rule.ForceNa(fi));

            Set(DP.Pin_TriggerMode, Rule.ForceNa(fix));
            Set(DP.Pin_Debounce, Rule.ForceNa(fix));
            Set(DP.Pin_InputType, Rule.ForceNa(fix));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(fix));
            Set(DP.Pin_Reset, Rule.ForceNa(fix));

            // With the mode switch option set to USE, every mode-switch entry and every
            // second-stage debounce and trigger entry listed here is forced to N/A.
            IRuleCondition modeSwCond = When.GlobalOptionEqual(OptionItem.OptionSwitchOn, SwitchType.USE);
            Set(DP.ModeSwitchAs, Rule.ForceNa(modeSwCond));
            Set(DP.ModeSwitchKey, Rule.ForceNa(modeSwCond));
            Set(DP.Oky1Debounce2nd, Rule.ForceNa(modeSwCond));
            Set(DP.Oky2Debounce2nd, Rule.ForceNa(modeSwCond));
            Set(DP.IO1Debounce2nd, Rule.ForceNa(modeSwCond));
            Set(DP.IO2Debounce2nd, Rule.ForceNa(modeSwCond));
            Set(DP.IO3Debounce2nd, Rule.ForceNa(modeSwCond));
            Set(DP.IO4Debounce2nd, Rule.ForceNa(modeSwCond));
            Set(DP.Oky1TriggerMode2nd, Rule.ForceNa(modeSwCond));
            Set(DP.Oky2TriggerMode2nd, Rule.ForceNa(modeSwCond));
            Set(DP.IO1TriggerMode2nd, Rule.ForceNa(modeSwCond));
            Set(DP.IO2TriggerMode2nd, Rule.ForceNa(modeSwCond));
            Set(DP.IO3TriggerMode2nd, Rule.ForceNa(modeSwCond));
            Set(DP.IO4TriggerMode2nd, Rule.ForceNa(modeSwCond));
            Set(DP.PopInturrupt2nd, Rule.ForceNa(modeSwCond));

            // The OKY2 second-stage entries become N/A only when the O4 recovery option is OUT and
            // PIN7's IO mode is Output.
            IRuleCondition rcvo4 = 
                new Oprcv(OptionItem.OptionRecovO4, RecoverType.OUT);
            IRuleCondition outputIo4 = 
                When.PinOptionEqual(PinType.PIN7, OptionItem.ProdPinIoMode, PinIoModeType.Output);
            IRuleCondition Io4Cond = new CondAnd(rcvo4, outputIo4);
            Set(DP.Oky2TriggerMode2nd, Rule.ForceNa(Io4Cond));
            Set(DP.Oky2Debounce2nd, Rule.ForceNa(Io4Cond));

            IRuleCondition rcvo3 =
                new Oprcv(OptionItem.OptionRecovO3, RecoverType.OUT);
            IRuleCondition outputIo3 =
                When.PinOptionEqual(PinType.PIN3, OptionItem.ProdPinIoMode, PinIoModeType.Output);
            IRuleCondition Io3Cond = new CondAnd(rcvo3, outputIo3);
            Set(DP.IO3TriggerMode2nd, Rule.ForceNa(Io3Cond));
            Set(DP.IO3Debounce2nd, Rule.ForceNa(Io3Cond));

            // Each second-stage entry becomes N/A when its related pin (OUTPUT1, PIN5 or PIN6) is
            // in Output mode. For PIN5 and PIN3, it also becomes N/A when ModeSwKeyIsPin holds for
            // that pin.
            Set(DP.Oky1Debounce2nd, Rule.ForceNa(When.PinOptionEqual(PinType.OUTPUT1, OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.Oky1TriggerMode2nd, Rule.ForceNa(When.PinOptionEqual(PinType.OUTPUT1, OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.IO1Debounce2nd, Rule.ForceNa(When.PinOptionEqual(PinType.PIN5, OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.IO1TriggerMode2nd, Rule.ForceNa(When.PinOptionEqual(PinType.PIN5, OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.IO1Debounce2nd, Rule.ForceNa(new ModeSwKeyIsPin(PinType.PIN5)));
            Set(DP.IO1TriggerMode2nd, Rule.ForceNa(new ModeSwKeyIsPin(PinType.PIN5)));

            Set(DP.IO2Debounce2nd, Rule.ForceNa(When.PinOptionEqual(PinType.PIN6, OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.IO2TriggerMode2nd, Rule.ForceNa(When.PinOptionEqual(PinType.PIN6, OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.IO3Debounce2nd, Rule.ForceNa(new ModeSwKeyIsPin(PinType.PIN3)));
            Set(DP.IO3TriggerMode2nd, Rule.ForceNa(new ModeSwKeyIsPin(PinType.PIN3)));

            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", When.PinType(PinType.OUTPUT1)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O4", When.PinType(PinType.PIN7)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", When.PinType(PinType.OUTPUT1)));
            Set(DP.Pin_OutputType, new ChangePinName("O4", When.PinType(PinType.PIN7)));

            // cond3300 matches the same three OTP ids as Add3P010Rule. On those targets, the O3
            // and OKY2 sentence entries are hidden.
            IRuleCondition cond3300 = When.TargetOtpId(config, (OtpId)0x3000).OR
                .TargetOtpId(config, (OtpId)0x3006)
                .OR.TargetOtpId(config, (OtpId)0x3014);
            Set(DP.Sent_O3, Rule.Hide(cond3300));
            Set(DP.Sent_Oky2, Rule.Hide(cond3300));
            Set(DP.OKYSentence, new Ny3DbOKY1SentenceRule());
        }

        /// <summary>
        /// naCond is true only on the three listed OTP targets and only for PIN7 or PIN3. For those
        /// pins the IO mode entry gets Ny3P010NaPinRule and its option name is hidden, and every
        /// other pin setting listed is hidden.
        /// </summary>
        private void Add3P010Rule(ConfigData config)
        {
            IRuleCondition target3P010Cond = When.TargetOtpId(config, (OtpId)0x3000).OR
                .TargetOtpId(config, (OtpId)0x3006)
                .OR.TargetOtpId(config, (OtpId)0x3014);
            IRuleCondition pin5Cond = When.PinType(PinType.PIN7);
            IRuleCondition pin3Cond = When.PinType(PinType.PIN3);
            IRuleCondition naCond = new CondAnd(target3P010Cond,
                new CondOr(pin5Cond, pin3Cond));

            Set(DP.Pin_IoMode, new Ny3P010NaPinRule(config, naCond));
            Set(DP.Pin_IoMode, new HideOptionName(naCond));
            Set(DP.Pin_TriggerMode, Rule.Hide(naCond));
            Set(DP.Pin_Debounce, Rule.Hide(naCond));
            Set(DP.Pin_InputType, Rule.Hide(naCond));
            Set(DP.Pin_TriggerFunction, Rule.Hide(naCond));
            Set(DP.Pin_Reset, Rule.Hide(naCond));
            Set(DP.Pin_TriggerMode_2nd, Rule.Hide(naCond));
            Set(DP.Pin_Debounce_2nd, Rule.Hide(naCond));
            Set(DP.Pin_OutputType, Rule.Hide(naCond));
            Set(DP.Pin_SinkCurrent, Rule.Hide(naCond));
            Set(DP.Pin_SinkCurrent, Rule.Hide(naCond));
            Set(DP.Pin_SinkCurrent, Rule.Hide(naCond));
            Set(DP.Pin_QioOutputType, Rule.Hide(naCond));
            Set(DP.Sent_IoRange, Rule.Hide(naCond));
        }

        /// <summary>
        /// Negates a pin-type match. It throws "not pin" when the target is not an IPinWarp, so it
        /// may only be used on pin entries.
        /// </summary>
        private class NotPin : IRuleCondition
        {
            private readonly PinType _pin;
            public NotPin(PinType pin)
            {
                this._pin = pin;
            }
            /// <summary>
            /// Example: with _pin = PIN7, a PIN3 target returns true and a PIN7 target returns
            /// false.
            /// </summary>
            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                IPinWarp t = target as IPinWarp;
                if (t == null)
                {
                    throw new System.Exception("not pin");
                }
                if (t.GetPinType() != _pin)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True for the configured pin when the pin's own IO mode is Input or the bin file's
        /// recovery option is IN. Any other pin gives false.
        /// </summary>
        private class OpRcvInput : IRuleCondition
        {
            private readonly OptionItem _oprcv;
            private readonly PinType _pin;
            public OpRcvInput(OptionItem oprcv, PinType pin)
            {
                this._oprcv = oprcv;
                this._pin = pin;
            }
            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                IPinWarp t = target as IPinWarp;
                if (t == null)
                {
                    throw new System.Exception("not pin");
                }
                if (t.GetPinType() != _pin)
                {
                    return false;
                }

                Result<PinIoModeType> valModeRet = (Result<PinIoModeType>)t.GetOption(OptionItem.ProdPinIoMode);
                Result<RecoverType> valOprcvRet = (Result<RecoverType>)binfile.GetOption(_oprcv);

                bool cond1 = valModeRet.Value == PinIoModeType.Input;
                // A null recovery result counts as not IN, so the decision then rests on the IO
                // mode alone.
                bool cond2 = valOprcvRet != null && valOprcvRet.Value == RecoverType.IN;

                return cond1 || cond2;
            }
        }

        /// <summary>
        /// For the configured pin, this returns the negation of OpRcvInput. For any other pin it
        /// returns false, so on such pins both conditions are false rather than opposites.
        /// </summary>
        private class OpRcvOutput : IRuleCondition
        {
            private readonly OpRcvInput _input;
            private readonly PinType _pin;
            public OpRcvOutput(OptionItem oprcv, PinType pin)
            {
                this._pin = pin;
                _input = new OpRcvInput(oprcv, pin);
            }
            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                IPinWarp t = target as IPinWarp;
                if (t == null)
                {
                    throw new System.Exception("not pin");
                }
                if (t.GetPinType() != _pin)
                {
                    return false;
                }
                return !_input.True(target, binfile);
            }
        }
    }
}
