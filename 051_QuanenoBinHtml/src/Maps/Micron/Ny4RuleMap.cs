/*
 * Builds the display-rule table for one chip family's HTML report. GlobalItem attaches rename,
 * hide, force-N/A and force-text rules to DP fields, each gated by a condition object composed
 * with CondAnd, CondOr and CondNot. Speech-specific rules are added through QSpeechGlobalItem only
 * when the config reports IsQSpeech. Condition objects are built once and shared by many fields,
 * so one condition such as below16 drives several rules. The nested Ny4IrTxRule answers the IR
 * carrier fields' value lookups from an IrTxOption instead of the wrapped field.
 */
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Tools;

namespace Quaneno.Bin.Html.Maps.Micron
{
    class Ny4RuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.PI_ToolVersion, new ChangeOpName("Asm Version"));
            this[DP.PWM] = new ChangeOpName("PWM Current");

            if (config.IsQSpeech)
            {
                QSpeechGlobalItem();
            }

            // Version gate shared by the rules below: below16 is the ToolVersionLessThan(1.6)
            // check and not16 is its CondNot, so for a given config exactly one of the two holds.
            var below16 = new ToolVersionLessThan(1.6);
            var not16 = new CondNot(below16);

            // Passes false as the second argument of SupportTool and is used only inside the
            // CondOr for Pin_QCode_OutputInitial.
            var hasMod = new SupportTool(ToolId.QuickSpeechListener, false);

            // The cast assumes the config passed in implements IConfigImp. For any DocType other
            // than InternalConfirmTable, the three old MO fields first get a HideRule with a null
            // condition; every document type then gets the not16 HideRule below.
            if (((IConfigImp)config).DocType != DocType.InternalConfirmTable)
            {
                Set(DP.MO_Old_Pwm, new HideRule(null));
                Set(DP.MO_Old_Lvr, new HideRule(null));
                Set(DP.MO_Old_Oregop, new HideRule(null));
            }
            Set(DP.MO_Old_Pwm, new HideRule(not16));
            Set(DP.MO_Old_Lvr, new HideRule(not16));
            Set(DP.MO_Old_Oregop, new HideRule(not16));

            Set(DP.SystemClock, new HideRule(below16));
            Set(DP.OscMode, new HideRule(below16));
            Set(DP.ExtReset, new HideRule(below16));
            Set(DP.Wdt, new HideRule(below16));
            // Pin_QCode_OutputInitial gets two rules: a hide when either hasMod or below16 holds,
            // and a forced "-" text when the Pin_QCode_OutputType text equals "N/A".
            Set(DP.Pin_QCode_OutputInitial, new HideRule(new CondOr(hasMod, below16)));
            Set(DP.Pin_QCode_OutputInitial, new ForceOptionText("-", new OnTextEqual(OP.Pin_QCode_OutputType, "N/A")));

            // Both carrier fields use the same QSpeech pin mode and differ only in the forceShow
            // flag that reaches IrTxOption.
            Set(DP.IrTxCarrier, new Ny4IrTxRule(false, PinIoModeType.QSpeech));
            Set(DP.IrTxCarrierInternal, new Ny4IrTxRule(true, PinIoModeType.QSpeech));

            // Rolling-code support is hidden when the TargetOtp check on this config fails. The
            // asm tool version is hidden when its own text is empty.
            var notOtp = new CondNot(new TargetOtp(config));
            Set(DP.PI_SupportRollingCode, new HideRule(notOtp));
            Set(DP.PI_AsmToolVersion, new HideRule(new OnTextEqual(OP.PI_AsmToolVersion, "")));
        }

        /// <summary>
        /// Called only from GlobalItem when IsQSpeech is set. Every OnBinfileSwitch condition here
        /// tests for SwitchType.Off except resetPin, so each dependent field is forced to N/A when
        /// the switch it is tied to reads Off.
        /// </summary>
        private void QSpeechGlobalItem()
        {
            var mo1 = new OnBinfileSwitch(OP.QSO_Motor1Use, SwitchType.Off);
            var mo2 = new OnBinfileSwitch(OP.QSO_Motor2Use, SwitchType.Off);
            Set(DP.QSO_Motor1Output, new ForceOptionNa(mo1));
            Set(DP.QSO_Motor1SensorInput, new ForceOptionNa(mo1));
            Set(DP.QSO_Motor1RecoveringSignal, new ForceOptionNa(mo1));

            Set(DP.QSO_Motor2Output, new ForceOptionNa(mo2));
            Set(DP.QSO_Motor2SensorInput, new ForceOptionNa(mo2));
            Set(DP.QSO_Motor2RecoveringSignal, new ForceOptionNa(mo2));

            // Recover time is forced to N/A when Motor1 is off and Motor2 is either off or meets
            // the OnBinfileOptionExists check called with false. While Motor1 is on, this rule
            // does not apply, whatever Motor2 is.
            var recoveryTimeCondition = new CondAnd(mo1, new CondOr(new OnBinfileOptionExists(OP.QSO_Motor2Use, false), mo2));
            Set(DP.QSO_MotorRecoverTime, new ForceOptionNa(recoveryTimeCondition));

            var loopCond = new OnBinfileSwitch(OP.QSO_OptionMemoryUse, SwitchType.Off);
            var functionCond = new OnBinfileSwitch(OP.QSO_TriggerFunctionUse, SwitchType.Off);
            var functionCond2 = new OnBinfileSwitch(OP.QSO_DoubleTriggerFunctionUse, SwitchType.Off);

            Set(DP.QSO_PowerOnLoop, new ForceOptionNa(loopCond));
            Set(DP.QSO_PopInterrupt, new ForceOptionNa(loopCond));

            Set(DP.QSO_PowerOnPlay_2nd, new ForceOptionNa(functionCond2));
            // The second loop and interrupt fields go N/A if either trigger-function switch is
            // off, whereas PowerOnPlay_2nd depends on the double-trigger switch alone.
            Set(DP.QSO_PowerOnLoop_2nd, new ForceOptionNa(new CondOr(new[] { functionCond, functionCond2 })));
            Set(DP.QSO_PopInterrupt_2nd, new ForceOptionNa(new CondOr(new[] { functionCond, functionCond2 })));

            var okyResetCond = new OnBinfileSwitch(OP.QSO_OkyResetUse, SwitchType.Off);
            Set(DP.QSO_PauseResumeInput, new ForceOptionNa(okyResetCond));
            
            var okyCond1 = new OnBinfileSwitch(OP.QSO_OkyCh1Use, SwitchType.Off);
            Set(DP.QSO_Oky1Key, new ForceOptionNa(okyCond1));

            Set(DP.QSO_ModeSwitchInput, new ForceOptionNa(functionCond2));

            var okyCond2 = new OnBinfileSwitch(OP.QSO_OkyCh2Use, SwitchType.Off);
            Set(DP.QSO_Oky2Key, new ForceOptionNa(okyCond2));

            // All QSP2 fields below share one condition: they are N/A when the double-trigger
            // switch is off or the OnPinTableIo check for QSpeech mode holds.
            var h1CondOr = new CondOr(functionCond2, new OnPinTableIo(PinIoModeType.QSpeech));
            Set(DP.QSP2_EdgeLoop, new ForceOptionNa(h1CondOr));
            Set(DP.QSP2_LevelSequential, new ForceOptionNa(h1CondOr));

            Set(DP.QSP2_LoopEnd, new ForceOptionNa(h1CondOr));
            Set(DP.QSP2_LoopOnOff, new ForceOptionNa(h1CondOr));
            Set(DP.QSP2_OkyResetOnOff, new ForceOptionNa(h1CondOr));
            Set(DP.QSP2_ToggleOnOff, new ForceOptionNa(h1CondOr));
            Set(DP.QSP2_TriggerFunction, new ForceOptionNa(h1CondOr));
            Set(DP.QSP2_TriggerMode, new ForceOptionNa(h1CondOr));
            var forceLedUse = new OnBinfileSwitch(OP.QSO_ForceLedUse, SwitchType.Off);
            Set(DP.QSO_1khzOutput, new ForceOptionNa(forceLedUse));

            // The trigger, reset and level-sequential pin fields are hidden only when both Oky
            // channel PinTableFunction checks hold at the same time.
            var mdSWInOut = new PinTableFunction(OP.QSO_OkyCh1Use, OP.QSPin_OkySw1Function);
            var okySWInOut = new PinTableFunction(OP.QSO_OkyCh2Use, OP.QSPin_OkySw2Function);
            var mdOkyInOut = new CondAnd(new IRuleCondition[]{mdSWInOut, okySWInOut});

            Set(DP.QSPin_TriggerFunction, new HideRule(mdOkyInOut));
            Set(DP.QSPin_OkyReset, new HideRule(mdOkyInOut));
            Set(DP.QSPin_LevelSequential, new HideRule(mdOkyInOut));

            // Each PinTableFunction pairs a QSO use option with a QSPin function option and passes
            // true as its third argument. The reset condition instead needs the PinOtpUse switch
            // On together with the Reset pin-table mode.
            var doubleTriggerFnUseInOut = new PinTableFunction(OP.QSO_DoubleTriggerFunctionUse, OP.QSPin_RunModeSwInput, true);
            var outMt1 = new PinTableFunction(OP.QSO_Motor1Use, OP.QSPin_Motor1Output, true);
            var outMt2 = new PinTableFunction(OP.QSO_Motor2Use, OP.QSPin_Motor2Output, true);
            var in1Mt1 = new PinTableFunction(OP.QSO_Motor1Use, OP.QSPin_Motor1Input, true);
            var in2Mt2 = new PinTableFunction(OP.QSO_Motor2Use, OP.QSPin_Motor2Input, true);
            var inOkyRstFn = new PinTableFunction(OP.QSO_OkyResetUse, OP.QSPin_OkyResetInput, true);
            var resetPin = new OnBinfileSwitch(OP.QSO_PinOtpUse, SwitchType.On);
            var resetPinInOut = new CondAnd(new IRuleCondition[]
                { 
                    resetPin,
                    new OnPinTableIo(PinIoModeType.Reset),
                });
            // Overlapping groups drive the hide rules. h1IOCond covers mode-switch, both motor
            // inputs and outputs, and reset. notH1IOCond drops mode-switch but adds pause-resume.
            // normalIo omits both motor outputs. isInt is h1IOCond plus pause-resume.
            var h1IOCond = new CondOr(new IRuleCondition[] { doubleTriggerFnUseInOut, in1Mt1, outMt1, in2Mt2, outMt2, resetPinInOut });

            var normalIo =
                new CondOr(inOkyRstFn, doubleTriggerFnUseInOut, in1Mt1, in2Mt2, resetPinInOut);

            var notH1IOCond = new CondOr(inOkyRstFn, in1Mt1, outMt1, in2Mt2, outMt2, resetPinInOut);
            var isInt = new CondOr(inOkyRstFn, h1IOCond);

            // QSPin_IoMode receives one AppendText per special pin role, each gated by its own
            // condition.
            Set(DP.QSPin_IoMode, new AppendText("(Mode-Switch)", doubleTriggerFnUseInOut));
            Set(DP.QSPin_IoMode, new AppendText("(Motor Recover 1 Output)", outMt1));
            Set(DP.QSPin_IoMode, new AppendText("(Motor Recover 1 Input)", in1Mt1));
            Set(DP.QSPin_IoMode, new AppendText("(Motor Recover 2 Output)", outMt2));
            Set(DP.QSPin_IoMode, new AppendText("(Motor Recover 2 Input)", in2Mt2));
            Set(DP.QSPin_IoMode, new AppendText("(Pause-Resume)", inOkyRstFn));

            Set(DP.QSPin_IoMode, new AppendText("(Reset)", resetPinInOut));

            // Trigger mode, toggle, trigger function and the loop fields share isInt, while
            // debounce, input type and output type each use a different group.
            Set(DP.QSPin_Debounce, new HideRule(h1IOCond));
            Set(DP.QSPin_TriggerMode, new HideRule(isInt));
            Set(DP.QSPin_InputType, new HideRule(notH1IOCond));
            Set(DP.QSPin_ToggleOnOff, new HideRule(isInt));

            Set(DP.QSPin_TriggerFunction, new HideRule(isInt));
            Set(DP.QSPin_EdgeLoop, new HideRule(isInt));
            Set(DP.QSPin_LoopOnOff, new HideRule(isInt));
            Set(DP.QSPin_LoopEnd, new HideRule(isInt));
            Set(DP.QSPin_OutputType, new HideRule(normalIo));

            // A second set of rules on the same pin fields. The input-related fields are forced to
            // N/A under the QSpeechPinTableIo check for QSpeech mode, and the output type is
            // forced to N/A under the same check for Reset mode.
            var quickSpeechIo = new QSpeechPinTableIo(PinIoModeType.QSpeech);
            var notQSpeechIo = new QSpeechPinTableIo(PinIoModeType.Reset);

            Set(DP.QSPin_Debounce, new ForceOptionNa(quickSpeechIo));
            Set(DP.QSPin_TriggerMode, new ForceOptionNa(quickSpeechIo));
            Set(DP.QSPin_InputType, new ForceOptionNa(quickSpeechIo));
            Set(DP.QSPin_ToggleOnOff, new ForceOptionNa(quickSpeechIo));

            Set(DP.QSPin_TriggerFunction, new ForceOptionNa(quickSpeechIo));
            Set(DP.QSPin_EdgeLoop, new ForceOptionNa(quickSpeechIo));
            Set(DP.QSPin_LoopOnOff, new ForceOptionNa(quickSpeechIo));
            Set(DP.QSPin_LoopEnd, new ForceOptionNa(quickSpeechIo));
            Set(DP.QSPin_LevelSequential, new ForceOptionNa(quickSpeechIo));

            Set(DP.QSPin_OutputType, new ForceOptionNa(notQSpeechIo));

        }

        /// <summary>
        /// Neither this override nor NonInternalItem adds rules, so all of this map's rules come
        /// from GlobalItem.
        /// </summary>
        protected override void InternalItem(IConfig config)
        {
        }

        protected override void NonInternalItem(IConfig config)
        {
        }

        /// <summary>
        /// Execute wraps the incoming field in Field, which keeps the original as its adapter base.
        /// Field answers GetOption from a new IrTxOption built with this rule's flag and pin mode.
        /// </summary>
        private class Ny4IrTxRule : AbstractRule
        {
            readonly bool _forceShow;
            private readonly PinIoModeType _pinIoModeType;

            public Ny4IrTxRule(bool forceShow, PinIoModeType pinIoModeType)
            {
                _forceShow = forceShow;
                _pinIoModeType = pinIoModeType;
            }

            protected override IOptionField Execute(IOptionField orig)
            {
                return new Field(orig, _forceShow, _pinIoModeType);
            }

            private class Field : OptionFieldAdapter
            {
                private readonly Core.OptionFields.Ny45.IrTxOption _optionField;

                public Field(IOptionField other, bool forceShow, PinIoModeType pinIoModeType)
                    : base(other)
                {
                    _optionField = new Core.OptionFields.Ny45.IrTxOption(forceShow, pinIoModeType);
                }

                /// <summary>
                /// Delegates wholly to the IrTxOption; the wrapped field's own GetOption is not
                /// called here.
                /// </summary>
                public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
                {
                    return _optionField.GetOption(target, binfile);
                }
            }
        }
    }
}
