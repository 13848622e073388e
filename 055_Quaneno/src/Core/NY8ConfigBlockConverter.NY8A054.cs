/*
 * Each chip model here has a generator and a reader, which convert between NY8MaskRom options and
 * a packed register image. A generator starts from NY8CommonItemsGenerator, adds the model's own
 * fields through shared helpers and RegisterHelper.Set calls, and returns helper.ToBytes(). A
 * reader starts from NY8CommonItemsReader on the BinaryReader and writes the decoded values back
 * into the shared _ny8MaskRom field. Every method calls GetOscFrequency before the LVR table
 * lookup, and that lookup also takes _ny8MaskRom.InstructionClock. Many single-bit options are
 * stored inverted, with 0 meaning enabled.
 */
using System.IO;
using System.Linq;

namespace Quaneno.Core
{
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        #region A053 ~ A058
        /// <summary>
        /// Builds the register image for NY8A053D. It uses lvrRegGroup[0] where the other models in
        /// this block use lvrRegGroup[1].
        /// </summary>
        private byte[] NY8A053DCbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);
            // pwmBuzzerAtPb2Reg is inverted: it is written 0 when PWM or the buzzer is routed to
            // PB2, and 1 when neither is. For example, PwmAtPb2 on and BuzzerAtPb2 off gives
            // pwmBuzzerAtPb2Reg=0, pwmReg=1 and buzzerReg=0.
            bool isConflictWithPwm = maskRom.PwmAtPb2 == OptionSwitch.ENABLE || maskRom.BuzzerAtPb2 == OptionSwitch.ENABLE;
            helper.Set(pwmBuzzerAtPb2Reg, isConflictWithPwm ? 0u : 1u);

            if (isConflictWithPwm)
            {
                helper.Set(pwmReg, maskRom.PwmAtPb2 == OptionSwitch.ENABLE ? 1u : 0u);
                helper.Set(buzzerReg, maskRom.BuzzerAtPb2 == OptionSwitch.ENABLE ? 1u : 0u);
            }
            else
            {
                // When nothing is routed to PB2, both output bits are cleared, so the reader
                // decodes PWM and buzzer as disabled on every supporting pin.
                helper.Set(pwmReg, 0);
                helper.Set(buzzerReg, 0);
            }

            IrcFreq freq = GetOscFrequency();

            // The NY8A056A LVR table turns the chosen voltage into a register value, and the
            // result depends on the oscillator frequency and the instruction clock.
            helper.Set(lvrRegGroup[0], new NY8A056ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));

            // The two levels are packed into bit 1 (high) and bit 0 (low). For example, CMOS high
            // with TTL low gives 2|0 = 2, and CMOS for both gives 3.
            uint high = maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 2u : 0;
            uint low = maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 1u : 0;

            helper.Set(triggerLevelReg, high | low);
            // These are fixed values written for every NY8A053D configuration, whatever the mask
            // ROM options are.
            helper.Set(dumpRomReg, 0);
            helper.Set(lfxtalSizeReg, 1);
            helper.Set(prdExtReg, 0);
            helper.Set(brownOutResetReg, 1);

            return helper.ToBytes();
        }

        /// <summary>
        /// Decodes an NY8A053D image into _ny8MaskRom, mirroring NY8A053DCbFileGenerator field for
        /// field.
        /// </summary>
        private void NY8A053DCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);
            InstructionClockOutputPositiveEnableReader(helper);

            // Every PWM1-capable pin gets the same value from pwmReg, so anyPwm ends equal to that
            // value. It stays false when no pin supports PWM1_OUTPUT.
            bool anyPwm = false;
            foreach (NY8MicronPin pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.PWM1_OUTPUT)))
            {
                pin.PwmOutput = helper.Get(pwmReg) == 1u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                anyPwm = pin.PwmOutput == OptionSwitch.ENABLE;
            }

            // Like the PWM loop: anyBuzzer mirrors buzzerReg, or stays false if no pin supports
            // BUZZER1_OUTPUT.
            bool anyBuzzer = false;
            foreach (NY8MicronPin pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.BUZZER1_OUTPUT)))
            {
                pin.BuzzerOutput = helper.Get(buzzerReg) == 1u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                anyBuzzer = pin.BuzzerOutput == OptionSwitch.ENABLE;
            }

            // A 0 here means something is routed to PB2, matching the inverted write in the
            // generator. Only then are the pin-level results copied into the PB2 flags.
            if (helper.Get(pwmBuzzerAtPb2Reg) == 0u)
            {
                _ny8MaskRom.PwmAtPb2 = anyPwm ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                _ny8MaskRom.BuzzerAtPb2 = anyBuzzer ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
            else
            {
                _ny8MaskRom.PwmAtPb2 = OptionSwitch.DISABLE;
                _ny8MaskRom.BuzzerAtPb2 = OptionSwitch.DISABLE;
            }

            IrcFreq freq = GetOscFrequency();
            // The register value is narrowed to a byte before the reverse table lookup from
            // register value to voltage type.
            _ny8MaskRom.LvrVoltage = new NY8A056ALvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[0]), freq, _ny8MaskRom.InstructionClock);

            // The reverse of the generator's packing. For example, levelBit=2 gives inputLow=0
            // (TTL) and inputHigh=1 (CMOS).
            uint levelBit = helper.Get(triggerLevelReg);
            uint inputLow = levelBit & 1u;
            uint inputHigh = (levelBit >> 1) & 1u;

            _ny8MaskRom.InputVoltageLowLevel = inputLow == 1u ? InputVoltageLevel.CMOS : InputVoltageLevel.TTL;
            _ny8MaskRom.InputVoltageHighLevel = inputHigh == 1u ? InputVoltageLevel.CMOS : InputVoltageLevel.TTL;
        }

        /// <summary>
        /// Builds the register image for NY8A053E and also serves NY8A052E. The Id checks choose
        /// the LVR table and add the small-sink and extra fields that only NY8A052E has.
        /// </summary>
        private byte[] NY8A053ECbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);
            ComparatorInputGenerator(helper, maskRom, portBAnalogInputRegGroup, false);

            // Same PB2 rule as NY8A053D, but the inverted flag goes to pwm1OptionReg instead of
            // pwmBuzzerAtPb2Reg.
            bool isConflictWithPwm = maskRom.PwmAtPb2 == OptionSwitch.ENABLE || maskRom.BuzzerAtPb2 == OptionSwitch.ENABLE;
            helper.Set(pwm1OptionReg, isConflictWithPwm ? 0u : 1u);

            if (isConflictWithPwm)
            {
                helper.Set(pwmReg, maskRom.PwmAtPb2 == OptionSwitch.ENABLE ? 1u : 0u);
                helper.Set(buzzerReg, maskRom.BuzzerAtPb2 == OptionSwitch.ENABLE ? 1u : 0u);
            }
            else
            {
                helper.Set(pwmReg, 0);
                helper.Set(buzzerReg, 0);
            }

            IrcFreq freq = GetOscFrequency();
            // Both branches write lvrRegGroup[1]; only the lookup table differs between NY8A052E
            // and the other IDs.
            if (maskRom.Id == MaskRomId.NY8A052E)
            {
                helper.Set(lvrRegGroup[1], new NY8A052ELvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            }
            else
            {
                helper.Set(lvrRegGroup[1], new NY8A053ELvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            }
            // Unlike NY8A054A and NY8A054D, which pass null, this model gives the helper schmitReg
            // for the input level.
            InputVoltageLevelGenerator(helper, maskRom, schmitReg);

            // Each PWM option bit picks which of two pins carries that PWM: 0 puts it on the named
            // PA pin, 1 puts it on its pair (see the reader). If a pin is missing from the pin
            // list, its option bit is not written in this method.
            NY8MicronPin targetPin = GetPinSettingByName("PA.0", maskRom);
            if (targetPin != null)
            {
                helper.Set(pwm2OptionReg, targetPin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);
            }

            targetPin = GetPinSettingByName("PA.3", maskRom);
            if (targetPin != null)
            {
                helper.Set(pwm3OptionReg, targetPin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);
            }

            targetPin = GetPinSettingByName("PA.2", maskRom);
            if (targetPin != null)
            {
                helper.Set(pwm4OptionReg, targetPin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);
            }

            // Inverted: 0 turns on 10-bit timer mode, 1 turns it off.
            helper.Set(opBitReg, (uint)(maskRom.Timer10BitMode == OptionSwitch.ENABLE ? 0u : 1u));

            // Small-sink bits exist only on NY8A052E and are inverted, so 0 turns small sink on
            // for that pin. Pins that are absent are skipped.
            if (maskRom.Id == MaskRomId.NY8A052E)
            {
                targetPin = GetPinSettingByName("PB.0", maskRom);
                if (targetPin != null)
                {
                    helper.Set(pb0SmallDriveSinkReg, targetPin.SmallSink == OptionSwitch.ENABLE ? 0u : 1u);
                }

                targetPin = GetPinSettingByName("PB.1", maskRom);
                if (targetPin != null)
                {
                    helper.Set(pb1SmallDriveSinkReg, targetPin.SmallSink == OptionSwitch.ENABLE ? 0u : 1u);
                }

                targetPin = GetPinSettingByName("PB.2", maskRom);
                if (targetPin != null)
                {
                    helper.Set(pb2SmallDriveSinkReg, targetPin.SmallSink == OptionSwitch.ENABLE ? 0u : 1u);
                }

                targetPin = GetPinSettingByName("PB.3", maskRom);
                if (targetPin != null)
                {
                    helper.Set(pb3SmallSinkReg, targetPin.SmallSink == OptionSwitch.ENABLE ? 0u : 1u);
                }

                targetPin = GetPinSettingByName("PA.4", maskRom);
                if (targetPin != null)
                {
                    helper.Set(pa4SmallDriveSinkReg, targetPin.SmallSink == OptionSwitch.ENABLE ? 0u : 1u);
                }

                targetPin = GetPinSettingByName("PA.5", maskRom);
                if (targetPin != null)
                {
                    helper.Set(pa5SmallDriveSinkReg, targetPin.SmallSink == OptionSwitch.ENABLE ? 0u : 1u);
                }
            }

            // These trims and defaults are constants, written the same way for every configuration
            // of these two models.
            helper.Set(ldoTrim54DReg, 0xfu);
            helper.Set(lvrTrimReg, 0x7u);
            helper.Set(daaoptReg, 0u);
            helper.Set(pwmDutyUploadReg, 0u);
            helper.Set(pncksGroup, 0x07u);
            helper.Set(dumpRomReg, 0);
            helper.Set(enableNmorReg, 1);
            helper.Set(lfxtalSizeReg, 1);
            helper.Set(prdExtReg, 0);

            // These two fields are written only for NY8A052E, matching the other Id-gated
            // registers above.
            if (maskRom.Id == MaskRomId.NY8A052E)
            {
                helper.Set(smtEnReg, 0);
                helper.Set(pb3ODReg, 0);
            }

            return helper.ToBytes();
        }

        /// <summary>
        /// Decodes an NY8A053E or NY8A052E image. It follows the generator's order and the same Id
        /// checks, so both models use the right LVR table and small-sink fields.
        /// </summary>
        private void NY8A053ECbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);
            InstructionClockOutputPositiveEnableReader(helper);
            ComparatorInputReader(helper, portBAnalogInputRegGroup, false);

            bool anyPwm = false;
            foreach (NY8MicronPin pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.PWM1_OUTPUT)))
            {
                pin.PwmOutput = helper.Get(pwmReg) == 1u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                anyPwm = pin.PwmOutput == OptionSwitch.ENABLE;
            }

            bool anyBuzzer = false;
            foreach (NY8MicronPin pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.BUZZER1_OUTPUT)))
            {
                pin.BuzzerOutput = helper.Get(buzzerReg) == 1u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                anyBuzzer = pin.BuzzerOutput == OptionSwitch.ENABLE;
            }

            // pwm1OptionReg is read with the same inverted meaning as pwmBuzzerAtPb2Reg in the
            // NY8A053D reader.
            if (helper.Get(pwm1OptionReg) == 0u)
            {
                _ny8MaskRom.PwmAtPb2 = anyPwm ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                _ny8MaskRom.BuzzerAtPb2 = anyBuzzer ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
            else
            {
                _ny8MaskRom.PwmAtPb2 = OptionSwitch.DISABLE;
                _ny8MaskRom.BuzzerAtPb2 = OptionSwitch.DISABLE;
            }

            IrcFreq freq = GetOscFrequency();
            // The table must match the one the generator used for this Id, or the reverse lookup
            // would map the register value to a different voltage type.
            if (_ny8MaskRom.Id == MaskRomId.NY8A052E)
            {
                _ny8MaskRom.LvrVoltage = new NY8A052ELvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[1]), freq, _ny8MaskRom.InstructionClock);
            }
            else
            {
                _ny8MaskRom.LvrVoltage = new NY8A053ELvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[1]), freq, _ny8MaskRom.InstructionClock);
            }

            InputVoltageLevelReader(helper, schmitReg);

            // Each option bit enables PWM on exactly one pin of a pair: 1 means the first pin
            // listed, 0 means the PA pin the generator checked. These six pins are used with no
            // null check, so the model's pin list must contain each of them.
            NY8MicronPin pin1_out = GetPinSettingByName("PA.1", _ny8MaskRom);
            NY8MicronPin pin1_in = GetPinSettingByName("PA.0", _ny8MaskRom);
            // For example, pwm2OptionReg=0 gives PA.1 disabled and PA.0 enabled, which is what the
            // generator wrote for an enabled PA.0.
            pin1_out.PwmOutput = helper.Get(pwm2OptionReg) == 1u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pin1_in.PwmOutput = helper.Get(pwm2OptionReg) != 0u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            pin1_in = GetPinSettingByName("PB.1", _ny8MaskRom);
            pin1_out = GetPinSettingByName("PA.3", _ny8MaskRom);
            pin1_in.PwmOutput = helper.Get(pwm3OptionReg) == 1u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pin1_out.PwmOutput = helper.Get(pwm3OptionReg) != 0u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            pin1_in = GetPinSettingByName("PB.0", _ny8MaskRom);
            pin1_out = GetPinSettingByName("PA.2", _ny8MaskRom);
            pin1_in.PwmOutput = helper.Get(pwm4OptionReg) == 1u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            pin1_out.PwmOutput = helper.Get(pwm4OptionReg) != 0u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            // The reverse of the generator's inverted bit: 1 gives Timer10BitMode disabled.
            _ny8MaskRom.Timer10BitMode = helper.Get(opBitReg) == 1u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            if (_ny8MaskRom.Id == MaskRomId.NY8A052E)
            {
                // A small-sink bit of 0 decodes as ENABLE for the matching pin. Pins that are
                // absent are skipped, as in the generator.
                uint sinkBit;
                NY8MicronPin pinS;
                sinkBit = helper.Get(pb0SmallDriveSinkReg);
                pinS = GetPinSettingByName("PB.0", _ny8MaskRom);
                if (pinS != null)
                {
                    pinS.SmallSink = sinkBit == 0u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                sinkBit = helper.Get(pb1SmallDriveSinkReg);
                pinS = GetPinSettingByName("PB.1", _ny8MaskRom);
                if (pinS != null)
                {
                    pinS.SmallSink = sinkBit == 0u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                sinkBit = helper.Get(pb2SmallDriveSinkReg);
                pinS = GetPinSettingByName("PB.2", _ny8MaskRom);
                if (pinS != null)
                {
                    pinS.SmallSink = sinkBit == 0u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                sinkBit = helper.Get(pb3SmallSinkReg);
                pinS = GetPinSettingByName("PB.3", _ny8MaskRom);
                if (pinS != null)
                {
                    pinS.SmallSink = sinkBit == 0u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                sinkBit = helper.Get(pa4SmallDriveSinkReg);
                pinS = GetPinSettingByName("PA.4", _ny8MaskRom);
                if (pinS != null)
                {
                    pinS.SmallSink = sinkBit == 0u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                sinkBit = helper.Get(pa5SmallDriveSinkReg);
                pinS = GetPinSettingByName("PA.5", _ny8MaskRom);
                if (pinS != null)
                {
                    pinS.SmallSink = sinkBit == 0u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }
            }
        }

        /// <summary>
        /// Builds the NY8A054A register image, adding port A pull-high, port C large sink, constant
        /// sink and comparator input to the common items.
        /// </summary>
        private byte[] NY8A054ACbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);
            PullHighResistorGenerator(helper, maskRom, portAPullHighReg);
            LargeSinkGenerator(helper, maskRom, portCLargeSinkRegGroup);

            // The out value from ConstantSinkGenerator is not used by this model, and opccReg is
            // written as 0 below. NY8A056A writes it to opccReg instead.
            int temp;
            ConstantSinkGenerator(helper, maskRom, out temp);

            ComparatorInputGenerator(helper, maskRom, portBAnalogInputRegGroup, false);

            IrcFreq freq = GetOscFrequency();
            helper.Set(lvrRegGroup[1], new NY8A054ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            // A null register argument is passed where the NY8A053E and NY8A054E models pass
            // schmitReg.
            InputVoltageLevelGenerator(helper, maskRom, null);
            PWM1to5Generator(helper, maskRom);

            // Fixed defaults for this model. brownOutResetReg is 0 here, while NY8A053D and
            // NY8A056A write 1.
            helper.Set(dumpRomReg, 0);
            helper.Set(enableNmorReg, 1);
            helper.Set(lfxtalSizeReg, 1);
            helper.Set(opccReg, 0);
            helper.Set(pdfinenReg, 0);
            helper.Set(unknownReg, 0);
            helper.Set(prdExtReg, 0);
            helper.Set(brownOutResetReg, 0);

            return helper.ToBytes();
        }

        /// <summary>
        /// Decodes an NY8A054A image, running the same helper readers in the same order as the
        /// generator.
        /// </summary>
        private void NY8A054ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);
            InstructionClockOutputPositiveEnableReader(helper);
            PullHighResistorReader(helper, portAPullHighReg);
            LargeSinkReader(helper, portCLargeSinkRegGroup);
            ConstantSinkReader(helper);
            ComparatorInputReader(helper, portBAnalogInputRegGroup, false);

            // This uses the same NY8A054A LVR table and lvrRegGroup[1] that
            // NY8A054ACbFileGenerator writes.
            IrcFreq freq = GetOscFrequency();
            _ny8MaskRom.LvrVoltage = new NY8A054ALvrList().GetLvrVoltageType((byte)(helper.Get(lvrRegGroup[1])), freq, _ny8MaskRom.InstructionClock);

            InputVoltageLevelReader(helper, null);
            PWM1to5Reader(helper);
        }

        /// <summary>
        /// Builds the NY8A054D register image. It matches NY8A054A without port A pull-high, and
        /// adds the INT1 input select, trims and PWM timer fields.
        /// </summary>
        private byte[] NY8A054DCbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);
            LargeSinkGenerator(helper, maskRom, portCLargeSinkRegGroup);

            int temp;
            ConstantSinkGenerator(helper, maskRom, out temp);

            ComparatorInputGenerator(helper, maskRom, portBAnalogInputRegGroup, false);

            IrcFreq freq = GetOscFrequency();
            helper.Set(lvrRegGroup[1], new NY8A054ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            InputVoltageLevelGenerator(helper, maskRom, null);
            PWM1to5Generator(helper, maskRom);

            // A 1 routes INT1 to PB1. Unlike most flags in this block, this one is not inverted.
            helper.Set(int1InputSelReg, (uint)(maskRom.Int1AtPb1 == OptionSwitch.ENABLE ? 1u : 0u));
            helper.Set(ldoTrim54DReg, 0xfu);
            helper.Set(lvrTrimReg, 0x7u);
            helper.Set(dumpRomReg, 0);
            helper.Set(enableNmorReg, 1);
            helper.Set(lfxtalSizeReg, 1);
            // pwm12UsingTimer1Reg and pwm345UsingTimer3Reg below are always 0 for this model; they
            // are not taken from the mask ROM.
            helper.Set(pncksGroup, 0x07u);
            helper.Set(opccReg, 0);
            helper.Set(prdExtReg, 0);
            helper.Set(brownOutResetReg, 0);
            helper.Set(pwm12UsingTimer1Reg, 0);
            helper.Set(pwm345UsingTimer3Reg, 0);

            return helper.ToBytes();
        }

        /// <summary>
        /// Decodes an NY8A054D image; it also uses the NY8A054A LVR table.
        /// </summary>
        private void NY8A054DCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);
            InstructionClockOutputPositiveEnableReader(helper);
            LargeSinkReader(helper, portCLargeSinkRegGroup);
            ConstantSinkReader(helper);
            ComparatorInputReader(helper, portBAnalogInputRegGroup, false);

            IrcFreq freq = GetOscFrequency();
            _ny8MaskRom.LvrVoltage = new NY8A054ALvrList().GetLvrVoltageType((byte)(helper.Get(lvrRegGroup[1])), freq, _ny8MaskRom.InstructionClock);

            InputVoltageLevelReader(helper, null);
            PWM1to5Reader(helper);

            // Any nonzero value decodes as Int1AtPb1 enabled.
            _ny8MaskRom.Int1AtPb1 = helper.Get(int1InputSelReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
        }

        /// <summary>
        /// Builds the NY8A054E register image. For NY8A054E1 it also writes two-bit PWM2 and PWM5
        /// pin selects, the PA.3 input type, the CCP enable and a current-saving bit.
        /// </summary>
        private byte[] NY8A054ECbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);
            ComparatorInputGenerator(helper, maskRom, portBAnalogInputRegGroup, false);

            IrcFreq freq = GetOscFrequency();
            helper.Set(lvrRegGroup[1], new NY8A054ELvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            InputVoltageLevelGenerator(helper, maskRom, schmitReg);
            PWM1to5Generator(helper, maskRom);

            helper.Set(int1InputSelReg, (uint)(maskRom.Int1AtPb1 == OptionSwitch.ENABLE ? 1u : 0u));
            helper.Set(daaoptReg, 0);
            helper.Set(pwmDutyUploadReg, 0);
            helper.Set(ldoTrim54DReg, 0xfu);
            helper.Set(lvrTrimReg, 0x7u);
            helper.Set(dumpRomReg, 0);
            helper.Set(enableNmorReg, 1);
            helper.Set(lfxtalSizeReg, 1);
            helper.Set(pncksGroup, 0x07u);
            helper.Set(prdExtReg, 0);
            helper.Set(brownOutResetReg, 0);
            helper.Set(pwm12UsingTimer1Reg, 0);
            helper.Set(pwm345UsingTimer3Reg, 0);

            // Everything below is written only for NY8A054E1; plain NY8A054E leaves these
            // registers as earlier steps set them.
            if (maskRom.Id == MaskRomId.NY8A054E1)
            {
                NY8MicronPin pin;

                // The PWM2 pin is chosen by the pair (pwm2OptionReg, pwm2OptionHighReg): PA.0 is
                // (1,1), PB.2 is (0,1) and PA.7 is (0,0). If none of these pins has PWM enabled,
                // neither bit is written in this block.
                pin = GetPinSettingByName("PA.0", maskRom);
                if (pin != null && pin.PwmOutput == OptionSwitch.ENABLE)
                {
                    helper.Set(pwm2OptionReg, 1);
                    helper.Set(pwm2OptionHighReg, 1);
                }

                pin = GetPinSettingByName("PB.2", maskRom);
                if (pin != null && pin.PwmOutput == OptionSwitch.ENABLE)
                {
                    helper.Set(pwm2OptionReg, 0);
                    helper.Set(pwm2OptionHighReg, 1);
                }

                pin = GetPinSettingByName("PA.7", maskRom);
                if (pin != null && pin.PwmOutput == OptionSwitch.ENABLE)
                {
                    helper.Set(pwm2OptionReg, 0);
                    helper.Set(pwm2OptionHighReg, 0);
                }

                // PWM5 uses the same two-bit scheme: PB.0 is (1,1), PA.1 is (0,1) and PA.6 is
                // (0,0).
                pin = GetPinSettingByName("PB.0", maskRom);
                if (pin != null && pin.PwmOutput == OptionSwitch.ENABLE)
                {
                    helper.Set(pwm5OptionReg, 1);
                    helper.Set(pwm5OptionHighReg, 1);
                }

                pin = GetPinSettingByName("PA.1", maskRom);
                if (pin != null && pin.PwmOutput == OptionSwitch.ENABLE)
                {
                    helper.Set(pwm5OptionReg, 0);
                    helper.Set(pwm5OptionHighReg, 1);
                }

                pin = GetPinSettingByName("PA.6", maskRom);
                if (pin != null && pin.PwmOutput == OptionSwitch.ENABLE)
                {
                    helper.Set(pwm5OptionReg, 0);
                    helper.Set(pwm5OptionHighReg, 0);
                }

                pin = GetPinSettingByName("PA.3", maskRom);
                if (pin != null)
                {
                    // Not inverted: InputTypeRegisterControl disabled gives 0 and enabled gives 1.
                    helper.Set(inputTypeReg, pin.InputTypeRegisterControl == OptionSwitch.DISABLE ? 0u : 1u);
                }

                helper.Set(ccpEnReg, maskRom.CCPFunction == OptionSwitch.DISABLE ? 0u : 1u);

                // The Count check keeps the indexer from running on an empty history. If the last
                // compatible body recorded is NY8A054E, current saving is forced off whatever the
                // clock settings are.
                if(maskRom.CompatibleBodyHistory.Count > 0 && new MaskRomId[] { MaskRomId.NY8A054E }.Any(body => body == maskRom.CompatibleBodyHistory[maskRom.CompatibleBodyHistory.Count - 1].Item1))
                {
                    helper.Set(currentSavingReg_54E1, 0);
                }
                else
                {
                    OscMode mode = maskRom.HighOsc;
                    IrcFreq irc = maskRom.IrcFreq;
                    InstructionClockSelection instClk = maskRom.InstructionClock;

                    // Current saving is set only for IRC mode below 16 MHz, and not for 8 MHz with
                    // Clock2. For example, IRC at FREQ_8 with Clock2 gives 0, IRC at FREQ_8 with
                    // another clock gives 1, and IRC at FREQ_20 gives 0.
                    if (mode == OscMode.IRC && irc != IrcFreq.FREQ_20 && irc != IrcFreq.FREQ_16 && !(irc == IrcFreq.FREQ_8 && instClk == InstructionClockSelection.Clock2))
                    {
                        helper.Set(currentSavingReg_54E1, 1);
                    }
                    else
                    {
                        helper.Set(currentSavingReg_54E1, 0);
                    }
                }
            }

            return helper.ToBytes();
        }

        /// <summary>
        /// Decodes an NY8A054E or NY8A054E1 image. The E1-only fields are decoded only when the Id
        /// matches.
        /// </summary>
        private void NY8A054ECbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);
            InstructionClockOutputPositiveEnableReader(helper);
            ComparatorInputReader(helper, portBAnalogInputRegGroup, false);

            IrcFreq freq = GetOscFrequency();
            // Only the low seven bits of the LVR register reach the table lookup. For example, a
            // register value of 0xC3 is looked up as 0x43.
            _ny8MaskRom.LvrVoltage = new NY8A054ELvrList().GetLvrVoltageType((byte)(helper.Get(lvrRegGroup[1]) & 0x7F), freq, _ny8MaskRom.InstructionClock);

            InputVoltageLevelReader(helper, schmitReg);
            PWM1to5Reader(helper);

            _ny8MaskRom.Int1AtPb1 = helper.Get(int1InputSelReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            if (_ny8MaskRom.Id == MaskRomId.NY8A054E1)
            {
                // Each pin gets ENABLE only when both bits match its code, so at most one pin of
                // each group decodes as PWM-enabled.
                NY8MicronPin pin1 = GetPinSettingByName("PA.0", _ny8MaskRom);
                NY8MicronPin pin2 = GetPinSettingByName("PB.2", _ny8MaskRom);
                NY8MicronPin pin3 = GetPinSettingByName("PA.7", _ny8MaskRom);

                if (pin1 != null)
                {
                    pin1.PwmOutput = (helper.Get(pwm2OptionReg) == 1u && helper.Get(pwm2OptionHighReg) == 1u) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                if (pin2 != null)
                {
                    pin2.PwmOutput = (helper.Get(pwm2OptionReg) == 0u && helper.Get(pwm2OptionHighReg) == 1u) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                if (pin3 != null)
                {
                    pin3.PwmOutput = (helper.Get(pwm2OptionReg) == 0u && helper.Get(pwm2OptionHighReg) == 0u) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                pin1 = GetPinSettingByName("PB.0", _ny8MaskRom);
                pin2 = GetPinSettingByName("PA.1", _ny8MaskRom);
                pin3 = GetPinSettingByName("PA.6", _ny8MaskRom);

                if (pin1 != null)
                {
                    pin1.PwmOutput = (helper.Get(pwm5OptionReg) == 1u && helper.Get(pwm5OptionHighReg) == 1u) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                if (pin2 != null)
                {
                    pin2.PwmOutput = (helper.Get(pwm5OptionReg) == 0u && helper.Get(pwm5OptionHighReg) == 1u) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                if (pin3 != null)
                {
                    pin3.PwmOutput = (helper.Get(pwm5OptionReg) == 0u && helper.Get(pwm5OptionHighReg) == 0u) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                // PA.3 is used here with no null check, so an NY8A054E1 pin list must contain it.
                GetPinSettingByName("PA.3", _ny8MaskRom).InputTypeRegisterControl = helper.Get(inputTypeReg) == 0u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

                // Any nonzero ccpEnReg decodes as CCPFunction enabled.
                _ny8MaskRom.CCPFunction = helper.Get(ccpEnReg) == 0u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            }
        }

        /// <summary>
        /// Builds the NY8A056A register image. It has the same helper steps as NY8A054A, then adds
        /// the 16-bit timer mode and writes the constant-sink out value into opccReg.
        /// </summary>
        private byte[] NY8A056ACbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper _helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, _helper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, _helper);
            PullHighResistorGenerator(_helper, maskRom, portAPullHighReg);
            LargeSinkGenerator(_helper, maskRom, portCLargeSinkRegGroup);

            int temp;
            ConstantSinkGenerator(_helper, maskRom, out temp);

            ComparatorInputGenerator(_helper, maskRom, portBAnalogInputRegGroup, false);

            IrcFreq freq = GetOscFrequency();
            _helper.Set(lvrRegGroup[1], new NY8A056ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));

            // Inverted: t16bReg=0 selects 16-bit timer mode.
            if (maskRom.Timer16BitMode == OptionSwitch.ENABLE)
            {
                _helper.Set(t16bReg, 0);
            }
            else
            {
                _helper.Set(t16bReg, 1);
            }

            // Here the value from ConstantSinkGenerator is stored in opccReg, whereas NY8A054A
            // writes a fixed 0.
            _helper.Set(opccReg, (uint)temp);
            _helper.Set(dumpRomReg, 0);
            _helper.Set(enableNmorReg, 1);
            _helper.Set(lfxtalSizeReg, 1);
            _helper.Set(pdfinenReg, 0);
            _helper.Set(unknownReg, 0);
            _helper.Set(prdExtReg, 0 );
            _helper.Set(brownOutResetReg, 1);

            return _helper.ToBytes();
        }

        /// <summary>
        /// Decodes an NY8A056A image. The constant sink is decoded only through ConstantSinkReader,
        /// and nothing here reads opccReg directly.
        /// </summary>
        private void NY8A056ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper _helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(_helper);
            InstructionClockOutputPositiveEnableReader(_helper);
            PullHighResistorReader(_helper, portAPullHighReg);
            LargeSinkReader(_helper, portCLargeSinkRegGroup);
            ConstantSinkReader(_helper);
            ComparatorInputReader(_helper, portBAnalogInputRegGroup, false);

            IrcFreq freq = GetOscFrequency();
            _ny8MaskRom.LvrVoltage = new NY8A056ALvrList().GetLvrVoltageType((byte)_helper.Get(lvrRegGroup[1]), freq, _ny8MaskRom.InstructionClock);

            // Only an exact 0 decodes as 16-bit mode enabled; any other value gives DISABLE.
            _ny8MaskRom.Timer16BitMode = _helper.Get(t16bReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }
        #endregion
    }
}
