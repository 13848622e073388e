/*
 * Converts NY8 configuration blocks in both directions: readers turn a stored register image into
 * settings on the shared _ny8MaskRom field, and generators turn an NY8MaskRom into a register
 * image. Each reader starts from NY8CommonItemsReader, which consumes the BinaryReader and returns
 * a register helper, then runs feature readers that write into _ny8MaskRom. Each generator starts
 * from NY8CommonItemsGenerator(maskRom), sets feature and fixed registers, and ends with
 * ToBytes(). The LVR step comes after the IRC frequency and instruction-clock steps, and it passes
 * oscFreq and the instruction clock to a per-variant LVR list. Many pin functions are stored as a
 * selector that routes a function to one of two pins, so a reader marks one pin of the pair
 * enabled and the other disabled.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Quaneno.Core
{
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// Fills _ny8MaskRom from a BE62D block. The pin assignments below call GetPinSettingByName
        /// without null checks, so every pin named here must exist in _ny8MaskRom.
        /// </summary>
        private void NY8BE62DCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            // This call must come first: it consumes br and returns the helper that every later
            // Get reads from.
            var registerHelper = NY8CommonItemsReader(br, config);

            IrcFrequencyWithDividerReader(registerHelper);
            InstructionClockOutputPositiveEnableReader(registerHelper);
            // No port C large-sink group is given for this variant, while the 071A and 072A
            // readers pass portCLargeSinkRegGroup.
            LargeSinkReader(registerHelper, null);
            // This reader uses portBAnalogInput62ARegGroup, while the M62D reader and generator
            // use portBAnalogInputRegGroup_M62D.
            ComparatorInputReader(registerHelper, portBAnalogInput62ARegGroup, false);
            SmallSinkReader(registerHelper);

            // GetOscFrequency takes no arguments, so it works from converter state; it is called
            // only after the IRC frequency and clock readers have run.
            var oscFreq = GetOscFrequency();

            // The LVR code is held in lvrRegGroup[1] and cast to byte before lookup. The lookup
            // also takes oscFreq and the instruction clock, which is why it follows the frequency
            // and clock readers.
            _ny8MaskRom.LvrVoltage = new NY8BE62DLvrList().GetLvrVoltageType((byte)registerHelper.Get(lvrRegGroup[1]),
                oscFreq,
                _ny8MaskRom.InstructionClock);
            InputVoltageLevelReader(registerHelper, schmitt8BM72Reg);
            LvrHaltModeReader(registerHelper);

            // exVHRefReg acts as a pin selector: 1 gives PA.0 ENABLE and PB.1 DISABLE, 0 gives the
            // reverse, and any other value leaves both disabled. The same two-pin pattern repeats
            // for the PWM, interrupt, external-clock and IR selectors below.
            GetPinSettingByName("PA.0", _ny8MaskRom).ExVHRef = registerHelper.Get(exVHRefReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PB.1", _ny8MaskRom).ExVHRef = registerHelper.Get(exVHRefReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // PB.1 belongs to several pairs (ExVHRef, PWM1, INT1, IR). Each function is held in
            // its own property, so enabling one function on PB.1 does not clear the others.
            GetPinSettingByName("PB.1", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm1OutputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PB.4", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm1OutputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // PWM2 and PWM3 use the E62D selector registers. For example, pwm2OutputPinRegE62D = 0
            // gives PA.4 DISABLE and PB.5 ENABLE.
            GetPinSettingByName("PA.4", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm2OutputPinRegE62D) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PB.5", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm2OutputPinRegE62D) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            GetPinSettingByName("PA.2", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm3OutputPinRegE62D) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PA.7", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm3OutputPinRegE62D) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // PB.5 appears in both the PWM2 pair and the INT0 pair, in separate properties.
            GetPinSettingByName("PB.5", _ny8MaskRom).ExtIntInput = registerHelper.Get(int0inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PB.0", _ny8MaskRom).ExtIntInput = registerHelper.Get(int0inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            GetPinSettingByName("PA.3", _ny8MaskRom).ExtIntInput = registerHelper.Get(int1inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PB.1", _ny8MaskRom).ExtIntInput = registerHelper.Get(int1inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // INT2 has only one candidate pin, so a 0 leaves PA.5 disabled and no other pin
            // enabled. The generators match this by writing 1 for an enabled PA.5, the reverse of
            // the other interrupt selectors.
            GetPinSettingByName("PA.5", _ny8MaskRom).ExtIntInput = registerHelper.Get(int2inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            GetPinSettingByName("PA.2", _ny8MaskRom).ExtClkInput = registerHelper.Get(extClkinputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PA.1", _ny8MaskRom).ExtClkInput = registerHelper.Get(extClkinputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // 0 selects PB.1 and 1 selects PA.3. This is the same choice the generators encode
            // when they write 1 only for an enabled IrTx on PA.3.
            GetPinSettingByName("PB.1", _ny8MaskRom).IrTx = registerHelper.Get(irOutputPinTE64AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PA.3", _ny8MaskRom).IrTx = registerHelper.Get(irOutputPinTE64AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // IR current is not read from any register in this path; it is always reset to NORMAL.
            _ny8MaskRom.IrCurrect = PwmCurrent.NORMAL;

            // The polarity is inverted: a stored 0 means writes are enabled, and any other value
            // means disabled.
            _ny8MaskRom.EEPROMWriteMode = registerHelper.Get(eePROMWriteModeReg) == 0 ? EEPROMWriteMode.Enable : EEPROMWriteMode.Disable;
        }

        /// <summary>
        /// Builds the M62D block from maskRom. Each step overwrites specific registers in the
        /// helper, so when two steps touch the same register the later one wins. That ordering is
        /// what the NY8B062F branch, the fixed values and the vbgToAdc13 choice below rely on.
        /// </summary>
        private byte[] NY8BM62DCbFileGenerator(NY8MaskRom maskRom)
        {
            var registerHelper = NY8CommonItemsGenerator(maskRom);

            // The M62D-specific IRC encoder; the reader decodes it with IrcFrequencyReader_M62D.
            IrcFrequencyGenerator_M62D(maskRom, registerHelper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, registerHelper);
            LargeSinkGenerator(registerHelper, maskRom, (Register[])null);
            ComparatorInputGenerator(registerHelper, maskRom, portBAnalogInputRegGroup_M62D, false);
            // These flags differ from the BM72A generator, which passes true, true.
            SmallSinkGenerator(registerHelper, maskRom, true, false);

            var oscFreq = GetOscFrequency();
            // The value stored in lvrRegGroup[1] depends on the requested LvrVoltage, oscFreq and
            // the instruction clock. The reader decodes the same register with the same
            // NY8BM62DLvrList type.
            registerHelper.Set(lvrRegGroup[1], (uint)new NY8BM62DLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));
            InputVoltageLevelGenerator(registerHelper, maskRom, schmitt8BM72Reg);
            // The port B trigger level is always written as 3 for this variant, whatever maskRom
            // holds; the reader does not decode it.
            registerHelper.Set(triggerLevelPBReg, 3);
            LvrHaltModeGenerator(registerHelper, maskRom);
            // bodySelReg records the PWM pin mapping: 1 for NY8B062F, 0 otherwise. The reader
            // turns 0 back into NY8B062D and anything else into NY8B062F, so any other
            // PwmMappingBody reads back as NY8B062D.
            registerHelper.Set(bodySelReg, (uint)(maskRom.PwmMappingBody == MaskRomId.NY8B062F ? 1 : 0));


            // Under the NY8B062F mapping, the interrupt and external-clock selectors are forced to
            // 0. The PWM selectors are derived from the combination of PA.3, PA.4, PA.7 and PB.2,
            // and these four settings are dereferenced without null checks.
            if (maskRom.PwmMappingBody == MaskRomId.NY8B062F)
            {
                registerHelper.Set(int0inputPinReg, 0);
                registerHelper.Set(int1inputPinReg, 0);
                registerHelper.Set(int2inputPinReg, 0);
                registerHelper.Set(extClkinputPinReg, 0);

                var pa3OutputEnable = GetPinSettingByName("PA.3", maskRom);
                var pa4OutputEnable = GetPinSettingByName("PA.4", maskRom);
                var pa7OutputEnable = GetPinSettingByName("PA.7", maskRom);
                var pb2OutputEnable = GetPinSettingByName("PB.2", maskRom);

                // PA.4 block. With PA.3 also enabled, the selectors pwm1..pwm4 become 0,1,0,1;
                // with PA.7 they become 1,1,1,1; otherwise 1,1,0,1. PA.3 takes precedence over
                // PA.7 when both are set.
                if (pa4OutputEnable.PwmOutput == OptionSwitch.ENABLE)
                {
                    if (pa3OutputEnable.PwmOutput == OptionSwitch.ENABLE)
                    {
                        registerHelper.Set(pwm1OutputPinReg, 0);
                        registerHelper.Set(pwm2OutputPinRegE62D, 1);
                        registerHelper.Set(pwm3OutputPinRegE62D, 0);
                        registerHelper.Set(pwm4OutputPinReg, 1);
                    }
                    else if (pa7OutputEnable.PwmOutput == OptionSwitch.ENABLE)
                    {
                        registerHelper.Set(pwm1OutputPinReg, 1);
                        registerHelper.Set(pwm2OutputPinRegE62D, 1);
                        registerHelper.Set(pwm3OutputPinRegE62D, 1);
                        registerHelper.Set(pwm4OutputPinReg, 1);
                    }
                    else
                    {
                        registerHelper.Set(pwm1OutputPinReg, 1);
                        registerHelper.Set(pwm2OutputPinRegE62D, 1);
                        registerHelper.Set(pwm3OutputPinRegE62D, 0);
                        registerHelper.Set(pwm4OutputPinReg, 1);
                    }
                }
                // The PB.2 block runs after the PA.4 block and writes all four selectors, so if
                // PA.4 and PB.2 are both enabled, PB.2's values win. If neither is enabled, none
                // of the four selectors is written here and they keep their earlier values.
                if (pb2OutputEnable.PwmOutput == OptionSwitch.ENABLE)
                {
                    if (pa3OutputEnable.PwmOutput == OptionSwitch.ENABLE)
                    {
                        // Trace with PB.2 and PA.3: all zeros. The reader sees pwm1 = pwm3 = 0
                        // (PA.3 enabled) and pwm2 = 0 (PB.2 enabled, PA.4 disabled).
                        registerHelper.Set(pwm1OutputPinReg, 0);
                        registerHelper.Set(pwm2OutputPinRegE62D, 0);
                        registerHelper.Set(pwm3OutputPinRegE62D, 0);
                        registerHelper.Set(pwm4OutputPinReg, 0);
                    }
                    else if (pa7OutputEnable.PwmOutput == OptionSwitch.ENABLE)
                    {
                        // PB.2 with PA.7 gives 1,0,1,0, which reads back as PA.7 enabled because
                        // pwm1 = pwm3 = 1. pwm4OutputPinReg is written but not decoded by the
                        // reader.
                        registerHelper.Set(pwm1OutputPinReg, 1);
                        registerHelper.Set(pwm2OutputPinRegE62D, 0);
                        registerHelper.Set(pwm3OutputPinRegE62D, 1);
                        registerHelper.Set(pwm4OutputPinReg, 0);
                    }
                    else
                    {
                        registerHelper.Set(pwm1OutputPinReg, 1);
                        registerHelper.Set(pwm2OutputPinRegE62D, 0);
                        registerHelper.Set(pwm3OutputPinRegE62D, 0);
                        registerHelper.Set(pwm4OutputPinReg, 0);
                    }
                }

            }
            else
            {
                // Default mapping: each selector is written as 0 when the second pin of its reader
                // pair is enabled and 1 otherwise, matching the reader, where 0 enables that pin.
                // A null pin setting skips its register, leaving whatever earlier steps wrote.
                var exVHRefEnable = GetPinSettingByName("PB.1", maskRom);
                if (exVHRefEnable != null)
                {
                    registerHelper.Set(exVHRefReg, (uint)(exVHRefEnable.ExVHRef == OptionSwitch.ENABLE ? 0 : 1));
                }
                var pwm1Enable = GetPinSettingByName("PB.4", maskRom);
                if (pwm1Enable != null)
                {
                    // For example, PWM enabled on PB.4 writes 0, which the reader decodes as PB.4
                    // ENABLE and PB.1 DISABLE. Only PB.4 is consulted here; PB.1's PwmOutput does
                    // not affect the value.
                    registerHelper.Set(pwm1OutputPinReg, (uint)(pwm1Enable.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
                }
                var pwm2Enable = GetPinSettingByName("PB.5", maskRom);
                if (pwm2Enable != null)
                {
                    registerHelper.Set(pwm2OutputPinRegE62D, (uint)(pwm2Enable.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
                }
                var pwm3Enable = GetPinSettingByName("PA.7", maskRom);
                if (pwm3Enable != null)
                {
                    registerHelper.Set(pwm3OutputPinRegE62D, (uint)(pwm3Enable.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
                }

                var int0Enable = GetPinSettingByName("PB.0", maskRom);
                if (int0Enable != null)
                {
                    registerHelper.Set(int0inputPinReg, (uint)(int0Enable.ExtIntInput == OptionSwitch.ENABLE ? 0 : 1));
                }
                var int1Enable = GetPinSettingByName("PB.1", maskRom);
                if (int1Enable != null)
                {
                    registerHelper.Set(int1inputPinReg, (uint)(int1Enable.ExtIntInput == OptionSwitch.ENABLE ? 0 : 1));
                }
                var int2Enable = GetPinSettingByName("PA.5", maskRom);
                if (int2Enable != null)
                {
                    // INT2 writes 1 when PA.5 is enabled, because the reader treats 1 as PA.5
                    // enabled and has no alternative pin.
                    registerHelper.Set(int2inputPinReg, (uint)(int2Enable.ExtIntInput == OptionSwitch.ENABLE ? 1 : 0));
                }

                var extClkEnable = GetPinSettingByName("PA.1", maskRom);
                if (extClkEnable != null)
                {
                    registerHelper.Set(extClkinputPinReg, (uint)(extClkEnable.ExtClkInput == OptionSwitch.ENABLE ? 0 : 1));
                }
            }


            // This sits outside both mapping branches, so it is written for either mapping. It
            // writes 1 when PA.3 has IrTx enabled and 0 otherwise, and the reader decodes 0 as
            // PB.1.
            var irOutputEnable = GetPinSettingByName("PA.3", maskRom);
            if (irOutputEnable != null)
            {
                registerHelper.Set(irOutputPinTE64AReg, (uint)(irOutputEnable.IrTx == OptionSwitch.ENABLE ? 1 : 0));
            }

            // Any LXtalCurrentEnhance value other than Disable writes 1.
            registerHelper.Set(lXtalCurrentEnhanceReg, (uint)(maskRom.LXtalCurrentEnhance == LXtalCurrentEnhance.Disable ? 0 : 1));


            // Mapping-dependent fixed options. NY8B062F gets pa5OD 1 with the IHRC adjust, timer
            // IHRC input and no-stop bits cleared; the other mapping gets the reverse. pncksGroup
            // is cleared only for NY8B062F; otherwise it keeps its earlier value.
            if (maskRom.PwmMappingBody == MaskRomId.NY8B062F)
            {
                registerHelper.Set(pa5ODReg, 1);
                registerHelper.Set(iHrcFreqAdjustOnOffReg, 0);
                registerHelper.Set(pncksGroup, 0);
                registerHelper.Set(timer1IHRCInputReg, 0);
                registerHelper.Set(timer4IHRCInputReg, 0);
                registerHelper.Set(timer5IHRCInputReg, 0);
                registerHelper.Set(tmrNoStopReg, 0);
            }
            else
            {
                registerHelper.Set(pa5ODReg, 0);
                registerHelper.Set(iHrcFreqAdjustOnOffReg, 1);
                registerHelper.Set(timer1IHRCInputReg, 1);
                registerHelper.Set(timer4IHRCInputReg, 1);
                registerHelper.Set(timer5IHRCInputReg, 1);
                registerHelper.Set(tmrNoStopReg, 1);
            }


            // These registers are cleared for every block, regardless of maskRom content.
            registerHelper.Set(iHrcFreqAdjustReg, 0);
            registerHelper.Set(pwmDutyUpdateReg, 0);
            registerHelper.Set(daaoptRegE62D, 0);
            registerHelper.Set(freezeOptionReg, 0);
            registerHelper.Set(adcEnableReg, 0);
            // LDO enable is 0 only when maskRom.Id itself is NY8BM61D; a NY8BM61D entry in the
            // history alone does not clear it.
            registerHelper.Set(ldoEnableReg, (uint)(maskRom.Id == MaskRomId.NY8BM61D ? 0 : 1));
            // The value is 1 when Id is NY8BM61D or when Item1 of the last CompatibleBodyHistory
            // entry is NY8BM61D. The Count != 0 test must come first so that an empty history
            // never indexes element -1. The one-element array with Any acts as an equality test,
            // and adding IDs to it widens the match.
            if (maskRom.Id == MaskRomId.NY8BM61D
                || (maskRom.CompatibleBodyHistory.Count != 0
                    && (new[] { MaskRomId.NY8BM61D }).Any((body) => body == maskRom.CompatibleBodyHistory[maskRom.CompatibleBodyHistory.Count - 1].Item1)))
            {
                registerHelper.Set(vbgToAdc13Reg, 1);
            }
            else
            {
                registerHelper.Set(vbgToAdc13Reg, 0);
            }

            return registerHelper.ToBytes();
        }

        /// <summary>
        /// Decodes an M62D block. It reads bodySelReg into PwmMappingBody first, then decodes the
        /// pin selectors with the layout that mapping implies. The common steps and LVR lookup
        /// mirror NY8BM62DCbFileGenerator.
        /// </summary>
        private void NY8BM62DCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var registerHelper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader_M62D(registerHelper);
            InstructionClockOutputPositiveEnableReader(registerHelper);
            LargeSinkReader(registerHelper, null);
            ComparatorInputReader(registerHelper, portBAnalogInputRegGroup_M62D, false);
            SmallSinkReader(registerHelper);

            var oscFreq = GetOscFrequency();

            _ny8MaskRom.LvrVoltage = new NY8BM62DLvrList().GetLvrVoltageType((byte)registerHelper.Get(lvrRegGroup[1]),
                oscFreq,
                _ny8MaskRom.InstructionClock);
            InputVoltageLevelReader(registerHelper, schmitt8BM72Reg);
            LvrHaltModeReader(registerHelper);

            // This must be decoded before the pin selectors, because the same pwm1..pwm3 registers
            // mean different pins under each mapping.
            _ny8MaskRom.PwmMappingBody = registerHelper.Get(bodySelReg) == 0 ? MaskRomId.NY8B062D : MaskRomId.NY8B062F;

            if (_ny8MaskRom.PwmMappingBody == MaskRomId.NY8B062F)
            {
                // Trace: pwm1=1, pwm2=1, pwm3=1 gives PA.4 and PA.7 enabled, PA.3 and PB.2
                // disabled. PA.4 and PB.2 always come out complementary because both test pwm2.
                // pwm1=1 with pwm3=0 enables neither PA.3 nor PA.7, which is what the generator
                // writes when only PA.4 or PB.2 is on.
                var pwm1 = registerHelper.Get(pwm1OutputPinReg);
                var pwm2 = registerHelper.Get(pwm2OutputPinRegE62D);
                var pwm3 = registerHelper.Get(pwm3OutputPinRegE62D);
                GetPinSettingByName("PA.3", _ny8MaskRom).PwmOutput = (pwm1 == 0 && pwm3 == 0) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PA.4", _ny8MaskRom).PwmOutput = pwm2 == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PA.7", _ny8MaskRom).PwmOutput = (pwm1 == 1 && pwm3 == 1) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PB.2", _ny8MaskRom).PwmOutput = pwm2 == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
            else
            {
                // The default mapping uses the same pairs and polarities as NY8BE62DCbFileReader.
                GetPinSettingByName("PA.0", _ny8MaskRom).ExVHRef = registerHelper.Get(exVHRefReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PB.1", _ny8MaskRom).ExVHRef = registerHelper.Get(exVHRefReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                GetPinSettingByName("PB.1", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm1OutputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PB.4", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm1OutputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                GetPinSettingByName("PA.4", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm2OutputPinRegE62D) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PB.5", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm2OutputPinRegE62D) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                GetPinSettingByName("PA.2", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm3OutputPinRegE62D) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PA.7", _ny8MaskRom).PwmOutput = registerHelper.Get(pwm3OutputPinRegE62D) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                GetPinSettingByName("PB.5", _ny8MaskRom).ExtIntInput = registerHelper.Get(int0inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PB.0", _ny8MaskRom).ExtIntInput = registerHelper.Get(int0inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                GetPinSettingByName("PA.3", _ny8MaskRom).ExtIntInput = registerHelper.Get(int1inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PB.1", _ny8MaskRom).ExtIntInput = registerHelper.Get(int1inputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                GetPinSettingByName("PA.5", _ny8MaskRom).ExtIntInput = registerHelper.Get(int2inputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                GetPinSettingByName("PA.2", _ny8MaskRom).ExtClkInput = registerHelper.Get(extClkinputPinReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                GetPinSettingByName("PA.1", _ny8MaskRom).ExtClkInput = registerHelper.Get(extClkinputPinReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                // IR current is reset to NORMAL only in this branch; under NY8B062F, IrCurrect
                // keeps whatever value it had.
                _ny8MaskRom.IrCurrect = PwmCurrent.NORMAL;
            }

            // IR pins are decoded for both mappings, matching the generator, which writes
            // irOutputPinTE64AReg outside its mapping branches.
            GetPinSettingByName("PB.1", _ny8MaskRom).IrTx = registerHelper.Get(irOutputPinTE64AReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            GetPinSettingByName("PA.3", _ny8MaskRom).IrTx = registerHelper.Get(irOutputPinTE64AReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }

        /// <summary>
        /// Builds the 071A block. It starts with common items, then IRC frequency without divider,
        /// port A pull-high, port C large sink, constant sink and comparator inputs. It then writes
        /// the LVR code from NY8B071ALvrList and a set of fixed registers. Unlike the 072A
        /// generator, it writes no LVR halt mode or trim registers, and pdfinenReg is 0.
        /// </summary>
        private byte[] NY8B071ACbFileGenerator(NY8MaskRom maskRom)
        {
            var registerHelper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, registerHelper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, registerHelper);
            PullHighResistorGenerator(registerHelper, maskRom, portAPullHighReg);
            LargeSinkGenerator(registerHelper, maskRom, portCLargeSinkRegGroup);
            int unsinkedBit;
            ConstantSinkGenerator(registerHelper, maskRom, out unsinkedBit);
            ComparatorInputGenerator(registerHelper, maskRom, portBAnalogInputRegGroup, false);

            var oscFreq = GetOscFrequency();
            registerHelper.Set(lvrRegGroup[1], (uint)new NY8B071ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));
            InputVoltageLevelGenerator(registerHelper, maskRom, null);

            // Fixed values written for every 071A block, independent of maskRom: enableNmorReg and
            // lfxtalSizeReg are 1 and the rest are 0.
            registerHelper.Set(opccReg, 0);
            registerHelper.Set(dumpRomReg, 0);
            registerHelper.Set(enableNmorReg, 1);
            registerHelper.Set(lfxtalSizeReg, 1);
            registerHelper.Set(pdfinenReg, 0);
            registerHelper.Set(unknownReg, 0);
            registerHelper.Set(prdExtReg, 0);
            registerHelper.Set(brownOutResetReg, 0);
            return registerHelper.ToBytes();
        }

        /// <summary>
        /// Decodes a 071A block, calling the matching readers in the same order as the generator.
        /// The fixed registers the generator writes are not decoded.
        /// </summary>
        private void NY8B071ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var registerHelper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(registerHelper);
            InstructionClockOutputPositiveEnableReader(registerHelper);
            PullHighResistorReader(registerHelper, portAPullHighReg);
            LargeSinkReader(registerHelper, portCLargeSinkRegGroup);
            ConstantSinkReader(registerHelper);
            ComparatorInputReader(registerHelper, portBAnalogInputRegGroup, false);

            var oscFreq = GetOscFrequency();

            // Uses the same NY8B071ALvrList type as the generator, after GetOscFrequency.
            _ny8MaskRom.LvrVoltage = new NY8B071ALvrList().GetLvrVoltageType((byte)registerHelper.Get(lvrRegGroup[1]), oscFreq, _ny8MaskRom.InstructionClock);
            InputVoltageLevelReader(registerHelper, null);
        }

        /// <summary>
        /// Follows the same sequence as the 071A generator, with these differences: the LVR code
        /// comes from NY8A054ALvrList, LVR halt mode is written, pdfinenReg is 1, and the LDO and
        /// LVR trim registers are filled.
        /// </summary>
        private byte[] NY8B072ACbFileGenerator(NY8MaskRom maskRom)
        {
            var registerHelper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, registerHelper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, registerHelper);
            PullHighResistorGenerator(registerHelper, maskRom, portAPullHighReg);
            LargeSinkGenerator(registerHelper, maskRom, portCLargeSinkRegGroup);
            int unsinkedBit;
            ConstantSinkGenerator(registerHelper, maskRom, out unsinkedBit);
            ComparatorInputGenerator(registerHelper, maskRom, portBAnalogInputRegGroup, false);

            var oscFreq = GetOscFrequency();
            registerHelper.Set(lvrRegGroup[1], (uint)new NY8A054ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));
            LvrHaltModeGenerator(registerHelper, maskRom);
            InputVoltageLevelGenerator(registerHelper, maskRom, null);

            registerHelper.Set(opccReg, 0);
            registerHelper.Set(dumpRomReg, 0);
            registerHelper.Set(enableNmorReg, 1);
            registerHelper.Set(lfxtalSizeReg, 1);
            registerHelper.Set(pdfinenReg, 1);
            registerHelper.Set(unknownReg, 0);
            registerHelper.Set(prdExtReg, 0);
            registerHelper.Set(brownOutResetReg, 0);

            // ldoTrimGroup gets all six low bits set (0b111111 = 63) and lvrTrimReg gets 7; both
            // are fixed for every block.
            registerHelper.Set(ldoTrimGroup, 0b111111);
            registerHelper.Set(lvrTrimReg, 7);
            return registerHelper.ToBytes();
        }

        /// <summary>
        /// Decodes a 072A block. It uses NY8A054ALvrList for the LVR code and reads LVR halt mode,
        /// which the 071A reader does not.
        /// </summary>
        private void NY8B072ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var registerHelper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(registerHelper);
            InstructionClockOutputPositiveEnableReader(registerHelper);
            PullHighResistorReader(registerHelper, portAPullHighReg);
            LargeSinkReader(registerHelper, portCLargeSinkRegGroup);
            ConstantSinkReader(registerHelper);
            ComparatorInputReader(registerHelper, portBAnalogInputRegGroup, false);

            var oscFreq = GetOscFrequency();

            _ny8MaskRom.LvrVoltage = new NY8A054ALvrList().GetLvrVoltageType((byte)registerHelper.Get(lvrRegGroup[1]), oscFreq, _ny8MaskRom.InstructionClock);
            LvrHaltModeReader(registerHelper);
            InputVoltageLevelReader(registerHelper, null);
        }


        /// <summary>
        /// Builds the BM72A block. After the common items it runs the divider IRC generator,
        /// pull-high with portAPullHigh62AReg, and the sink and comparator generators. It then
        /// writes IR current, LVR, pin selectors, body-dependent pad options and ultra-sink
        /// overrides. The PB.4/PB.5 switch and the ultra-sink loops run after the sink and
        /// comparator generators, so their writes replace what those steps put in the same
        /// registers.
        /// </summary>
        private byte[] NY8BM72ACbFileGenerator(NY8MaskRom maskRom)
        {
            var registerHelper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyWithDividerGenerator(maskRom, registerHelper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, registerHelper);
            PullHighResistorGenerator(registerHelper, maskRom, portAPullHigh62AReg);
            LargeSinkGenerator(registerHelper, maskRom, portCLargeSinkRegGroup);
            int unsinkedBit;
            ConstantSinkGenerator(registerHelper, maskRom, out unsinkedBit);
            // The last argument is true here, where the other generators pass false.
            ComparatorInputGenerator(registerHelper, maskRom, portBAnalogInputRegGroup, true);
            SmallSinkGenerator(registerHelper, maskRom, true, true);


            // NORMAL and any value not listed write 0; only LARGE writes 1.
            var irCurrectValue = maskRom.IrCurrect;
            switch (irCurrectValue)
            {
                case PwmCurrent.NORMAL:
                default:
                    registerHelper.Set(irCurrent62AReg, 0);
                    break;
                case PwmCurrent.LARGE:
                    registerHelper.Set(irCurrent62AReg, 1);
                    break;
            }

            var oscFreq = GetOscFrequency();
            registerHelper.Set(lvrRegGroup[1], (uint)new NY8BM72ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));
            InputVoltageLevelGenerator(registerHelper, maskRom, schmitt8BM72Reg);

            // The port B trigger level is fixed at 3, as in the M62D generator.
            registerHelper.Set(triggerLevelPBReg, 3);

            LvrHaltModeGenerator(registerHelper, maskRom);
            // Inverted: enabling the ADC channels at PB.0–PB.5 writes 0.
            registerHelper.Set(portBADCChannelsReg, (uint)(maskRom.ADCChannelAtPB0to5 == OptionSwitch.ENABLE ? 0 : 1));

            // Each pin selector below writes 0 when the named pin has the function enabled and 1
            // otherwise. A selector is skipped when GetPinSettingByName returns null.
            var pwm1Enable = GetPinSettingByName("PB.3", maskRom);
            if (pwm1Enable != null)
            {
                registerHelper.Set(pwm1OutputPinReg, (uint)(pwm1Enable.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
            }
            // The PWM2 selector covers PB.2, PB.5 or neither. PB.2 enabled writes 0 and takes
            // precedence if PB.5 is also on; PB.5 alone writes 1; neither writes 3. The register
            // is written only when both pin settings exist.
            var pwm2Enable = GetPinSettingByName("PB.2", maskRom);
            var pwm4Enable = GetPinSettingByName("PB.5", maskRom);
            if (pwm2Enable != null && pwm4Enable != null)
            {
                if (pwm2Enable.PwmOutput == OptionSwitch.ENABLE)
                {
                    registerHelper.Set(pwm2OutputPinReg, 0);
                }
                else if (pwm4Enable.PwmOutput == OptionSwitch.ENABLE)
                {
                    registerHelper.Set(pwm2OutputPinReg, 1);
                }
                else
                {
                    registerHelper.Set(pwm2OutputPinReg, 3);
                }
            }
            var pwm3Enable = GetPinSettingByName("PA.7", maskRom);
            if (pwm3Enable != null)
            {
                registerHelper.Set(pwm3OutputPinReg, (uint)(pwm3Enable.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
            }
            var int0Enable = GetPinSettingByName("PB.0", maskRom);
            if (int0Enable != null)
            {
                registerHelper.Set(int0inputPinReg, (uint)(int0Enable.ExtIntInput == OptionSwitch.ENABLE ? 0 : 1));
            }
            var int1Enable = GetPinSettingByName("PB.1", maskRom);
            if (int1Enable != null)
            {
                registerHelper.Set(int1inputPinReg, (uint)(int1Enable.ExtIntInput == OptionSwitch.ENABLE ? 0 : 1));
            }
            var int2Enable = GetPinSettingByName("PA.5", maskRom);
            if (int2Enable != null)
            {
                // INT2 uses reversed polarity: 1 when PA.5 is enabled.
                registerHelper.Set(int2inputPinReg, (uint)(int2Enable.ExtIntInput == OptionSwitch.ENABLE ? 1 : 0));
            }

            var extClkEnable = GetPinSettingByName("PA.1", maskRom);
            if (extClkEnable != null)
            {
                registerHelper.Set(extClkinputPinReg, (uint)(extClkEnable.ExtClkInput == OptionSwitch.ENABLE ? 0 : 1));
            }


            // Options that depend on the compatible IC body. NY8B062A/B set comparatorPad to 1,
            // while the listed D/E/F bodies clear bufferSize and comparatorPad; both groups clear
            // the pb67 and pc01 I/O function bits. Any other body leaves these registers as
            // earlier steps set them.
            switch (maskRom.CompatibleIcBody)
            {
                case MaskRomId.NY8B062A:
                case MaskRomId.NY8B062B:
                    registerHelper.Set(comparatorPadReg, 1);
                    registerHelper.Set(pb67IoFunctionReg, 0);
                    registerHelper.Set(pc01IoFunctionReg, 0);
                    break;
                case MaskRomId.NY8B061D:
                case MaskRomId.NY8B062D:
                case MaskRomId.NY8B061E:
                case MaskRomId.NY8B061F:
                case MaskRomId.NY8B062E:
                case MaskRomId.NY8B062F:
                case MaskRomId.NY8B062F1:
                case MaskRomId.NY8B060D:
                case MaskRomId.NY8B060E:
                    registerHelper.Set(bufferSizeReg, 0);
                    registerHelper.Set(comparatorPadReg, 0);
                    registerHelper.Set(pb67IoFunctionReg, 0);
                    registerHelper.Set(pc01IoFunctionReg, 0);
                    break;
                default:
                    break;
            }


            // With the ADC/PWM function at PB.4/PB.5 disabled, their I/O function and
            // analog-input bits are cleared and rcFunc is set (read back as DISABLE); otherwise
            // only rcFunc is cleared.
            switch (maskRom.AdcPwmAtPB45)
            {
                // These writes come after ComparatorInputGenerator, so they replace any PB.4/PB.5
                // analog-input bits it set.
                case OptionSwitch.DISABLE:
                    registerHelper.Set(pb45IoFunctionReg, 0);
                    registerHelper.Set(portBBit4AnalogInputReg, 0);
                    registerHelper.Set(portBBit5AnalogInputReg, 0);
                    registerHelper.Set(rcFuncReg, 1);
                    break;
                default:
                    registerHelper.Set(rcFuncReg, 0);
                    break;
            }

            // Only port A pins that support OUTPUT_ULTRASINK are considered. For each pin with
            // UltraSink enabled, the small-sink bit at index Feet is cleared and the large-sink
            // bit set, overriding the sink generators above. Feet must be a valid index into both
            // groups. Cast throws InvalidCastException when enumerated if any pin is not an
            // NY8MicronPin.
            var ultraSinkMicroPinsAtPortA = maskRom.Pins.Cast<NY8MicronPin>().Where((micromPin) =>
            {
                return (micromPin.Port == MicronPort.PA && micromPin.Supports(MicronPinFunction.OUTPUT_ULTRASINK));
            });
            foreach (var micromPin in ultraSinkMicroPinsAtPortA)
            {
                if (micromPin.UltraSink == OptionSwitch.ENABLE)
                {
                    registerHelper.Set(portASmallSinkRegGroup[micromPin.Feet], 0);
                    registerHelper.Set(portALargeSinkRegGroup[micromPin.Feet], 1);
                }
            }

            // Same override for port B, using the port B sink groups.
            var ultraSinkMicroPinsAtPortB = maskRom.Pins.Cast<NY8MicronPin>().Where((micromPin) =>
            {
                return (micromPin.Port == MicronPort.PB && micromPin.Supports(MicronPinFunction.OUTPUT_ULTRASINK));
            });
            foreach (var micromPin in ultraSinkMicroPinsAtPortB)
            {
                if (micromPin.UltraSink == OptionSwitch.ENABLE)
                {
                    registerHelper.Set(portBSmallSinkRegGroup[micromPin.Feet], 0);
                    registerHelper.Set(portBLargeSinkRegGroup[micromPin.Feet], 1);
                }
            }

            SetISavbAndStaticEn(maskRom, registerHelper);


            // These two registers are forced to 0 after SetISavbAndStaticEn, so whatever that call
            // left in iSavbLReg and staticEnLReg is replaced.
            registerHelper.Set(iSavbLReg, 0);
            registerHelper.Set(staticEnLReg, 0);

            // Fixed read-timing values: eeRdT23H is 0 and eeRdT23L is 1.
            registerHelper.Set(eeRdT23HReg, 0);
            registerHelper.Set(eeRdT23LReg, 1);

            // The freeze option and opcc are cleared for every BM72A block, as in the M62D and
            // 071A/072A generators respectively.
            registerHelper.Set(freezeOptionReg, 0);
            registerHelper.Set(opccReg, 0);



            return registerHelper.ToBytes();
        }

    }
}
