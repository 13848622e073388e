/*
 * Builds the display rules for one Ny3 device variant by registering rule objects against option
 * keys through the inherited Set, split across the base class's three override hooks. Most rules
 * take a condition tree built from CondAnd and CondOr over pin-table type, pin IO mode, bin-file
 * switch, recover-type and OTP-id checks. The same condition instance is often passed to several
 * rules. Three nested condition classes judge a single pin target, and each throws "not pin" when
 * the target is not an IPinWarp.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Core;
using Quaneno.Util;


namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3DbRuleMap : AbstractRuleMap
    {
        /// <summary>
        /// Relabels the two sentence options as O4 and O5. It also renames pin rows so that pin
        /// table O shows as O5 and table K as O4, for both sink current and output type.
        /// </summary>
        protected override void GlobalItem(IConfig config)
        {
            // オプション名に特定
            Set(DP.Sent_Oky2, new ChangeOpName("O4"));
            Set(DP.Sent_Oky1, new ChangeOpName("O5"));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", new OnPinTableType(PinType.O)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O4", new OnPinTableType(PinType.K)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", new OnPinTableType(PinType.O)));
            Set(DP.Pin_OutputType, new ChangePinName("O4", new OnPinTableType(PinType.K)));

            // The config is handed to the anti-noise rule here and to Add3P010Rule below.
            Set(DP.AntiNoiseDebounce, new Ny3MaskAntiNoiseRule(config));
            Set(DP.Misc_MaxSentenceLength, new Ny3DbMaxSentenceRule());

            // 3P-010
            Add3P010Rule(config);

            // ROMサイズ
            Set(DP.VoiceRomSize, new ChangeOpName("Rom Size (Mask)"));
            // Both ROM-size keys receive the same label.
            Set(DP.VoiceRomSizeInternal, new ChangeOpName("Rom Size (Mask)"));
        }

        /// <summary>
        /// pinCond holds only when the configured OTP id is one of the three listed and the
        /// target's pin table is K or IO3. For example, Osd3p018 with a K pin gives true, while
        /// Osd3p018 with an IO1 pin gives false.
        /// </summary>
        private void Add3P010Rule(IConfig config)
        {
            //NAにする（Ioかつ。。。）
            var cond1 = new CondOr(
                new TargetOtpId(config, OtpId.Osd3p010),
                new TargetOtpId(config, OtpId.Osd3p018),
                new TargetOtpId(config, OtpId.Osd3p022)
                );

            var cond2 = new OnPinTableType(PinType.K);
            var cond3 = new OnPinTableType(PinType.IO3);
            var pinCond = new CondAnd(
                cond1,
                new CondOr(
                    cond2, cond3)
                );

            // NApins
            Set(DP.Pin_IoMode, new Ny3P010NaPinRule(config, pinCond));


            // The IO mode key gets both the NA-pin rule above and this name-hiding rule, under the
            // same condition.
            Set(DP.Pin_IoMode, new HideOptionName(pinCond));



            // One pinCond instance is shared by every hide rule in this method, so changing it
            // changes all of them.
            Set(DP.Pin_TriggerMode, new HideRule(pinCond));
            Set(DP.Pin_Debounce, new HideRule(pinCond));
            Set(DP.Pin_InputType, new HideRule(pinCond));
            Set(DP.Pin_TriggerFunction, new HideRule(pinCond));

            Set(DP.Pin_Reset, new HideRule(pinCond));
            Set(DP.Pin_TriggerMode_2nd, new HideRule(pinCond));
            Set(DP.Pin_Debounce_2nd, new HideRule(pinCond));


            //計測タブ
            Set(DP.Pin_OutputType, new HideRule(pinCond));
            Set(DP.Pin_SinkCurrent, new HideRule(pinCond));
            Set(DP.Pin_SinkCurrent, new HideRule(pinCond));
            Set(DP.Pin_SinkCurrent, new HideRule(pinCond));
            Set(DP.Pin_QioOutputType, new HideRule(pinCond));
            Set(DP.Sent_IoRange, new HideRule(pinCond));
        }

        /// <summary>
        /// Registers nothing for this variant.
        /// </summary>
        protected override void InternalItem(IConfig config)
        {
        }

        /// <summary>
        /// The registrations below rely only on bin-file switches, pin state and OTP id. The config
        /// is read only by the TargetOtpId conditions at the end.
        /// </summary>
        protected override void NonInternalItem(IConfig config)
        {
            // スキャンモード
            Set(DP.ScInput, new ForceOptionNa(new OnBinfileSwitch(OptionItem.SD22_ExtScInEn, SwitchType.Unused)));

            // Toggle ON/OFF
            var onOffCond = new CondOr(
                    new OnBinfileSwitch(OptionItem.SD2_KeyToggle, SwitchType.Unused),
                    new OnBinfileSwitch(OptionItem.SD13_WakeupSw, SwitchType.Used));
            // Holds when the key-toggle switch is Unused or the wakeup switch is Used. Either one
            // alone is enough to pass onOffCond to ForceOptionNa.
            Set(DP.ToggleOnOffKey, new ForceOptionNa(onOffCond));
            // When the wakeup switch is Used, the toggle option shows the Unused description text.
            Set(DP.ToggleOnOff, new ForceOptionText(SwitchType.Unused.GetDescription(), new OnBinfileSwitch(OptionItem.SD13_WakeupSw, SwitchType.Used)));

            // 外部入出力
            var ignore = new CondAnd(new NotPin(PinType.K), new NotPin(PinType.IO3));
            // ignore is true only for pins that are neither K nor IO3. So inputCond and outputCond
            // cover the other pins, and K and IO3 are handled by the Oprcv-based conditions
            // further down.
            var input = new OnPinTableIo(PinIoModeType.Input);
            var output = new OnPinTableIo(PinIoModeType.Output);
            var inputCond = new CondAnd(ignore, input);
            var outputCond = new CondAnd(ignore, output);
            Set(DP.Pin_TriggerMode, new ForceOptionNa(inputCond));
            Set(DP.Pin_Debounce, new ForceOptionNa(inputCond));
            Set(DP.Pin_InputType, new ForceOptionNa(inputCond));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(inputCond));
            Set(DP.Pin_Reset, new ForceOptionNa(inputCond));
            Set(DP.Pin_OutputType, new ForceOptionNa(outputCond));
            // Sink current for the K pin also depends on the SD349 option through OpRcvInput.
            Set(DP.Pin_SinkCurrent, new ForceOptionNa(new OpRcvInput(OptionItem.SD349_Oprcv349, PinType.K)));
            Set(DP.Pin_SinkCurrent, new ForceOptionNa(outputCond));
            // This rule is registered with no condition of its own.
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule()); // 対処漏れ
            // 計測タブ
            Set(DP.Pin_QioOutputType, new ForceOptionNa(new OpRcvOutput(OptionItem.SD349_Oprcv349, PinType.K)));

            // IgModeが使用しない場合は外部出力はNA
            var mt = new OnBinfileSwitch(OptionItem.SD25_MotorDetectSw, SwitchType.Unused);
            // All three motor keys share the SD25 Unused condition.
            Set(DP.MotorOutput, new ForceOptionNa(mt));
            Set(DP.MotorSensorInput, new ForceOptionNa(mt));
            Set(DP.MotorRecoveringSignal, new ForceOptionNa(mt));

            // NA分の発声遷移（外部ポート遷移）
            var oprcv349_input = new Oprcv(OptionItem.SD349_Oprcv349, RecoverType.LowToHiggh);
            var oprcv350_input = new Oprcv(OptionItem.SD350_Oprcv350, RecoverType.LowToHiggh);
            var pinio_IO1_input = new OnPinTableType(PinType.K);
            var pinio_IO3_input = new OnPinTableType(PinType.IO3);
            var cond_pinio_IO1_input = new CondAnd(pinio_IO1_input, oprcv349_input);
            var cond_pinio_IO3_input = new CondAnd(pinio_IO3_input, oprcv350_input);
            var cond_loop1 = new CondOr(cond_pinio_IO1_input, cond_pinio_IO3_input);
            // cond_loop1 holds for a K pin when SD349 is LowToHiggh, or for an IO3 pin when SD350
            // is LowToHiggh. Such pins show the literal text "Input" as their IO mode.
            Set(DP.Pin_IoMode, new ForceOptionText("Input", cond_loop1));

            // Oprcvがとても気のきいた仕様に
            // IO = JudgAsOutputの場合、NA
            var outOprcv349 = new OpRcvInput(OptionItem.SD349_Oprcv349, PinType.K);
            var inOprcv349 = new OpRcvOutput(OptionItem.SD349_Oprcv349, PinType.K);
            var outOprcv350 = new OpRcvInput(OptionItem.SD350_Oprcv350, PinType.IO3);
            var inOprcv350 = new OpRcvOutput(OptionItem.SD350_Oprcv350, PinType.IO3);
            // SD349 is always paired with K and SD350 with IO3. Since each condition first checks
            // the pin type, at most one side of each OR can be true for a given pin.
            var cond_opn_input = new CondOr(outOprcv349, outOprcv350);
            var cond_opn_output = new CondOr(inOprcv349, inOprcv350);
            Set(DP.Pin_SinkCurrent, new ForceOptionNa(cond_opn_input));
            Set(DP.Pin_OutputType, new ForceOptionNa(cond_opn_input));
            Set(DP.Pin_TriggerMode, new ForceOptionNa(cond_opn_output));
            Set(DP.Pin_Debounce, new ForceOptionNa(cond_opn_output));
            Set(DP.Pin_InputType, new ForceOptionNa(cond_opn_output));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(cond_opn_output));
            Set(DP.Pin_Reset, new ForceOptionNa(cond_opn_output));


            // Debounce2nd全体
            var mdswCond = new OnBinfileSwitch(OptionItem.SD12_ModeSwitch, SwitchType.Unused);
            // Every second-stage key shares the SD12 Unused condition. The registrations after it
            // add per-port conditions to some of the same keys.
            Set(DP.ModeSwitchAs, new ForceOptionNa(mdswCond));
            Set(DP.ModeSwitchKey, new ForceOptionNa(mdswCond));
            Set(DP.Oky1Debounce2nd, new ForceOptionNa(mdswCond));
            Set(DP.Oky2Debounce2nd, new ForceOptionNa(mdswCond));
            Set(DP.IO1Debounce2nd, new ForceOptionNa(mdswCond));
            Set(DP.IO2Debounce2nd, new ForceOptionNa(mdswCond));
            Set(DP.IO3Debounce2nd, new ForceOptionNa(mdswCond));
            Set(DP.IO4Debounce2nd, new ForceOptionNa(mdswCond));
            Set(DP.Oky1TriggerMode2nd, new ForceOptionNa(mdswCond));
            Set(DP.Oky2TriggerMode2nd, new ForceOptionNa(mdswCond));
            Set(DP.IO1TriggerMode2nd, new ForceOptionNa(mdswCond));
            Set(DP.IO2TriggerMode2nd, new ForceOptionNa(mdswCond));
            Set(DP.IO3TriggerMode2nd, new ForceOptionNa(mdswCond));
            Set(DP.IO4TriggerMode2nd, new ForceOptionNa(mdswCond));
            Set(DP.PopInturrupt2nd, new ForceOptionNa(mdswCond));
            // ポートが立ち上がりで入力・Debounceを使用
            var onk_input = new Oprcv(OptionItem.SD349_Oprcv349, RecoverType.Hight);
            var onio3_input = new Oprcv(OptionItem.SD350_Oprcv350, RecoverType.Hight);
            var onioK = new OnPinIo(PinType.K, PinIoModeType.Input);
            var onioIO3 = new OnPinIo(PinType.IO3, PinIoModeType.Input);
            var cond_k = new CondAnd(onk_input, onioK);
            var cond_io3 = new CondAnd(onio3_input, onioIO3);
            // cond_k holds for an input K pin whose SD349 recover type is Hight; cond_io3 does the
            // same for IO3 with SD350.
            Set(DP.Oky2TriggerMode2nd, new ForceOptionNa(cond_k));
            Set(DP.Oky2Debounce2nd, new ForceOptionNa(cond_k));
            Set(DP.IO3TriggerMode2nd, new ForceOptionNa(cond_io3));
            Set(DP.IO3Debounce2nd, new ForceOptionNa(cond_io3));
            // ポートが入力でない場合はNA
            Set(DP.Oky1Debounce2nd, new ForceOptionNa(new OnPinIo(PinType.O, PinIoModeType.Input)));
            // The O pin's second-stage keys are tied to its IO mode being Input.
            Set(DP.Oky1TriggerMode2nd, new ForceOptionNa(new OnPinIo(PinType.O, PinIoModeType.Input)));
            Set(DP.IO1Debounce2nd, new ForceOptionNa(new OnPinIo(PinType.IO1, PinIoModeType.Input)));
            Set(DP.IO1TriggerMode2nd, new ForceOptionNa(new OnPinIo(PinType.IO1, PinIoModeType.Input)));
            // IO1 also gets a ModeSwKeyIsPin condition next to its OnPinIo one. IO3 gets
            // ModeSwKeyIsPin plus cond_io3, IO2 gets only OnPinIo, and IO4 keys get only the SD12
            // condition.
            Set(DP.IO1Debounce2nd, new ForceOptionNa(new ModeSwKeyIsPin(PinType.IO1)));
            Set(DP.IO1TriggerMode2nd, new ForceOptionNa(new ModeSwKeyIsPin(PinType.IO1)));
            Set(DP.IO2Debounce2nd, new ForceOptionNa(new OnPinIo(PinType.IO2, PinIoModeType.Input)));
            Set(DP.IO2TriggerMode2nd, new ForceOptionNa(new OnPinIo(PinType.IO2, PinIoModeType.Input)));
            Set(DP.IO3Debounce2nd, new ForceOptionNa(new ModeSwKeyIsPin(PinType.IO3)));
            Set(DP.IO3TriggerMode2nd, new ForceOptionNa(new ModeSwKeyIsPin(PinType.IO3)));


            // These are the same four pin renames registered in GlobalItem.
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", new OnPinTableType(PinType.O)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O4", new OnPinTableType(PinType.K)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", new OnPinTableType(PinType.O)));
            Set(DP.Pin_OutputType, new ChangePinName("O4", new OnPinTableType(PinType.K)));

            // 機種依存
            var p010Cond = new CondOr(
                new TargetOtpId(config, OtpId.Osd3p010),
                new TargetOtpId(config, OtpId.Osd3p018),
                new TargetOtpId(config, OtpId.Osd3p022)
                );
            // p010Cond is the same OTP-id trio as cond1 in Add3P010Rule, rebuilt here. It hides
            // the two sentence keys no matter which pin is involved.
            Set(DP.Sent_O3, new HideRule(p010Cond));
            Set(DP.Sent_Oky2, new HideRule(p010Cond));
        }

        /// <summary>
        /// A condition that holds for any pin whose table type differs from the one given.
        /// </summary>
        class NotPin : IRuleCondition
        {
            private readonly PinType _pin;
            public NotPin(PinType pin)
            {
                _pin = pin;
            }

            /// <summary>
            /// Returns true when the pin type differs from _pin. For example, NotPin(K) on an IO1
            /// pin is true and on a K pin is false. Non-pin targets throw instead of returning.
            /// </summary>
            public bool True(IGetOptionable target, IBinFileWarp binfile)
            {
                var ipinable = target as IPinWarp;
                if (!(target is IPinWarp)) throw new Exception("not pin");
                if (ipinable.GetPinType() != _pin)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// オプションと一致する入力ピンか
        /// </summary>
        class OpRcvInput : IRuleCondition
        {
            /// <summary>
            /// Option key read from the bin file, not from the pin.
            /// </summary>
            private readonly OptionItem _oprcv;
            /// <summary>
            /// Only pins of this type can satisfy the condition.
            /// </summary>
            private readonly PinType _pin;

            public OpRcvInput(OptionItem oprcv, PinType pin)
            {
                _oprcv = oprcv;
                _pin = pin;
            }

            /// <summary>
            /// Returns false without reading any option when the pin type does not match. Otherwise
            /// it returns true if the pin's IO mode is Output or the bin-file option's recover type
            /// is LowToHiggh. For example, a K pin in Output mode gives true, an Input K pin with
            /// SD349 = LowToHiggh gives true, and an Input K pin with any other recover type gives
            /// false.
            /// </summary>
            public bool True(IGetOptionable target, IBinFileWarp binfile)
            {
                var pin = target as IPinWarp;
                if (pin == null) throw new Exception("not pin");
                if (pin.GetPinType() != _pin)
                {
                    return false;
                }

                // あるポインに二つのoprcvが設定されると大変なことになる
                var mode = (Result<PinIoModeType>)pin.GetOption(OptionItem.SD47_PinIoMode);           // 使用してないと0
                // The explicit cast throws InvalidCastException if GetOption returns something
                // other than Result<RecoverType>.
                var oprcv = (Result<RecoverType>)binfile.GetOption(_oprcv);
                var isInput = mode.Value == PinIoModeType.Output;                           // なんもつかってない
                var isRcvOut = oprcv.Value == RecoverType.LowToHiggh;                       // 立ち上がり
                return isInput || isRcvOut;
            }
        }

        /// <summary>
        /// オプションと一致<strong>しない</strong>出力ピンか
        /// </summary>
        class OpRcvOutput : IRuleCondition
        {
            /// <summary>
            /// Built with the same option and pin, so both conditions look at the same data.
            /// </summary>
            private readonly OpRcvInput _input;
            private readonly PinType _pin;

            public OpRcvOutput(OptionItem oprcv, PinType pin)
            {
                _pin = pin;
                _input = new OpRcvInput(oprcv, pin);
            }

            /// <summary>
            /// This is not a plain negation of OpRcvInput. Pins of another type give false for both
            /// conditions. For a matching pin the result is the inverse, so an Input K pin with a
            /// recover type other than LowToHiggh gives true.
            /// </summary>
            public bool True(IGetOptionable target, IBinFileWarp binfile)
            {
                var pin = target as IPinWarp;
                if (!(target is IPinWarp)) throw new Exception("not pin");
                if (pin.GetPinType() != _pin)
                {
                    return false;
                }
                // The pin-type check inside OpRcvInput passes here, because this method has
                // already ruled out other pin types.
                return !_input.True(target, binfile);
            }
        }
    }
}
