using System.IO;
using System.Linq;

namespace Quaneno.Core
{
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// Decodes a config block into _ny8MaskRom: the shared items come first, then clock, sink,
        /// comparator, LVR and input-level fields, then the pin multiplexing selections, and last
        /// the ultra-sink detection. The LVR lookup reads GetOscFrequency() and
        /// _ny8MaskRom.InstructionClock, so it has to stay after the frequency and
        /// instruction-clock readers that run before it.
        /// </summary>
        private void NY8BM72ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            // rh holds the decoded register block, and every later Get in this method reads fields
            // from it.
            var rh = NY8CommonItemsReader(br, config);

            IrcFrequencyWithDividerReader(rh);

            InstructionClockOutputPositiveEnableReader(rh);

            PullHighResistorReader(rh, portAPullHigh62AReg);

            LargeSinkReader(rh, portCLargeSinkRegGroup);

            ConstantSinkReader(rh);

            ComparatorInputReader(rh, portBAnalogInputRegGroup, true);

            SmallSinkReader(rh);

            // Only a raw value of 1 gives HIGH; 0 and any other value give NORMAL.
            _ny8MaskRom.IrCurrect = rh.Get(irCurrent62AReg) == 1 ? PwmCurrent.HIGH : PwmCurrent.NORMAL;

            // The raw LVR code is narrowed to a byte and looked up together with the oscillator
            // frequency and instruction clock, so the same code can map to different voltage types
            // depending on the clock settings.
            var irc = GetOscFrequency();
            _ny8MaskRom.LvrVoltage =
                new NY8BM72ALvrList().GetLvrVoltageType((byte) rh.Get(lvrRegGroup[1]), irc,
                    _ny8MaskRom.InstructionClock);

            InputVoltageLevelReader(rh, schmitt8BM72Reg);

            LvrHaltModeReader(rh);

