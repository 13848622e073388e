/*
 * Converts NY8 mask-ROM settings to and from the config-block bytes of the NY8BM84A family. The
 * generator starts from the helper built by NY8CommonItemsGenerator, overwrites register fields
 * with start-up time, IVRC frequency, LVR voltage, pin functions and option switches, and returns
 * the helper's bytes. The reader gets a helper from NY8CommonItemsReader and writes each decoded
 * value into the shared _ny8MaskRom object, including the pins it looks up by name. In both
 * directions the IRC frequency step runs before GetOscFrequency, whose result is then used for the
 * LVR voltage.
 */
using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// Provide the data conversion mechanism for the NY8 serial chips.
    /// </summary>
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// Builds the NY8BM84A config block from maskRom. Each Set overwrites one field of the
        /// helper, so a field that no branch reaches keeps the value the common generator gave it.
        /// Where several pins compete for one select field, the last matching check in source order
        /// decides the value.
        /// </summary>
        private byte[] NY8BM84ACbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper h = NY8CommonItemsGenerator(maskRom);

            // This field is set to 1 for every mask ROM, whatever StartUpTime holds.
            h.Set(startUpTimeReg2, 1);

            // Start-up time encoding: Ms0_14 gives 0, Ms4_5 gives 6, Ms72 gives 5 and Ms288 gives
            // 4. Ms18 shares its case with default, so Ms18 and any unlisted enum value both give
            // 7.
            switch (maskRom.StartUpTime)
            {
                case TimeBase.Ms0_14:
                    h.Set(startUpTimeM84AReg, 0);
                    break;

                case TimeBase.Ms4_5:
                    h.Set(startUpTimeM84AReg, 6);
                    break;

                case TimeBase.Ms18:
                default:
                    h.Set(startUpTimeM84AReg, 7);
                    break;

                case TimeBase.Ms72:
                    h.Set(startUpTimeM84AReg, 5);
                    break;

                case TimeBase.Ms288:
                    h.Set(startUpTimeM84AReg, 4);
                    break;
            }

            IrcFrequencyGenerator(maskRom, h);

            InstructionClockOutputPositiveEnableGenerator(maskRom, h);

            // IVRC encoding: FREQ_13_6 gives 0, FREQ_16 gives 1, FREQ_20_8 gives 2 and FREQ_32
            // gives 3. An unlisted value falls into the FREQ_13_6 case and also gives 0.
            switch (maskRom.IVRCFreq)
            {
                case IrcFreq.FREQ_13_6:
                default:
                    h.Set(iVrcFreqSelectReg, 0);
                    break;

                case IrcFreq.FREQ_16:
                    h.Set(iVrcFreqSelectReg, 1);
                    break;

                case IrcFreq.FREQ_20_8:
                    h.Set(iVrcFreqSelectReg, 2);
                    break;

                case IrcFreq.FREQ_32:
                    h.Set(iVrcFreqSelectReg, 3);
                    break;
            }

            // The one-element array with Any is an equality test on maskRom.Id. For NY8F2481 it
            // clears the X2 and INV fields after the frequency has been selected.
            if (new MaskRomId[] { MaskRomId.NY8F2481 }.Any(body => body == maskRom.Id))
            {
                h.Set(iVrcFreqX2Reg, 0);
                h.Set(iVrcFreqINVReg, 0);
            }

            NY8BM84ASinkGenerator(h, maskRom);

            ComparatorInputGenerator(h, maskRom, portBAnalogInputM84ARegGroup, true);

            // GetOscFrequency is called after IrcFrequencyGenerator has run. Its result goes to
            // the LVR table together with the instruction clock, which is read from the
            // _ny8MaskRom field rather than from maskRom.
            IrcFreq oscFrequency = GetOscFrequency();

            // NY8F1241, NY8F2241 and NY8F2481 take their LVR code from the NY8BF2481LvrList table.
            // Every other id uses NY8BM62DLvrList. In both cases the code is written to the second
            // entry of lvrRegGroup.
            if (new MaskRomId[] { MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481 }.Any(body => body == maskRom.Id))
            {
                h.Set(lvrRegGroup[1], (uint)new NY8BF2481LvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFrequency, _ny8MaskRom.InstructionClock));
            }
            else
            {
                h.Set(lvrRegGroup[1], (uint)new NY8BM62DLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFrequency, _ny8MaskRom.InstructionClock));
            }

            InputVoltageLevelGenerator(h, maskRom, schmittM84AReg);

            h.Set(triggerLevelPBReg, 3);

            LvrHaltModeGenerator(h, maskRom);

            // This field is 1 only when PwmMappingBody is NY8BM62D, and 0 for any other body. The
            // reader decodes 1 as NY8BM62D and every other value as NY8BE64A.
            h.Set(m62DPadReg, maskRom.PwmMappingBody == MaskRomId.NY8BM62D ? 1u : 0u);

            // Enabled ISP writes 3 and disabled writes 0. The reader treats only 3 as enabled.
            h.Set(ispReg, maskRom.IspFunciton == OptionSwitch.ENABLE ? 3u : 0u);

            // The same variable is reused for each lookup. A lookup returns null when the mask ROM
            // has no pin of that name, and the field then keeps the common generator's value.
            NY8MicronPin pinSetting;

            pinSetting = GetPinSettingByName("PB.1", maskRom);

            if (pinSetting != null)
            {
                // The encoding is inverted: ExVHRef enabled on PB.1 writes 0 and disabled writes
                // 1.
                h.Set(exVHRefReg, pinSetting.ExVHRef == OptionSwitch.ENABLE ? 0u : 1u);
            }

            pinSetting = GetPinSettingByName("PA.1", maskRom);

            if (pinSetting != null)
            {
                // The encoding is inverted: external clock input enabled on PA.1 writes 0.
                h.Set(extClkinputPinReg, pinSetting.ExtClkInput == OptionSwitch.ENABLE ? 0u : 1u);
            }

            pinSetting = GetPinSettingByName("PA.3", maskRom);

            if (pinSetting != null)
            {
                h.Set(irOutputPinTE64AReg, pinSetting.IrTx == OptionSwitch.ENABLE ? 1u : 0u);
            }

            // INT0 select: an enabled PA.4 or PB.0 writes 1, and an enabled PB.4 writes 0. PB.4 is
            // checked last, so it wins when several are enabled. If none is enabled, the field is
            // left as it was.
            pinSetting = GetPinSettingByName("PA.4", maskRom);

            if (pinSetting != null && pinSetting.ExtIntInput == OptionSwitch.ENABLE)
            {
                h.Set(int0inputPinReg, 1);
            }

            pinSetting = GetPinSettingByName("PB.0", maskRom);

            if (pinSetting != null && pinSetting.ExtIntInput == OptionSwitch.ENABLE)
            {
                h.Set(int0inputPinReg, 1);
            }

            pinSetting = GetPinSettingByName("PB.4", maskRom);

            if (pinSetting != null && pinSetting.ExtIntInput == OptionSwitch.ENABLE)
            {
                h.Set(int0inputPinReg, 0);
            }

            pinSetting = GetPinSettingByName("PA.3", maskRom);

            // INT1 is written whenever PA.3 exists: 1 when its external interrupt is enabled, 0
            // otherwise. INT2 is handled the same way for PA.5.
            if (pinSetting != null)
            {
                h.Set(int1inputPinReg, pinSetting.ExtIntInput == OptionSwitch.ENABLE ? 1u : 0u);
            }

            pinSetting = GetPinSettingByName("PA.5", maskRom);

            if (pinSetting != null)
            {
                h.Set(int2inputPinReg, pinSetting.ExtIntInput == OptionSwitch.ENABLE ? 1u : 0u);
            }

            // PWM1 select: PB.5 gives 0, PB.1 gives 1, PA.3 gives 2 and PA.5 gives 3. Later checks
            // overwrite earlier ones, so with PB.1 and PA.5 both enabled the field ends at 3.
            pinSetting = GetPinSettingByName("PB.5", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm1OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PB.1", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm1OutputM84AReg, 1);
            }

            pinSetting = GetPinSettingByName("PA.3", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm1OutputM84AReg, 2);
            }

            pinSetting = GetPinSettingByName("PA.5", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm1OutputM84AReg, 3);
            }

            // PWM2 select: PB.4 gives 0, PB.7 gives 2 and PA.7 gives 3. Value 1 comes from PB.3
            // under NY8BE64A or from PA.4 under NY8BM62D. PA.4 is checked after PA.7, so under
            // NY8BM62D an enabled PA.4 overrides PA.7's 3.
            pinSetting = GetPinSettingByName("PB.4", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm2OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PB.3", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE && maskRom.PwmMappingBody == MaskRomId.NY8BE64A)
            {
                h.Set(pwm2OutputM84AReg, 1);
            }

            pinSetting = GetPinSettingByName("PB.7", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm2OutputM84AReg, 2);
            }

            pinSetting = GetPinSettingByName("PA.7", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm2OutputM84AReg, 3);
            }

            pinSetting = GetPinSettingByName("PA.4", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE && maskRom.PwmMappingBody == MaskRomId.NY8BM62D)
            {
                h.Set(pwm2OutputM84AReg, 1);
            }

            // PWM3 select: PA.6 gives 0, PA.2 gives 1, PB.6 gives 2 and PB.0 gives 3. No body
            // condition applies here.
            pinSetting = GetPinSettingByName("PA.6", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm3OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PA.2", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm3OutputM84AReg, 1);
            }

            pinSetting = GetPinSettingByName("PB.6", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm3OutputM84AReg, 2);
            }

            pinSetting = GetPinSettingByName("PB.0", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm3OutputM84AReg, 3);
            }

            // PWM4 select: PC.3 gives 0, PA.1 gives 2 and PC.1 gives 3. Value 1 comes from PA.4
            // under NY8BE64A or from PB.3 under NY8BM62D. The PB.3 check runs last and can
            // override PC.1.
            pinSetting = GetPinSettingByName("PC.3", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm4OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PA.4", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE && maskRom.PwmMappingBody == MaskRomId.NY8BE64A)
            {
                h.Set(pwm4OutputM84AReg, 1);
            }

            pinSetting = GetPinSettingByName("PA.1", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm4OutputM84AReg, 2);
            }

            pinSetting = GetPinSettingByName("PC.1", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm4OutputM84AReg, 3);
            }

            pinSetting = GetPinSettingByName("PB.3", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE && maskRom.PwmMappingBody == MaskRomId.NY8BM62D)
            {
                h.Set(pwm4OutputM84AReg, 1);
            }

            // PC.2 and PC.5 both write 2 to the PWM5 select, and only PC.2 raises this flag.
            // pcPwm5Reg is then cleared, which lets the reader tell the two pins apart: 2 with
            // pcPwm5Reg 0 means PC.2, and 2 with pcPwm5Reg 1 means PC.5.
            bool eightBitM0T1Selected = false;

            pinSetting = GetPinSettingByName("PB.2", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm5OutputM84AReg, 0);
            }

            pinSetting = GetPinSettingByName("PC.0", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm5OutputM84AReg, 1);
            }

            pinSetting = GetPinSettingByName("PC.2", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm5OutputM84AReg, 2);
                eightBitM0T1Selected = true;
            }

            pinSetting = GetPinSettingByName("PC.5", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm5OutputM84AReg, 2);
            }

            pinSetting = GetPinSettingByName("PA.0", maskRom);

            if (pinSetting != null && pinSetting.PwmOutput == OptionSwitch.ENABLE)
            {
                h.Set(pwm5OutputM84AReg, 3);
            }

            // pcPwm5Reg is written only when the flag is set. Otherwise it keeps the common
            // generator's value.
            if (eightBitM0T1Selected)
            {
                h.Set(pcPwm5Reg, 0);
            }

            // The write mode is stored only when the mask ROM has EEPROM. With a size of 0 the
            // field keeps its prior value. Direct gives 0 and any other mode gives 1.
            if (maskRom.EEPROMSizeInByte != 0)
            {
                h.Set(eePROMWriteModeTE64AReg, maskRom.EEPROMWriteMode == EEPROMWriteMode.Direct ? 0u : 1u);
            }

            // The compiler option and the deadband pair are inverted, with ENABLE writing 0. The
            // comparator pad, UART pins, I2C pins and full-bridge pair write 1 for ENABLE.
            h.Set(compilerOptionReg, maskRom.UsingQuanenoCompiler == OptionSwitch.ENABLE ? 0u : 1u);

            h.Set(cmpPad0SelectReg, maskRom.UsingDefaultComparatorPad == OptionSwitch.ENABLE ? 1u : 0u);

            h.Set(uartPinsReg, maskRom.UsingDefaultUARTPins == OptionSwitch.ENABLE ? 1u : 0u);

            h.Set(i2CPinsReg, maskRom.UsingDefaultI2CPins == OptionSwitch.ENABLE ? 1u : 0u);

            h.Set(pwmDeadbandPairReg, maskRom.UsingDefaultPwmDeadbandPair == OptionSwitch.ENABLE ? 0u : 1u);

            h.Set(fullBridgePairReg, maskRom.UsingDefaultFullBridgePair == OptionSwitch.ENABLE ? 1u : 0u);

            // These fields get constants that do not depend on maskRom. pncksGroup is set as one
            // group value, 7.
            h.Set(uartBaudozPadenReg, 0);

            h.Set(tmwClrINTReg, 0);

            h.Set(pncksGroup, 7);

            h.Set(uartClockSourceReg, 0);

            h.Set(prdReg, 1);

            h.Set(brownOutReset16BitReg, 0);

            h.Set(freezeOptionReg, 0);

            h.Set(adenReg, 0);

            // For NY8F2481 only, six more fields are cleared. For other ids they keep the common
            // generator's values.
            if (new MaskRomId[] { MaskRomId.NY8F2481 }.Any(body => body == maskRom.Id))
            {
                h.Set(iopSavingReg, 0);
                h.Set(tactvReg, 0);
                h.Set(mtpReadInsertDel1Reg, 0);
                h.Set(ud2LDReg, 0);
                h.Set(tmT2EqualReg, 0);
                h.Set(finishWriteEEPROMIntReg, 0);
            }

            return h.ToBytes();
        }

        /// <summary>
        /// Decodes an NY8BM84A config block read from br. NY8CommonItemsReader returns the helper
        /// that holds the read fields. Nothing is returned: every decoded value is written to
        /// _ny8MaskRom, and pins are fetched by name from that same object.
        /// </summary>
        private void NY8BM84ACbFileReader(System.IO.BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper h = NY8CommonItemsReader(br, config);

            // Start-up time decoding: 6, 5, 4 and 0 map back to Ms4_5, Ms72, Ms288 and Ms0_14. Any
            // other value maps to Ms18, including 7 and, for example, 3.
            switch (h.Get(startUpTimeM84AReg))
            {
                case 6:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms4_5;
                    break;

                case 5:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms72;
                    break;

                case 4:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms288;
                    break;

                case 0:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms0_14;
                    break;

                default:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms18;
                    break;
            }

            IrcFrequencyReader(h);

            InstructionClockOutputPositiveEnableReader(h);

            // IVRC decoding for 0 to 3. A value above 3 shares case 2 and yields FREQ_20_8.
            switch (h.Get(iVrcFreqSelectReg))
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

            NY8BM84ASinkReader(h);

            ComparatorInputReader(h, portBAnalogInputM84ARegGroup, true);

            IrcFreq oscFrequency = GetOscFrequency();

            // For the three listed ids the raw LVR value is masked with 0x7F before the table
            // lookup, so raw 0x85 is looked up as 0x05. For other ids the whole value is cast to
            // byte.
            if (new MaskRomId[] { MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481 }.Any(body => body == _ny8MaskRom.Id))
            {
                _ny8MaskRom.LvrVoltage = new NY8BF2481LvrList().GetLvrVoltageType((byte)(h.Get(lvrRegGroup[1]) & 0x7F), oscFrequency, _ny8MaskRom.InstructionClock);
            }
            else
            {
                _ny8MaskRom.LvrVoltage = new NY8BM62DLvrList().GetLvrVoltageType((byte)h.Get(lvrRegGroup[1]), oscFrequency, _ny8MaskRom.InstructionClock);
            }

            InputVoltageLevelReader(h, schmittM84AReg);

            LvrHaltModeReader(h);

            _ny8MaskRom.IspFunciton = h.Get(ispReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // PwmMappingBody is decoded here, before the pin steps below that test it.
            _ny8MaskRom.PwmMappingBody = h.Get(m62DPadReg) == 1 ? MaskRomId.NY8BM62D : MaskRomId.NY8BE64A;

            // Local variable names are reused across groups and do not name the pin they hold; the
            // string passed to GetPinSettingByName does. Each pair takes opposite states from one
            // select field, and a missing pin is skipped.
            NY8MicronPin PB1Pin = GetPinSettingByName("PA.0", _ny8MaskRom);
            NY8MicronPin PB2Pin = GetPinSettingByName("PB.1", _ny8MaskRom);

            if(!(PB1Pin is null))
            {
                PB1Pin.ExVHRef = h.Get(exVHRefReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB2Pin is null))
            {
                PB2Pin.ExVHRef = h.Get(exVHRefReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            NY8MicronPin PA2Pin = GetPinSettingByName("PA.2", _ny8MaskRom);
            NY8MicronPin PA1Pin = GetPinSettingByName("PA.1", _ny8MaskRom);

            if (!(PA2Pin is null))
            {
                PA2Pin.ExtClkInput = h.Get(extClkinputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PA1Pin is null))
            {
                PA1Pin.ExtClkInput = h.Get(extClkinputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            NY8MicronPin PA3Pin = GetPinSettingByName("PA.3", _ny8MaskRom); ;
            NY8MicronPin PC3Pin = GetPinSettingByName("PB.1", _ny8MaskRom); ;

            if (!(PA3Pin is null))
            {
                PA3Pin.IrTx = h.Get(irOutputPinTE64AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PC3Pin is null))
            {
                PC3Pin.IrTx = h.Get(irOutputPinTE64AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            NY8MicronPin PA5Pin = GetPinSettingByName("PA.4", _ny8MaskRom);
            NY8MicronPin PB4Pin = GetPinSettingByName("PB.4", _ny8MaskRom);
            NY8MicronPin PB0Pin = GetPinSettingByName("PB.0", _ny8MaskRom);

            // INT0 decoding: 0 enables PB.4. A value of 1 enables PA.4 only under NY8BE64A and
            // PB.0 only under NY8BM62D, which is why PwmMappingBody must already be decoded.
            if (!(PA5Pin is null))
            {
                PA5Pin.ExtIntInput = _ny8MaskRom.PwmMappingBody == MaskRomId.NY8BE64A && h.Get(int0inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB4Pin is null))
            {
                PB4Pin.ExtIntInput = h.Get(int0inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB0Pin is null))
            {
                PB0Pin.ExtIntInput = _ny8MaskRom.PwmMappingBody == MaskRomId.NY8BM62D && h.Get(int0inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // INT1 decoding: 1 enables PA.3 and 0 enables PB.1. INT2 decoding follows: 1 enables
            // PA.5.
            PA5Pin = GetPinSettingByName("PA.3", _ny8MaskRom);
            PB4Pin = GetPinSettingByName("PB.1", _ny8MaskRom);

            if (!(PA5Pin is null))
            {
                PA5Pin.ExtIntInput = h.Get(int1inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB4Pin is null))
            {
                PB4Pin.ExtIntInput = h.Get(int1inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            NY8MicronPin PB2Pin1 = GetPinSettingByName("PA.5", _ny8MaskRom);

            if (!(PB2Pin1 is null))
            {
                PB2Pin1.ExtIntInput = h.Get(int2inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // PWM1 decoding: 3 enables PA.5, 2 enables PA.3, 1 enables PB.1 and 0 enables PB.5.
            // Every existing pin is written, so at most one of the four ends up enabled.
            PB2Pin1 = GetPinSettingByName("PA.5", _ny8MaskRom);
            PA5Pin = GetPinSettingByName("PA.3", _ny8MaskRom);
            PB4Pin = GetPinSettingByName("PB.1", _ny8MaskRom);
            NY8MicronPin PC5Pin = GetPinSettingByName("PB.5", _ny8MaskRom);

            if (!(PB2Pin1 is null))
            {
                PB2Pin1.PwmOutput = h.Get(pwm1OutputM84AReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PA5Pin is null))
            {
                PA5Pin.PwmOutput = h.Get(pwm1OutputM84AReg) == 2 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB4Pin is null))
            {
                PB4Pin.PwmOutput = h.Get(pwm1OutputM84AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PC5Pin is null))
            {
                PC5Pin.PwmOutput = h.Get(pwm1OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // PWM2 decoding: 3 enables PA.7, 2 enables PB.7 and 0 enables PB.4. Value 1 enables
            // PB.3 under NY8BE64A or PA.4 under NY8BM62D, and the other of those two is written as
            // DISABLE.
            PB2Pin1 = GetPinSettingByName("PA.7", _ny8MaskRom);
            PC5Pin = GetPinSettingByName("PB.7", _ny8MaskRom);
            PB4Pin = GetPinSettingByName("PB.3", _ny8MaskRom);
            PA5Pin = GetPinSettingByName("PB.4", _ny8MaskRom);
            NY8MicronPin PC2Pin2 = GetPinSettingByName("PA.4", _ny8MaskRom);

            if (!(PB2Pin1 is null))
            {
                PB2Pin1.PwmOutput = h.Get(pwm2OutputM84AReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PC5Pin is null))
            {
                PC5Pin.PwmOutput = h.Get(pwm2OutputM84AReg) == 2 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB4Pin is null))
            {
                PB4Pin.PwmOutput = _ny8MaskRom.PwmMappingBody == MaskRomId.NY8BE64A && h.Get(pwm2OutputM84AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PA5Pin is null))
            {
                PA5Pin.PwmOutput = h.Get(pwm2OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PC2Pin2 is null))
            {
                PC2Pin2.PwmOutput = _ny8MaskRom.PwmMappingBody == MaskRomId.NY8BM62D && h.Get(pwm2OutputM84AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // PWM3 decoding: 3 enables PB.0, 2 enables PB.6, 1 enables PA.2 and 0 enables PA.6.
            NY8MicronPin PB2Pin2 = GetPinSettingByName("PB.0", _ny8MaskRom);
            NY8MicronPin PC2Pin = GetPinSettingByName("PB.6", _ny8MaskRom);
            PB0Pin = GetPinSettingByName("PA.2", _ny8MaskRom);
            PA5Pin = GetPinSettingByName("PA.6", _ny8MaskRom);

            if (!(PB2Pin2 is null))
            {
                PB2Pin2.PwmOutput = h.Get(pwm3OutputM84AReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PC2Pin is null))
            {
                PC2Pin.PwmOutput = h.Get(pwm3OutputM84AReg) == 2 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB0Pin is null))
            {
                PB0Pin.PwmOutput = h.Get(pwm3OutputM84AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PA5Pin is null))
            {
                PA5Pin.PwmOutput = h.Get(pwm3OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // PWM4 decoding: 3 enables PC.1, 2 enables PA.1 and 0 enables PC.3. Value 1 is shared
            // by PA.4 and PB.3, depending on the body.
            PB2Pin2 = GetPinSettingByName("PC.1", _ny8MaskRom);
            PC2Pin = GetPinSettingByName("PA.1", _ny8MaskRom);
            PB0Pin = GetPinSettingByName("PA.4", _ny8MaskRom);
            PA5Pin = GetPinSettingByName("PC.3", _ny8MaskRom);
            NY8MicronPin PA2Pin2 = GetPinSettingByName("PB.3", _ny8MaskRom);

            if (!(PB2Pin2 is null))
            {
                PB2Pin2.PwmOutput = h.Get(pwm4OutputM84AReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PC2Pin is null))
            {
                PC2Pin.PwmOutput = h.Get(pwm4OutputM84AReg) == 2 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // PA.4 and PB.3 were already written by the PWM2 decode. The comparison with 0 lets
            // this step rewrite them only while their PwmOutput holds OptionSwitch's zero value.
            if (!(PB0Pin is null) && PB0Pin.PwmOutput == 0)
            {
                PB0Pin.PwmOutput = _ny8MaskRom.PwmMappingBody == MaskRomId.NY8BE64A && h.Get(pwm4OutputM84AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PA5Pin is null))
            {
                PA5Pin.PwmOutput = h.Get(pwm4OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PA2Pin2 is null) && PA2Pin2.PwmOutput == 0)
            {
                PA2Pin2.PwmOutput = _ny8MaskRom.PwmMappingBody == MaskRomId.NY8BM62D && h.Get(pwm4OutputM84AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            PB2Pin1 = GetPinSettingByName("PA.0", _ny8MaskRom);
            PC2Pin = GetPinSettingByName("PC.2", _ny8MaskRom);
            PB2Pin2 = GetPinSettingByName("PC.0", _ny8MaskRom);
            PC5Pin = GetPinSettingByName("PB.2", _ny8MaskRom);
            PB4Pin = GetPinSettingByName("PC.5", _ny8MaskRom);
            // pcPwm5Reg is read once and used only for PWM5 select value 2. With any pcPwm5Reg
            // value other than 0 or 1, neither PC.2 nor PC.5 is enabled.
            uint PA6Pip = h.Get(pcPwm5Reg);

            // PWM5 decoding: 3 enables PA.0, 1 enables PC.0 and 0 enables PB.2. Value 2 is split
            // between PC.2 and PC.5 by pcPwm5Reg.
            if (!(PB2Pin1 is null))
            {
                PB2Pin1.PwmOutput = h.Get(pwm5OutputM84AReg) == 3 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PC2Pin is null))
            {
                PC2Pin.PwmOutput = h.Get(pwm5OutputM84AReg) == 2 && PA6Pip == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB4Pin is null))
            {
                PB4Pin.PwmOutput = h.Get(pwm5OutputM84AReg) == 2 && PA6Pip == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PB2Pin2 is null))
            {
                PB2Pin2.PwmOutput = h.Get(pwm5OutputM84AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if (!(PC5Pin is null))
            {
                PC5Pin.PwmOutput = h.Get(pwm5OutputM84AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // The write mode is decoded even when the chip has no EEPROM. 0 gives Direct and any
            // other value gives Indirect.
            _ny8MaskRom.EEPROMWriteMode = h.Get(eePROMWriteModeTE64AReg) == 0 ? EEPROMWriteMode.Direct : EEPROMWriteMode.Indirect;

            // Each option is compared against a single value, so any other value yields the
            // opposite state. For example, compilerOptionReg 0 or 2 both decode as ENABLE.
            _ny8MaskRom.UsingQuanenoCompiler = h.Get(compilerOptionReg) == 1 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            _ny8MaskRom.UsingDefaultComparatorPad = h.Get(cmpPad0SelectReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            _ny8MaskRom.UsingDefaultUARTPins = h.Get(uartPinsReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            _ny8MaskRom.UsingDefaultI2CPins = h.Get(i2CPinsReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            _ny8MaskRom.UsingDefaultPwmDeadbandPair = h.Get(pwmDeadbandPairReg) == 1 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            _ny8MaskRom.UsingDefaultFullBridgePair = h.Get(fullBridgePairReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            // IrCurrect is not stored in this block and is always reset to NORMAL.
            _ny8MaskRom.IrCurrect = PwmCurrent.NORMAL;
        }
    }
}