            // PWM/  CCP input output pin enable/disable
            var pb4 = GetPinSettingByName("PB.4", _ny8MaskRom);
            var pb3 = GetPinSettingByName("PB.3", _ny8MaskRom);
            // A single select field chooses the pin: 1 enables PWM1 on PB.4 and 0 enables it on
            // PB.3. Any other value leaves both pins disabled.
            pb4.PwmOutput = rh.Get(pwm1OutputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb3.PwmOutput = rh.Get(pwm1OutputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var pb5 = GetPinSettingByName("PB.5", _ny8MaskRom);
            var pb6 = GetPinSettingByName("PB.6", _ny8MaskRom);
            var pb2 = GetPinSettingByName("PB.2", _ny8MaskRom);
            // PWM2 has three candidate pins: 0 selects PB.2, 1 selects PB.5 and 3 selects PB.6. A
            // value of 2 enables none of them.
            pb6.PwmOutput = rh.Get(pwm2OutputPinReg) == 0x03 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb2.PwmOutput = rh.Get(pwm2OutputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb5.PwmOutput = rh.Get(pwm2OutputPinReg) == 0x01 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            var pa2 = GetPinSettingByName("PA.2", _ny8MaskRom);
            var pa7 = GetPinSettingByName("PA.7", _ny8MaskRom);
            pa2.PwmOutput = rh.Get(pwm3OutputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pa7.PwmOutput = rh.Get(pwm3OutputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            
            var pa4 = GetPinSettingByName("PA.4", _ny8MaskRom);
            var pb0 = GetPinSettingByName("PB.0", _ny8MaskRom);
            // INT0 input select: 1 selects PA.4 and 0 selects PB.0.
            pa4.ExtIntInput = rh.Get(int0inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb0.ExtIntInput = rh.Get(int0inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var pa3 = GetPinSettingByName("PA.3", _ny8MaskRom);
            var pb1 = GetPinSettingByName("PB.1", _ny8MaskRom);
            // INT1 input select: 1 selects PA.3 and 0 selects PB.1.
            pa3.ExtIntInput = rh.Get(int1inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb1.ExtIntInput = rh.Get(int1inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var pa5 = GetPinSettingByName("PA.5", _ny8MaskRom);
            // INT2 affects only PA.5, so a value of 0 disables it without enabling any other pin.
            pa5.ExtIntInput = rh.Get(int2inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var pa1 = GetPinSettingByName("PA.1", _ny8MaskRom);
            pa2 = GetPinSettingByName("PA.2", _ny8MaskRom);
            // External clock input select: 1 selects PA.2 and 0 selects PA.1. This sets
            // ExtClkInput on PA.2 and leaves the PwmOutput value assigned to it above unchanged.
            pa2.ExtClkInput = rh.Get(extClkinputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pa1.ExtClkInput = rh.Get(extClkinputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // The field is inverted: 1 means the ADC/PWM function on PB.4/PB.5 is disabled, and
            // any other value enables it.
            _ny8MaskRom.AdcPwmAtPB45 = rh.Get(rcFuncReg) == 1 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            // When that function is off, PB.4 and PB.5 (port PB, Feet 4 or 5) lose their analog
            // input. The as-cast skips any pin that is not an NY8MicronPin.
            if (_ny8MaskRom.AdcPwmAtPB45 == OptionSwitch.DISABLE)
            {
                foreach (var mp in _ny8MaskRom.Pins)
                {
                    var pin = mp as NY8MicronPin;
                    if (pin != null && pin.Port == MicronPort.PB)
                    {
                        if (pin.Feet == 4 || pin.Feet == 5)
                        {
                            pin.AnalogInput = OptionSwitch.DISABLE;
                        }
                    }
                }
            }

            #region Process IO Sink

            // Cast<NY8MicronPin> throws InvalidCastException if Pins holds any other pin type,
            // unlike the as-cast used above.
            var portaList = from pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                where pin.Port == MicronPort.PA && pin.Supports(MicronPinFunction.OUTPUT_ULTRASINK)
                select pin;
            foreach (var item in portaList)
            {
                // Feet is used directly as an index into the port A sink register groups, so it
                // must be within their bounds.
                var lSink = rh.Get(portALargeSinkRegGroup[item.Feet]);
                var sSink = rh.Get(portASmallSinkRegGroup[item.Feet]);
                // Ultra sink is stored as large = 1 and small = 0. Matching pins get only
                // UltraSink set, and any other combination keeps the large and small flags that
                // the earlier sink readers assigned.
                if (lSink == 1 && sSink == 0)
                {
                    item.UltraSink = OptionSwitch.ENABLE;
                    item.LargeSink = OptionSwitch.DISABLE;
                    item.SmallSink = OptionSwitch.DISABLE;
                }
            }

            // This repeats the port A ultra-sink detection for port B, using the port B sink
            // register groups.
            var portbList = from pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                where pin.Port == MicronPort.PB && pin.Supports(MicronPinFunction.OUTPUT_ULTRASINK)
                select pin;
            foreach (var item in portbList)
            {
                var lSink = rh.Get(portBLargeSinkRegGroup[item.Feet]);
                var sSink = rh.Get(portBSmallSinkRegGroup[item.Feet]);

                if (lSink == 1 && sSink == 0)
                {
                    item.UltraSink = OptionSwitch.ENABLE;
                    item.LargeSink = OptionSwitch.DISABLE;
                    item.SmallSink = OptionSwitch.DISABLE;
                }
            }

            #endregion
        }

        /// <summary>
        /// Builds the config block for NY8TM52D, and also for NY8TM53D through the id checks below.
        /// The shared items are written first, then the family fields, then fixed values, and
        /// TM53D-only fields last. The LVR lookups take the instruction clock from the _ny8MaskRom
        /// field rather than from the maskRom parameter.
        /// </summary>
        private byte[] NY8TM52DCbFileGenerator(NY8MaskRom maskRom)
        {
            var rh = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, rh);

            InstructionClockOutputPositiveEnableGenerator(maskRom, rh);

            // PWM/ BUZZER/ CCP input output pin enable/disable
            PwmBuzzerOutputGenerator(rh, maskRom);

            LargeSinkGenerator(rh, maskRom, portCLargeSinkRegGroup);

            // NY8TM53D uses its own port B analog-input register group; every other id uses
            // portBAnalogInputRegGroup.
            var pbInputRegGroup = portBAnalogInputRegGroup;
            if (maskRom.Id == MaskRomId.NY8TM53D)
            {
                pbInputRegGroup = portBAnalogInputRegGroup_TM53D;
            }

            ComparatorInputGenerator(rh, maskRom, pbInputRegGroup, false);

            // The id decides which LVR table turns the voltage type into a raw code. The reader
            // makes the same id choice, so the code reads back through the same table.
            var irc = GetOscFrequency();
            if (maskRom.Id == MaskRomId.NY8TM53D)
            {
                rh.Set(lvrRegGroup[1],
                    new NY8TM53DLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, irc,
                        _ny8MaskRom.InstructionClock));
            }
            else
            {
                rh.Set(lvrRegGroup[1],
                    new NY8TM52DLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, irc,
                        _ny8MaskRom.InstructionClock));
            }


            // Schmitt is written as 1 only for ENABLE and as 0 for anything else.
            rh.Set(schmitt8BM72Reg, maskRom.Schmit == OptionSwitch.ENABLE ? 1u : 0u);
            // NY8B062D-TM52D/ NY8TM53D  input voltage level
            if (maskRom.Schmit == OptionSwitch.DISABLE)
            {
                // With Schmitt disabled, the trigger field is written as 2 whatever the chosen
                // levels are. The reader then forces both levels back to CMOS, so the 2 is not
                // read back as TTL high.
                rh.Set(triggerLevelReg, 2);
            }
            else
            {
                // A TTL high level sets bit 1 and a TTL low level sets bit 0. For example, TTL
                // high with CMOS low gives 2 | 0 = 2, and TTL for both gives 3.
                uint trigger1 = maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0u : 2u;
                uint trigger2 = maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0u : 1u;

                rh.Set(triggerLevelReg, trigger1 | trigger2);
            }

            LvrHaltModeGenerator(rh, maskRom);

            SetISavbAndStaticEn(maskRom, rh);

            // These fixed writes come after SetISavbAndStaticEn, so they overwrite any of these
            // registers it also set. rcFuncReg is cleared here no matter what the mask ROM holds.
            rh.Set(iSavbLReg, 0);
            rh.Set(staticEnLReg, 0);
            rh.Set(eeRdT23HReg, 0);
            rh.Set(eeRdT23LReg, 1);
            rh.Set(freezeOptionReg, 0);
            rh.Set(rcFuncReg, 0x00);

            rh.Set(pvEvRvReg, 12);

            // All six port B constant-sink entries, indexes 0 through 5, are set to 1 whatever the
            // pin settings are.
            rh.Set(portBConstantSinkRegGroup[0], 1);
            rh.Set(portBConstantSinkRegGroup[1], 1);
            rh.Set(portBConstantSinkRegGroup[2], 1);
            rh.Set(portBConstantSinkRegGroup[3], 1);
            rh.Set(portBConstantSinkRegGroup[4], 1);
            rh.Set(portBConstantSinkRegGroup[5], 1);

            rh.Set(pb67IoFunctionReg, 1);

            rh.Set(pncksGroup, 7);
            rh.Set(opccReg, 1);
            rh.Set(prdExtReg, 1);

            // The LDO and LVR trim values are written only for NY8TM52D; NY8TM53D gets its own
            // block below.
            if (maskRom.Id == MaskRomId.NY8TM52D)
            {
                #region ldoTrimGroup and lvrTrimReg

                rh.Set(ldoTrimGroup, 0x3F);
                rh.Set(lvrTrimReg, 7);

                #endregion
            }

            if (maskRom.Id == MaskRomId.NY8TM53D)
            {
                #region NY8TM53D

                // PwmAtPb2 chooses which pin supplies the PWM and buzzer flags. PB.2 writes
                // pwm1OutputPinReg = 1 and PB.7 writes 0, and the reader decodes the register the
                // same way.
                if (maskRom.PwmAtPb2 == OptionSwitch.ENABLE)
                {
                    var pb2 = GetPinSettingByName("PB.2", maskRom);
                    rh.Set(pwmReg, pb2.PwmOutput == OptionSwitch.ENABLE ? 1u : 0u);
                    rh.Set(buzzerReg, pb2.BuzzerOutput == OptionSwitch.ENABLE ? 1u : 0u);
                    rh.Set(pwm1OutputPinReg, 1);
                }
                else
                {
                    var pb7 = GetPinSettingByName("PB.7", maskRom);
                    rh.Set(pwmReg, pb7.PwmOutput == OptionSwitch.ENABLE ? 1u : 0u);
                    rh.Set(buzzerReg, pb7.BuzzerOutput == OptionSwitch.ENABLE ? 1u : 0u);
                    rh.Set(pwm1OutputPinReg, 0);
                }

                var pb6 = GetPinSettingByName("PB.6", maskRom);
                // The polarity is inverted: PWM on PB.6 writes 0 and anything else writes 1. The
                // reader treats a nonzero value as PB.0.
                rh.Set(pwm2OutputPinRegE62D, pb6.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);


                var pb1 = GetPinSettingByName("PB.1", maskRom);
                // Writes 1 when PB.1 carries PWM. The reader treats 0 as PB.3.
                rh.Set(irPwm3OutputPinReg, pb1.PwmOutput == OptionSwitch.ENABLE ? 1u : 0u);


                // This reuses the PB.6 setting fetched above. An external interrupt on PB.6 writes
                // 0, and otherwise 1 is written, which the reader decodes as PB.0.
                rh.Set(int0inputPinReg, pb6.ExtIntInput == OptionSwitch.ENABLE ? 0u : 1u);
                var pb5 = GetPinSettingByName("PB.5", maskRom);
                // An external clock on PB.5 writes 0. Otherwise 1 is written, which the reader
                // decodes as PB.2.
                rh.Set(extClkinputPinReg, pb5.ExtClkInput == OptionSwitch.ENABLE ? 0u : 1u);

                // Touch anti-interference is stored inverted: ENABLE writes 0 to tpNoScanReg.
                rh.Set(tpNoScanReg, maskRom.TouchAntiInterference == OptionSwitch.ENABLE ? 0u : 1u);
                rh.Set(touchIoSelReg, 1);
                rh.Set(iLrcX4Reg, 0);
                rh.Set(ns200Reg, 0);

                // Two registers built inline, not taken from named fields, are both filled with
                // 0x3FFF.
                rh.Set(new Register(10, 0, 14), 0x3FFF);
                rh.Set(new Register(11, 0, 14), 0x3FFF);

                rh.Set(ispReg_TM53D, 0);

                #endregion
            }

            // The accumulated register values are serialized as the block bytes returned to the
            // caller.
            return rh.ToBytes();
        }

        /// <summary>
        /// Reverses NY8TM52DCbFileGenerator and writes the results into _ny8MaskRom. It branches on
        /// _ny8MaskRom.Id for the same NY8TM53D cases, so the id has to be set before this runs.
        /// </summary>
        private void NY8TM52DCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var rh = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(rh);

            InstructionClockOutputPositiveEnableReader(rh);

            // PWM/ buzzer/ CCP input output pin enable/disable

            PwmBuzzerOutputReader(rh);


            LargeSinkReader(rh, portCLargeSinkRegGroup);

            var pbInputRegGroup = portBAnalogInputRegGroup;
            if (_ny8MaskRom.Id == MaskRomId.NY8TM53D)
            {
                pbInputRegGroup = portBAnalogInputRegGroup_TM53D;
            }

            ComparatorInputReader(rh, pbInputRegGroup, false);

            var irc = GetOscFrequency();
            if (_ny8MaskRom.Id == MaskRomId.NY8TM53D)
            {
                _ny8MaskRom.LvrVoltage =
                    new NY8TM53DLvrList().GetLvrVoltageType((byte) rh.Get(lvrRegGroup[1]), irc,
                        _ny8MaskRom.InstructionClock);
            }
            else
            {
                _ny8MaskRom.LvrVoltage =
                    new NY8TM52DLvrList().GetLvrVoltageType((byte) rh.Get(lvrRegGroup[1]), irc,
                        _ny8MaskRom.InstructionClock);
            }


            // Any nonzero Schmitt value counts as enabled.
            _ny8MaskRom.Schmit = rh.Get(schmitt8BM72Reg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            // NY8B062D-TM52D/ NY8TM53D  input voltage level
            var v = rh.Get(triggerLevelReg);
            // Bit 0 holds the low level and bit 1 the high level; a set bit means TTL, for
            // example 2 gives TTL high and CMOS low.
            uint lowLevelBit = (v & 0x01);
            // Bit 0 is the low level and bit 1 the high level; a set bit means TTL. For example, 3
            // gives TTL for both and 1 gives CMOS high with TTL low.
            uint highLevelBit = ((v >> 1) & 0x01);
            _ny8MaskRom.InputVoltageLowLevel = lowLevelBit == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageHighLevel = highLevelBit == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            // With Schmitt disabled, both levels are forced to CMOS whatever the trigger bits say.
            // This matches the generator writing a fixed 2 in that case.
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
            }

            LvrHaltModeReader(rh);

            if (_ny8MaskRom.Id == MaskRomId.NY8TM53D)
            {
                // A nonzero pwm1OutputPinReg puts PWM and buzzer on PB.2, and 0 puts them on PB.7.
                // The pin that is not chosen keeps its existing flags.
                _ny8MaskRom.PwmAtPb2 = rh.Get(pwm1OutputPinReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                var pb2 = GetPinSettingByName("PB.2", _ny8MaskRom);
                if (_ny8MaskRom.PwmAtPb2 == OptionSwitch.ENABLE)
                {
                    pb2.PwmOutput = rh.Get(pwmReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    pb2.BuzzerOutput = rh.Get(buzzerReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                }
                else
                {
                    var pb7 = GetPinSettingByName("PB.7", _ny8MaskRom);
                    pb7.PwmOutput = rh.Get(pwmReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    pb7.BuzzerOutput = rh.Get(buzzerReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                }


                var pb0 = GetPinSettingByName("PB.0", _ny8MaskRom);
                var pb6 = GetPinSettingByName("PB.6", _ny8MaskRom);
                // 0 selects PWM on PB.6 and any nonzero value selects PB.0. This is the inverse of
                // the generator's write.
                pb0.PwmOutput = rh.Get(pwm2OutputPinRegE62D) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                pb6.PwmOutput = rh.Get(pwm2OutputPinRegE62D) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                var pb1 = GetPinSettingByName("PB.1", _ny8MaskRom);
                var pb3 = GetPinSettingByName("PB.3", _ny8MaskRom);
                pb1.PwmOutput = rh.Get(irPwm3OutputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                pb3.PwmOutput = rh.Get(irPwm3OutputPinReg) == 1 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

                // INT0 follows the same polarity as PWM2: 0 selects PB.6 and nonzero selects PB.0.
                pb0.ExtIntInput = rh.Get(int0inputPinReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                pb6.ExtIntInput = rh.Get(int0inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                var pb5 = GetPinSettingByName("PB.5", _ny8MaskRom);
                // This reuses the PB.2 setting fetched above: 0 selects PB.5 as the external clock
                // input and nonzero selects PB.2.
                pb2.ExtClkInput = rh.Get(extClkinputPinReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                pb5.ExtClkInput = rh.Get(extClkinputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                // Only a value of 1 disables anti-interference; 0 and any other value enable it.
                _ny8MaskRom.TouchAntiInterference = rh.Get(tpNoScanReg) == 1
                    ? OptionSwitch.DISABLE
                    : OptionSwitch.ENABLE;
            }
        }

        /// <summary>
        /// Builds the config block for the TE64A family, and by the id checks below also for
        /// NY8TM64A and NY8BE64A. Each pin selection is written only when its pin is found by name,
        /// and the ultra-sink and fixed values are written after the pin fields.
        /// </summary>
        private byte[] NY8TE64ACbFileGenerator(NY8MaskRom maskRom)
        {
            var rh = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, rh);

            InstructionClockOutputPositiveEnableGenerator(maskRom, rh);

            var ivrcFreq = maskRom.IVRCFreq;
            // 13.6 MHz maps to 0, 16 to 1 and 32 to 3. 20.8 and any unlisted value map to 2, and
            // the reader uses the same fallback.
            switch (ivrcFreq)
            {
                case IrcFreq.FREQ_13_6:
                    rh.Set(iHrcFreqSelectReg, 0);
                    break;
                case IrcFreq.FREQ_16:
                    rh.Set(iHrcFreqSelectReg, 1);
                    break;
                case IrcFreq.FREQ_20_8:
                default:
                    rh.Set(iHrcFreqSelectReg, 2);
                    break;
                case IrcFreq.FREQ_32:
                    rh.Set(iHrcFreqSelectReg, 3);
                    break;
            }


            LargeSinkGenerator(rh, maskRom, portCLargeSinkTE64ARegGroup);

            ComparatorInputGenerator(rh, maskRom, portBAnalogInputRegGroup, true);

            SmallSinkGenerator(rh, maskRom, true, true);

            var irc = GetOscFrequency();
            // NY8TM64A takes its LVR codes from the NY8B060E table and every other id uses the
            // TE64A table. The reader makes the same choice.
            if (maskRom.Id == MaskRomId.NY8TM64A)
            {
                rh.Set(lvrRegGroup[1],
                    new NY8B060ELvrList().GetLvrVoltageValue(maskRom.LvrVoltage, irc,
                        _ny8MaskRom.InstructionClock));
            }
            else
            {
                rh.Set(lvrRegGroup[1],
                    new NY8TE64ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, irc,
                        _ny8MaskRom.InstructionClock));
            }


            InputVoltageLevelGenerator(rh, maskRom, schmitt8BM72Reg);
            // The port B trigger level is fixed at 3 after the input-level generator has run.
            rh.Set(triggerLevelPBReg, 3);

            LvrHaltModeGenerator(rh, maskRom);

            var pin = GetPinSettingByName("PB.1", maskRom);
            // When PB.1 is not found, this method leaves exVHRefReg unwritten, and the same holds
            // for each null check below.
            if (pin != null)
            {
                // External VH reference on PB.1 writes 0 and anything else writes 1. The reader
                // maps 1 to PA.0 and 0 to PB.1.
                rh.Set(exVHRefReg, pin.ExVHRef == OptionSwitch.ENABLE ? 0u : 1u);
            }

            //pwm output pin
            pin = GetPinSettingByName("PB.4", maskRom);
            if (pin != null)
            {
                // PWM on PB.4 writes 0. The reader maps 0 to PB.4 and 1 to PB.1.
                rh.Set(pwm1OutputPinReg, pin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);
            }
            pin = GetPinSettingByName("PB.5", maskRom);
            if (pin != null)
            {
                // PWM on PB.5 writes 0. The reader maps 0 to PB.5 and 1 to PB.3.
                rh.Set(pwm2OutputPinRegE62D, pin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);
            }

            pin = GetPinSettingByName("PA.7", maskRom);
            if (pin != null)
            {
                // PWM on PA.7 writes 0. The reader maps 0 to PA.7 and 1 to PA.2.
                rh.Set(pwm3OutputPinRegE62D, pin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);
            }

            //external interrupt input pin
            pin = GetPinSettingByName("PA.4", maskRom);
            if (pin != null)
            {
                // For the interrupt inputs, enabling the PA pin writes 1. The reader maps 0 to the
                // alternative pin, which is PB.5 for INT0 and PB.1 for INT1.
                rh.Set(int0inputPinReg, pin.ExtIntInput == OptionSwitch.ENABLE ? 1u : 0u);
            }

            pin = GetPinSettingByName("PA.3", maskRom);
            if (pin != null)
            {
                rh.Set(int1inputPinReg, pin.ExtIntInput == OptionSwitch.ENABLE ? 1u : 0u);
            }

            pin = GetPinSettingByName("PA.5", maskRom);
            if (pin != null)
            {
                rh.Set(int2inputPinReg, pin.ExtIntInput == OptionSwitch.ENABLE ? 1u : 0u);
            }

            // External clock input pin
            pin = GetPinSettingByName("PA.1", maskRom);
            if (pin != null)
            {
                // An external clock on PA.1 writes 0. The reader maps 1 to PA.2.
                rh.Set(extClkinputPinReg, pin.ExtClkInput == OptionSwitch.ENABLE ? 0u : 1u);
            }

            // IR output pin
            pin = GetPinSettingByName("PA.3", maskRom);
            if (pin != null)
            {
                // IR output on PA.3 writes 1. The reader maps 0 to PB.1.
                rh.Set(irOutputPinTE64AReg, pin.IrTx == OptionSwitch.ENABLE ? 1u : 0u);
            }

            // Only EEPROMWriteMode.DISABLE writes 0; any other mode writes 1.
            rh.Set(eePROMWriteModeTE64AReg, maskRom.EEPROMWriteMode == EEPROMWriteMode.DISABLE ? 0u : 1u);

            // set PA IO Sink
            var portaList = from micromPin in maskRom.Pins.Cast<NY8MicronPin>()
                where micromPin.Port == MicronPort.PA && micromPin.Supports(MicronPinFunction.OUTPUT_ULTRASINK)
                select micromPin;
            // Only pins with ultra sink enabled are rewritten, as small = 0 and large = 1, which
            // is the pattern the reader detects. Other pins keep the sink bits written earlier.
            foreach (var item in portaList)
            {
                if (item.UltraSink == OptionSwitch.ENABLE)
                {
                    rh.Set(portASmallSinkRegGroup[item.Feet], 0);
                    rh.Set(portALargeSinkRegGroup[item.Feet], 1);
                }
            }

            SetISavbAndStaticEn(maskRom, rh);

            rh.Set(iSavbLReg, 0);
            rh.Set(staticEnLReg, 0);
            rh.Set(eeRdT23HReg, 1);
            rh.Set(eeRdT23LReg, 1);
            rh.Set(freezeOptionReg, 0);

            // Writes 0 for NY8BE64A and 1 for every other id that reaches this method.
            rh.Set(tOrBReg, maskRom.Id == MaskRomId.NY8BE64A ? 0u : 1u);

            // opccReg is 0 here, while the TM52D generator writes 1.
            rh.Set(opccReg, 0);

            return rh.ToBytes();
        }

        /// <summary>
        /// Reverses NY8TE64ACbFileGenerator into _ny8MaskRom. It uses the same LVR table choice by
        /// id and the same pin-select polarities, and it ends by fixing the IR current.
        /// </summary>
        private void NY8TE64ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var rh = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(rh);
            InstructionClockOutputPositiveEnableReader(rh);

            // Raw values 0 to 3 map to the four frequencies. Any other value falls back to 20.8,
            // the same default the generator uses.
            var ivrFreq = rh.Get(iHrcFreqSelectReg);
            switch (ivrFreq)
            {
                case 0:
                    _ny8MaskRom.IVRCFreq = IrcFreq.FREQ_13_6;
                    break;
                case 1:
                    _ny8MaskRom.IVRCFreq = IrcFreq.FREQ_16;
                    break;
                case 2:
                default:
                    _ny8MaskRom.IVRCFreq = IrcFreq.FREQ_20_8;
                    break;
                case 3:
                    _ny8MaskRom.IVRCFreq = IrcFreq.FREQ_32;
                    break;
            }

            LargeSinkReader(rh, portCLargeSinkTE64ARegGroup);

            ComparatorInputReader(rh, portBAnalogInputRegGroup, true);

            SmallSinkReader(rh);

            var irc = GetOscFrequency();
            if (_ny8MaskRom.Id == MaskRomId.NY8TM64A)
            {
                _ny8MaskRom.LvrVoltage =
                    new NY8B060ELvrList().GetLvrVoltageType((byte) rh.Get(lvrRegGroup[1]), irc,
                        _ny8MaskRom.InstructionClock);
            }
            else
            {
                _ny8MaskRom.LvrVoltage =
                    new NY8TE64ALvrList().GetLvrVoltageType((byte) rh.Get(lvrRegGroup[1]), irc,
                        _ny8MaskRom.InstructionClock);
            }


            InputVoltageLevelReader(rh, schmitt8BM72Reg);
           
            LvrHaltModeReader(rh);

            // PWM/ external interrupt input/ external clock input/ IR output pin enable/disable
            var pa0 = GetPinSettingByName("PA.0", _ny8MaskRom);
            var pb1 = GetPinSettingByName("PB.1", _ny8MaskRom);
            // One bit selects the external VH reference: 1 enables it on PA.0 and 0 on PB.1.
            pa0.ExVHRef = rh.Get(exVHRefReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb1.ExVHRef = rh.Get(exVHRefReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            var pb4 = GetPinSettingByName("PB.4", _ny8MaskRom);
            pb1 = GetPinSettingByName("PB.1", _ny8MaskRom);
            // PWM1 select: 1 chooses PB.1 and 0 chooses PB.4.
            pb1.PwmOutput = rh.Get(pwm1OutputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb4.PwmOutput = rh.Get(pwm1OutputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            var pb3 = GetPinSettingByName("PB.3", _ny8MaskRom);
            var pb5 = GetPinSettingByName("PB.5", _ny8MaskRom);
            // PWM2 select: 1 chooses PB.3 and 0 chooses PB.5.
            pb3.PwmOutput = rh.Get(pwm2OutputPinRegE62D) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb5.PwmOutput = rh.Get(pwm2OutputPinRegE62D) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            var pa2 = GetPinSettingByName("PA.2", _ny8MaskRom);
            var pa7 = GetPinSettingByName("PA.7", _ny8MaskRom);
            // PWM3 select: 1 chooses PA.2 and 0 chooses PA.7.
            pa2.PwmOutput = rh.Get(pwm3OutputPinRegE62D) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pa7.PwmOutput = rh.Get(pwm3OutputPinRegE62D) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            var pa4 = GetPinSettingByName("PA.4", _ny8MaskRom);
            pb5 = GetPinSettingByName("PB.5", _ny8MaskRom);
            // INT0 select: 1 chooses PA.4 and 0 chooses PB.5.
            pa4.ExtIntInput = rh.Get(int0inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb5.ExtIntInput = rh.Get(int0inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var pa3 = GetPinSettingByName("PA.3", _ny8MaskRom);
            pb1 = GetPinSettingByName("PB.1", _ny8MaskRom);
            // INT1 select: 1 chooses PA.3 and 0 chooses PB.1.
            pa3.ExtIntInput = rh.Get(int1inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb1.ExtIntInput = rh.Get(int1inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var pa5 = GetPinSettingByName("PA.5", _ny8MaskRom);
            pa5.ExtIntInput = rh.Get(int2inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var pa1 = GetPinSettingByName("PA.1", _ny8MaskRom);
            pa2 = GetPinSettingByName("PA.2", _ny8MaskRom);
            pa2.ExtClkInput = rh.Get(extClkinputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pa1.ExtClkInput = rh.Get(extClkinputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var pa3Pin = GetPinSettingByName("PA.3", _ny8MaskRom);
            pb1 = GetPinSettingByName("PB.1", _ny8MaskRom);
            // IR output select: 1 chooses PA.3 and 0 chooses PB.1. Any other value disables both.
            pa3Pin.IrTx = rh.Get(irOutputPinTE64AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pb1.IrTx = rh.Get(irOutputPinTE64AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // Only 0 reads as DISABLE; every other value enables EEPROM writing.
            _ny8MaskRom.EEPROMWriteMode = rh.Get(eePROMWriteModeTE64AReg) == 0 ? EEPROMWriteMode.DISABLE : EEPROMWriteMode.ENABLE;

            var portaList = from pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                where pin.Port == MicronPort.PA && pin.Supports(MicronPinFunction.OUTPUT_ULTRASINK)
                select pin;
            foreach (var item in portaList)
            {
                // Port A ultra sink is recognized by large = 1 and small = 0, which is the pattern
                // the generator writes. Port B is not checked in this family.
                var lSink = rh.Get(portALargeSinkRegGroup[item.Feet]);
                var sSink = rh.Get(portASmallSinkRegGroup[item.Feet]);
                if (lSink == 1 && sSink == 0)
                {
                    item.UltraSink = OptionSwitch.ENABLE;
                    item.LargeSink = OptionSwitch.DISABLE;
                    item.SmallSink = OptionSwitch.DISABLE;
                }
            }

            // The IR current is set to NORMAL whatever the block contains, because no IR-current
            // field is read for this family.
            _ny8MaskRom.IrCurrect = PwmCurrent.NORMAL;
        }
    }
}
