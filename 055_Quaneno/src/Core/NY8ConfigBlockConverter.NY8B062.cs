/*
 * Builds and parses the binary configuration block for a family of NY8B06x mask ROM bodies. Each
 * generator starts from the register set made by NY8CommonItemsGenerator, layers body-specific
 * settings through shared helper generators, writes a run of fixed register values, and returns
 * the bytes from ToBytes. Each reader does the reverse: it rebuilds common items from the
 * BinaryReader, then decodes registers into the shared _ny8MaskRom field rather than returning a
 * value. The LVR register is always looked up from the voltage together with GetOscFrequency and
 * _ny8MaskRom.InstructionClock, after the frequency step has run. NY8B061F reuses the NY8B062E
 * generator and reader, then overwrites the settings that differ.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Core {
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter {
        /// <summary>
        /// Serves both NY8B060E and NY8B060D; the NY8B060D body adds constant-sink settings and
        /// takes its LVR encoding from the NY8A054A table, while every other body here uses the
        /// NY8B060E table.
        /// </summary>
        private byte[] NY8B060ECbFileGenerator(NY8MaskRom maskRom) {
            RegisterHelper cbHelper = NY8CommonItemsGenerator(maskRom);
            // Uses the plain frequency helper and the negative-polarity instruction clock output,
            // unlike the NY8B062x generators, which use the positive one.
            IrcFrequencyGenerator(maskRom, cbHelper);
            InstructionClockOutputNegativeEnableGenerator(maskRom, cbHelper);
            LargeSinkGenerator(cbHelper, maskRom, portCLargeSinkRegGroup);

            if (maskRom.Id == MaskRomId.NY8B060D)
                ConstantSinkGenerator(cbHelper, maskRom, out _);

            ComparatorInputGenerator(cbHelper, maskRom, portBAnalogInputRegGroup, false);

            // The LVR register value depends on voltage, oscillator frequency and instruction
            // clock together, so it is looked up only after the frequency registers are written;
            // the voltage comes from the parameter but the instruction clock from the _ny8MaskRom
            // field.
            IrcFreq freq = GetOscFrequency();
            if (maskRom.Id == MaskRomId.NY8B060D) {
                NY8A054ALvrList list = new NY8A054ALvrList();
                cbHelper.Set(lvrRegGroup[1], list.GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            }
            else {
                NY8B060ELvrList list = new NY8B060ELvrList();
                cbHelper.Set(lvrRegGroup[1], list.GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            }
            InputVoltageLevelGenerator(cbHelper, maskRom, schmitReg);
            // Only NORMAL writes 0; LARGE and any other value, including one not named in the
            // enum, write 1.
            cbHelper.Set(lXtalCurrentEnhanceReg, maskRom.LXtalCurrentEnhance == LXtalCurrentEnhance.NORMAL ? 0u : 1u);
            cbHelper.Set(daaoptReg, 0u);

            // The registers from here to the end are fixed values that do not depend on the mask
            // ROM settings, so the reader below does not decode any of them.
            cbHelper.Set(dumpRomReg, 0u);
            cbHelper.Set(enableNmorReg, 1u);
            cbHelper.Set(lfxtalSizeReg, 1u);
            cbHelper.Set(prdExtReg, 0u);
            cbHelper.Set(brownOutResetReg, 0u);

            cbHelper.Set(ldoTrim62DReg, 31u);
            cbHelper.Set(lvrTrim62DReg, 7u);
            cbHelper.Set(triggerLevelPBReg, 3u);

            cbHelper.Set(daaoptReg, 0u);

            cbHelper.Set(pwmDutyUpdateReg, 0u);
            cbHelper.Set(noiseFilterReg, 1u);

            cbHelper.Set(pncksReg, 3u);
            return cbHelper.ToBytes();
        }

        /// <summary>
        /// Mirrors the NY8B060E generator step for step and uses the same NY8B060D branch, but it
        /// branches on _ny8MaskRom.Id, so that field must already hold the body being read.
        /// </summary>
        private void NY8B060ECbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config) {
            RegisterHelper cbHelper = NY8CommonItemsReader(br, config);
            IrcFrequencyReader(cbHelper);
            InstructionClockOutputNegativeEnableReader(cbHelper);
            LargeSinkReader(cbHelper, portCLargeSinkRegGroup);

            if (_ny8MaskRom.Id == MaskRomId.NY8B060D)
                ConstantSinkReader(cbHelper);

            ComparatorInputReader(cbHelper, portBAnalogInputRegGroup, false);

            IrcFreq freq = GetOscFrequency();
            if (_ny8MaskRom.Id == MaskRomId.NY8B060D) {
                NY8A054ALvrList list = new NY8A054ALvrList();
                // The raw register is narrowed to a byte before the reverse lookup, so only its
                // low eight bits reach the table.
                _ny8MaskRom.LvrVoltage = list.GetLvrVoltageType((byte) cbHelper.Get(lvrRegGroup[1]), freq, _ny8MaskRom.InstructionClock);
            }
            else {
                NY8B060ELvrList list = new NY8B060ELvrList();
                _ny8MaskRom.LvrVoltage = list.GetLvrVoltageType((byte) cbHelper.Get(lvrRegGroup[1]), freq, _ny8MaskRom.InstructionClock);
            }
            InputVoltageLevelReader(cbHelper, schmitReg);

            // A zero register decodes to enum value 0 and any non-zero register to value 1, so
            // both values read back as the two states the generator writes.
            _ny8MaskRom.LXtalCurrentEnhance =
                (LXtalCurrentEnhance) (cbHelper.Get(lXtalCurrentEnhanceReg) == 0 ? 0 : 1);
        }

        /// <summary>
        /// Unlike NY8B060E, this body selects frequency through the divider-aware helper and also
        /// writes port A pull-high, small sink and IR current settings.
        /// </summary>
        private byte[] NY8B062ACbFileGenerator(NY8MaskRom maskRom) {
            RegisterHelper cbHelper = NY8CommonItemsGenerator(maskRom);
            IrcFrequencyWithDividerGenerator(maskRom, cbHelper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, cbHelper);
            PullHighResistorGenerator(cbHelper, maskRom, portAPullHigh62AReg);
            LargeSinkGenerator(cbHelper, maskRom, portCLargeSinkRegGroup);
            // The constant-sink output value is discarded; only the registers it writes are kept.
            ConstantSinkGenerator(cbHelper, maskRom, out int _);
            ComparatorInputGenerator(cbHelper, maskRom, portBAnalogInput62ARegGroup, false);
            SmallSinkGenerator(cbHelper, maskRom, true, false);

            PwmCurrent pwmCurr = maskRom.IrCurrect;
            // Only LARGE writes 1; NORMAL, UNKNOWN and any other value write 0.
            if (pwmCurr != PwmCurrent.UNKNOWN && pwmCurr == PwmCurrent.LARGE)
                cbHelper.Set(irCurrent62AReg, 1u);
            else
                cbHelper.Set(irCurrent62AReg, 0u);

            IrcFreq oscFreq = GetOscFrequency();
            NY8A054ALvrList lvrList = new NY8A054ALvrList();
            cbHelper.Set(lvrRegGroup[1], lvrList.GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));

            // Passes null in place of a Schmitt-trigger register, as NY8B062B and NY8B062D also
            // do, while NY8B060E and NY8B062E pass schmitReg.
            InputVoltageLevelGenerator(cbHelper, maskRom, null);
            LvrHaltModeGenerator(cbHelper, maskRom);

            // UNKNOWN falls back to Pf_24; any other value is written as its numeric enum value,
            // so the ELxtBuildInCap numbering must match the register encoding.
            cbHelper.Set(buildInCap62AReg, maskRom.ELxtBuildInCap == ELxtBuildInCap.UNKNOWN ? (uint) ELxtBuildInCap.Pf_24 : (uint) maskRom.ELxtBuildInCap);
            cbHelper.Set(lfxtalSizeReg, 1u);
            // ENABLE writes 1; DISABLE and any other value write 0.
            cbHelper.Set(pwmLocationReg, maskRom.Pwm1Pwm2AtDefaultLocation == OptionSwitch.ENABLE ? 1u : 0u);
            cbHelper.Set(dumpRomReg, 0u);
            cbHelper.Set(enableNmorReg, 1u);
            cbHelper.Set(opccReg, 0u);
            cbHelper.Set(prdExtReg, 0u);
            cbHelper.Set(brownOutResetReg, 0u);

            return cbHelper.ToBytes();
        }

        /// <summary>
        /// Decodes the same items the NY8B062A generator writes, in the same order, except the
        /// fixed registers at its end.
        /// </summary>
        private void NY8B062ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config) {
            RegisterHelper cbHelper = NY8CommonItemsReader(br, config);
            IrcFrequencyWithDividerReader(cbHelper);
            InstructionClockOutputPositiveEnableReader(cbHelper);
            PullHighResistorReader(cbHelper, portAPullHigh62AReg);
            LargeSinkReader(cbHelper, portCLargeSinkRegGroup);
            ConstantSinkReader(cbHelper);
            ComparatorInputReader(cbHelper, portBAnalogInput62ARegGroup, false);
            SmallSinkReader(cbHelper);

            // Only a register value of exactly 1 gives LARGE; every other value gives NORMAL, so
            // an UNKNOWN setting written as 0 reads back as NORMAL.
            _ny8MaskRom.IrCurrect = cbHelper.Get(irCurrent62AReg) == 1 ? PwmCurrent.LARGE : PwmCurrent.NORMAL;

            IrcFreq oscFreq = GetOscFrequency();
            NY8A054ALvrList lvrList = new NY8A054ALvrList();
            _ny8MaskRom.LvrVoltage = lvrList.GetLvrVoltageType((byte) cbHelper.Get(lvrRegGroup[1]), oscFreq, _ny8MaskRom.InstructionClock);

            InputVoltageLevelReader(cbHelper, null);
            LvrHaltModeReader(cbHelper);
            // The register is cast straight to the enum, so a value with no named member stays as
            // that bare number rather than becoming UNKNOWN.
            _ny8MaskRom.ELxtBuildInCap = (ELxtBuildInCap) cbHelper.Get(buildInCap62AReg);
            // Zero decodes to enum value 0 and any non-zero value to 1, the inverse of the
            // generator's ENABLE-to-1 mapping.
            _ny8MaskRom.Pwm1Pwm2AtDefaultLocation = (OptionSwitch) (cbHelper.Get(pwmLocationReg) == 0 ? 0 : 1);
        }

        /// <summary>
        /// Same layout as NY8B062A except that frequency is encoded inline instead of through
        /// IrcFrequencyWithDividerGenerator, followed by the normal power-noise delay clock
        /// setting.
        /// </summary>
        private byte[] NY8B062BCbFileGenerator(NY8MaskRom maskRom) {
            RegisterHelper cbHelper = NY8CommonItemsGenerator(maskRom);
            // Frequency codes run 0 to 4 for FREQ_16, FREQ_8, FREQ_4, FREQ_2 and FREQ_1; every
            // branch also sets both iHrc registers to 1, and any unlisted frequency is encoded
            // like FREQ_8 as 1.
            switch (maskRom.IrcFreq) {
                case IrcFreq.FREQ_16:
                    cbHelper.Set(ircFreqReg, 0);
                    cbHelper.Set(iHrcFreqSelectReg, 1);
                    cbHelper.Set(iHrcTrimReg, 1);
                    break;
                case IrcFreq.FREQ_4:
                    cbHelper.Set(ircFreqReg, 2);
                    cbHelper.Set(iHrcFreqSelectReg, 1);
                    cbHelper.Set(iHrcTrimReg, 1);
                    break;
                case IrcFreq.FREQ_2:
                    cbHelper.Set(ircFreqReg, 3);
                    cbHelper.Set(iHrcFreqSelectReg, 1);
                    cbHelper.Set(iHrcTrimReg, 1);
                    break;
                case IrcFreq.FREQ_1:
                    cbHelper.Set(ircFreqReg, 4);
                    cbHelper.Set(iHrcFreqSelectReg, 1);
                    cbHelper.Set(iHrcTrimReg, 1);
                    break;
                case IrcFreq.FREQ_8:
                default:
                    cbHelper.Set(ircFreqReg, 1);
                    cbHelper.Set(iHrcFreqSelectReg, 1);
                    cbHelper.Set(iHrcTrimReg, 1);
                    break;
            }
            // Runs after the frequency registers are written, so it sees the chosen frequency
            // code.
            PowerNoiseDelayClockNormal(maskRom, cbHelper);

            InstructionClockOutputPositiveEnableGenerator(maskRom, cbHelper);
            PullHighResistorGenerator(cbHelper, maskRom, portAPullHigh62AReg);
            LargeSinkGenerator(cbHelper, maskRom, portCLargeSinkRegGroup);
            ConstantSinkGenerator(cbHelper, maskRom, out _);
            ComparatorInputGenerator(cbHelper, maskRom, portBAnalogInput62ARegGroup, false);
            SmallSinkGenerator(cbHelper, maskRom, true, false);

            PwmCurrent pwmCurr = maskRom.IrCurrect;
            // Only LARGE writes 1; NORMAL, UNKNOWN and any other value write 0.
            if (pwmCurr != PwmCurrent.UNKNOWN && pwmCurr == PwmCurrent.LARGE)
                cbHelper.Set(irCurrent62AReg, 1u);
            else
                cbHelper.Set(irCurrent62AReg, 0u);

            IrcFreq oscFreq = GetOscFrequency();
            NY8A054ALvrList lvrList = new NY8A054ALvrList();
            cbHelper.Set(lvrRegGroup[1], lvrList.GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));

            InputVoltageLevelGenerator(cbHelper, maskRom, null);
            LvrHaltModeGenerator(cbHelper, maskRom);

            cbHelper.Set(buildInCap62AReg, maskRom.ELxtBuildInCap == ELxtBuildInCap.UNKNOWN ? (uint) ELxtBuildInCap.Pf_24 : (uint) maskRom.ELxtBuildInCap);
            cbHelper.Set(lfxtalSizeReg, 1u);
            cbHelper.Set(pwmLocationReg, maskRom.Pwm1Pwm2AtDefaultLocation == OptionSwitch.ENABLE ? 1u : 0u);
            cbHelper.Set(dumpRomReg, 0u);
            cbHelper.Set(enableNmorReg, 1u);
            cbHelper.Set(opccReg, 0u);
            cbHelper.Set(prdExtReg, 0u);
            cbHelper.Set(brownOutResetReg, 0u);
            return cbHelper.ToBytes();
        }

        /// <summary>
        /// Only ircFreqReg is decoded for frequency; the two iHrc registers are not read back
        /// because the generator always writes them as 1.
        /// </summary>
        private void NY8B062BCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config) {
            RegisterHelper cbHelper = NY8CommonItemsReader(br, config);
            // Inverse of the generator switch: for example a stored 3 gives FREQ_2; code 1 and any
            // code above 4 both give FREQ_8.
            switch (cbHelper.Get(ircFreqReg)) {
                case 0:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_16;
                    break;
                case 1:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_8;
                    break;
                case 2:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_4;
                    break;
                case 3:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_2;
                    break;
                case 4:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_1;
                    break;
                default:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_8;
                    break;
            }
            InstructionClockOutputPositiveEnableReader(cbHelper);
            PullHighResistorReader(cbHelper, portAPullHigh62AReg);
            LargeSinkReader(cbHelper, portCLargeSinkRegGroup);
            ConstantSinkReader(cbHelper);
            ComparatorInputReader(cbHelper, portBAnalogInput62ARegGroup, false);
            SmallSinkReader(cbHelper);

            // Exactly 1 gives LARGE and any other value NORMAL, so UNKNOWN never round-trips.
            _ny8MaskRom.IrCurrect = cbHelper.Get(irCurrent62AReg) == 1 ? PwmCurrent.LARGE : PwmCurrent.NORMAL;

            IrcFreq oscFreq = GetOscFrequency();
            NY8A054ALvrList lvrList = new NY8A054ALvrList();
            _ny8MaskRom.LvrVoltage = lvrList.GetLvrVoltageType((byte) cbHelper.Get(lvrRegGroup[1]), oscFreq, _ny8MaskRom.InstructionClock);

            InputVoltageLevelReader(cbHelper, null);
            LvrHaltModeReader(cbHelper);
            _ny8MaskRom.ELxtBuildInCap = (ELxtBuildInCap) cbHelper.Get(buildInCap62AReg);
            _ny8MaskRom.Pwm1Pwm2AtDefaultLocation = (OptionSwitch) (cbHelper.Get(pwmLocationReg) == 0 ? 0 : 1);
        }

        /// <summary>
        /// Shares the NY8B062A LVR table and positive clock output but uses the plain frequency
        /// helper, the non-62A port B analog group, and adds crystal current enhance plus fixed LDO
        /// and LVR trim values.
        /// </summary>
        private byte[] NY8B062DCbFileGenerator(NY8MaskRom maskRom) {
            RegisterHelper cbHelper = NY8CommonItemsGenerator(maskRom);
            IrcFrequencyGenerator(maskRom, cbHelper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, cbHelper);
            LargeSinkGenerator(cbHelper, maskRom, portCLargeSinkRegGroup);
            ConstantSinkGenerator(cbHelper, maskRom, out _);
            ComparatorInputGenerator(cbHelper, maskRom, portBAnalogInputRegGroup, false);
            IrcFreq freq = GetOscFrequency();
            NY8A054ALvrList list = new NY8A054ALvrList();
            cbHelper.Set(lvrRegGroup[1], list.GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            InputVoltageLevelGenerator(cbHelper, maskRom, null);
            cbHelper.Set(lXtalCurrentEnhanceReg, maskRom.LXtalCurrentEnhance == LXtalCurrentEnhance.NORMAL ? 0u : 1u);

            cbHelper.Set(dumpRomReg, 0u);
            cbHelper.Set(enableNmorReg, 1u);
            cbHelper.Set(lfxtalSizeReg, 1u);
            cbHelper.Set(opccReg, 0u);
            cbHelper.Set(prdExtReg, 0u);
            cbHelper.Set(brownOutResetReg, 0u);

            cbHelper.Set(ldoTrim62DReg, 31u);
            cbHelper.Set(lvrTrim62DReg, 7u);

            return cbHelper.ToBytes();
        }

        /// <summary>
        /// Decodes the same items the NY8B062D generator writes, in the same order; the fixed trim
        /// and control registers are not read back.
        /// </summary>
        private void NY8B062DCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config) {
            RegisterHelper cbHelper = NY8CommonItemsReader(br, config);
            IrcFrequencyReader(cbHelper);
            InstructionClockOutputPositiveEnableReader(cbHelper);
            LargeSinkReader(cbHelper, portCLargeSinkRegGroup);
            ConstantSinkReader(cbHelper);
            ComparatorInputReader(cbHelper, portBAnalogInputRegGroup, false);
            IrcFreq freq = GetOscFrequency();
            NY8A054ALvrList list = new NY8A054ALvrList();
            _ny8MaskRom.LvrVoltage = list.GetLvrVoltageType((byte) cbHelper.Get(lvrRegGroup[1]), freq, _ny8MaskRom.InstructionClock);
            InputVoltageLevelReader(cbHelper, null);
            // Zero gives NORMAL and any non-zero value LARGE, matching the generator's NORMAL-to-0
            // rule.
            _ny8MaskRom.LXtalCurrentEnhance = cbHelper.Get(lXtalCurrentEnhanceReg) == 0 ? LXtalCurrentEnhance.NORMAL : LXtalCurrentEnhance.LARGE;
        }

        /// <summary>
        /// Also serves NY8B061F, NY8B062F1 and NY8B060F, whose extra pin-select registers are
        /// written in branches keyed on maskRom.Id; the NY8B061F generator runs this method first
        /// and then overwrites part of its output.
        /// </summary>
        private byte[] NY8B062ECbFileGenerator(NY8MaskRom maskRom) {
            RegisterHelper cbHelper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, cbHelper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, cbHelper);
            LargeSinkGenerator(cbHelper, maskRom, portCLargeSinkRegGroup);
            ConstantSinkGenerator(cbHelper, maskRom, out _);
            ComparatorInputGenerator(cbHelper, maskRom, portBAnalogInput62ARegGroup, false);

            IrcFreq freq = GetOscFrequency();
            NY8B062ELvrList list = new NY8B062ELvrList();
            cbHelper.Set(lvrRegGroup[1], list.GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            InputVoltageLevelGenerator(cbHelper, maskRom, schmitReg);
            cbHelper.Set(triggerLevelPBReg, 3u);
            cbHelper.Set(lXtalCurrentEnhanceReg, maskRom.LXtalCurrentEnhance == LXtalCurrentEnhance.NORMAL ? 0u : 1u);

            // Cleared first so bodies without an IR location option get 0; the NY8B061F, NY8B062F1
            // and NY8B060F branches below overwrite it.
            cbHelper.Set(irReg, 0u);

            // PA.4 with PWM enabled writes 0, otherwise 1; if the pin is missing the register
            // keeps whatever value it already had.
            NY8MicronPin hPin = GetPinSettingByName("PA.4", maskRom);
            if (hPin != null)
                cbHelper.Set(pwm2Option62EReg, hPin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);

            // Selects where PWM4 is routed, with 0 meaning selected; PA.3 wins when both pins
            // enable PWM, so PA.3 enabled gives PA.3 register 0 and PA.7 register 1, and neither
            // enabled gives 1 and 1. If either pin is missing, neither register is written.
            NY8MicronPin p1 = GetPinSettingByName("PA.3", maskRom);
            NY8MicronPin p2 = GetPinSettingByName("PA.7", maskRom);
            if (p1 != null && p2 != null) {
                if (p1.PwmOutput == OptionSwitch.ENABLE) {
                    cbHelper.Set(pwm4AtPA3OptionReg, 0u);
                    cbHelper.Set(pwm4AtPA7OptionReg, 1u);
                } else if (p2.PwmOutput == OptionSwitch.ENABLE) {
                    cbHelper.Set(pwm4AtPA3OptionReg, 1u);
                    cbHelper.Set(pwm4AtPA7OptionReg, 0u);
                } else {
                    cbHelper.Set(pwm4AtPA3OptionReg, 1u);
                    cbHelper.Set(pwm4AtPA7OptionReg, 1u);
                }
            }

            // Only NY8B061F and NY8B062F1 have the PA.4 input-type and PWM5 location options.
            if ((new[] {MaskRomId.NY8B061F, MaskRomId.NY8B062F1}).Any(body => body == maskRom.Id)) {
                hPin = GetPinSettingByName("PA.4", maskRom);
                if (hPin != null)
                    cbHelper.Set(pa4InputTypeReg, hPin.InputTypeRegisterControl == OptionSwitch.DISABLE ? 0u : 1u);

                p1 = GetPinSettingByName("PB.0", maskRom);
                p2 = GetPinSettingByName("PB.3", maskRom);
                // Same priority rule as PWM4: PB.0 wins when both pins enable PWM, and 0 marks the
                // selected location.
                if (p1 != null && p2 != null) {
                    if (p1.PwmOutput == OptionSwitch.ENABLE) {
                        cbHelper.Set(pwm5AtPB0OptionReg, 0u);
                        cbHelper.Set(pwm5AtPB3OptionReg, 1u);
                    } else if (p2.PwmOutput == OptionSwitch.ENABLE) {
                        cbHelper.Set(pwm5AtPB0OptionReg, 1u);
                        cbHelper.Set(pwm5AtPB3OptionReg, 0u);
                    } else {
                        cbHelper.Set(pwm5AtPB0OptionReg, 1u);
                        cbHelper.Set(pwm5AtPB3OptionReg, 1u);
                    }
                }

                // The default IR location is encoded as 0, the reverse of most enable flags in
                // this method.
                cbHelper.Set(irReg, maskRom.IrAtDefaultLocation == OptionSwitch.ENABLE ? 0u : 1u);
            }

            // NY8B060F has the PA.4 input-type option and a PWM3 location option instead of PWM5.
            if ((new[] {MaskRomId.NY8B060F}).Any(body => body == maskRom.Id)) {
                hPin = GetPinSettingByName("PA.4", maskRom);
                if (hPin != null)
                    cbHelper.Set(pa4InputTypeReg, hPin.InputTypeRegisterControl == OptionSwitch.DISABLE ? 0u : 1u);

                hPin = GetPinSettingByName("PA.2", maskRom);
                if (hPin != null)
                    cbHelper.Set(pwm3OptionReg_60F, hPin.PwmOutput == OptionSwitch.ENABLE ? 1u : 0u);

                cbHelper.Set(irReg, maskRom.IrAtDefaultLocation == OptionSwitch.ENABLE ? 0u : 1u);
            }

            cbHelper.Set(daaoptReg062E, 0u);
            cbHelper.Set(pwmDutyUploadReg062E, 0u);
            cbHelper.Set(dumpRomReg, 0u);
            cbHelper.Set(enableNmorReg, 1u);
            cbHelper.Set(lfxtalSizeReg, 1u);
            cbHelper.Set(prdExtReg, 0u);
            cbHelper.Set(brownOutResetReg, 0u);

            cbHelper.Set(ldoTrim62DReg, 31u);
            cbHelper.Set(lvrTrim62DReg, 7u);
            return cbHelper.ToBytes();
        }

        /// <summary>
        /// Reads the fields shared by all bodies that use the NY8B062E generator, then decodes the
        /// body-specific pin options only for the ids that the generator writes them for.
        /// </summary>
        private void NY8B062ECbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config) {
            RegisterHelper cbHelper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(cbHelper);
            InstructionClockOutputPositiveEnableReader(cbHelper);
            LargeSinkReader(cbHelper, portCLargeSinkRegGroup);
            ConstantSinkReader(cbHelper);
            ComparatorInputReader(cbHelper, portBAnalogInput62ARegGroup, false);

            IrcFreq freq = GetOscFrequency();
            NY8B062ELvrList list = new NY8B062ELvrList();
            _ny8MaskRom.LvrVoltage = list.GetLvrVoltageType((byte) cbHelper.Get(lvrRegGroup[1]), freq, _ny8MaskRom.InstructionClock);
            InputVoltageLevelReader(cbHelper, schmitReg);
            _ny8MaskRom.LXtalCurrentEnhance = cbHelper.Get(lXtalCurrentEnhanceReg) == 0 ? LXtalCurrentEnhance.NORMAL : LXtalCurrentEnhance.LARGE;

            // Register 0 means the IR output is at its default location, matching the generator's
            // ENABLE-to-0 rule.
            _ny8MaskRom.IrAtDefaultLocation = cbHelper.Get(irReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            // IR current is not stored in this block, so it is always set to NORMAL.
            _ny8MaskRom.IrCurrect = PwmCurrent.NORMAL;

            // PB.1, PA.3, PB.2 and PA.4 must exist in the pin list, because these lookups are used
            // without a null check; the IR transmit flag goes to PB.1 when the default location is
            // selected and to PA.3 otherwise.
            NY8MicronPin hPin = GetPinSettingByName("PB.1", _ny8MaskRom);
            NY8MicronPin lPin = GetPinSettingByName("PA.3", _ny8MaskRom);
            hPin.IrTx = _ny8MaskRom.IrAtDefaultLocation == OptionSwitch.ENABLE ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            lPin.IrTx = _ny8MaskRom.IrAtDefaultLocation == OptionSwitch.ENABLE ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            hPin = GetPinSettingByName("PB.2", _ny8MaskRom);
            lPin = GetPinSettingByName("PA.4", _ny8MaskRom);
            // A value of 1 enables PWM on PB.2 and 0 enables it on PA.4, matching the generator,
            // where PA.4 enabled writes 0; any other value disables both.
            hPin.PwmOutput = cbHelper.Get(pwm2Option62EReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            lPin.PwmOutput = cbHelper.Get(pwm2Option62EReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            hPin = GetPinSettingByName("PA.3", _ny8MaskRom);
            lPin = GetPinSettingByName("PA.7", _ny8MaskRom);
            if (hPin != null && lPin != null) {
                // Each register is decoded on its own with 0 meaning enabled, so both pins would
                // read as enabled if both registers held 0, a combination the generator never
                // writes.
                hPin.PwmOutput = cbHelper.Get(pwm4AtPA3OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                lPin.PwmOutput = cbHelper.Get(pwm4AtPA7OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if ((new[] {MaskRomId.NY8B061F, MaskRomId.NY8B062F1}).Any(body => body == _ny8MaskRom.Id)) {
                // PA.4, PB.0 and PB.3 are used without a null check, so these bodies must define
                // them.
                hPin = GetPinSettingByName("PA.4", _ny8MaskRom);
                hPin.InputTypeRegisterControl = cbHelper.Get(pa4InputTypeReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

                hPin = GetPinSettingByName("PB.0", _ny8MaskRom);
                lPin = GetPinSettingByName("PB.3", _ny8MaskRom);
                hPin.PwmOutput = cbHelper.Get(pwm5AtPB0OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                lPin.PwmOutput = cbHelper.Get(pwm5AtPB3OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            if ((new[] {MaskRomId.NY8B060F}).Any(body => body == _ny8MaskRom.Id)) {
                hPin = GetPinSettingByName("PA.4", _ny8MaskRom);
                hPin.InputTypeRegisterControl = cbHelper.Get(pa4InputTypeReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

                hPin = GetPinSettingByName("PA.2", _ny8MaskRom);
                lPin = GetPinSettingByName("PB.1", _ny8MaskRom);
                // PWM3 is split between PA.2 for 1 and PB.1 for 0, the inverse of the generator's
                // PA.2 rule.
                hPin.PwmOutput = cbHelper.Get(pwm3OptionReg_60F) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                lPin.PwmOutput = cbHelper.Get(pwm3OptionReg_60F) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
        }

        /// <summary>
        /// Must run the NY8B062E generator first, because its bytes become the starting buffer;
        /// each Set below then overwrites one of its values with the NY8B061F setting.
        /// </summary>
        private byte[] NY8B061FCbFileGenerator(NY8MaskRom maskRom) {
            byte[] bf = NY8B062ECbFileGenerator(maskRom);
            RegisterHelper cbHelper = new RegisterHelper(bf, 0, 0, true);

            // Replaces the positive-polarity instruction clock output written by the NY8B062E pass
            // with the negative-polarity encoding.
            InstructionClockOutputNegativeEnableGenerator(maskRom, cbHelper);

            IrcFreq freq = GetOscFrequency();
            NY8B061FLvrList list = new NY8B061FLvrList();
            // Overwrites the LVR value encoded from the NY8B062E table with one from the NY8B061F
            // table, again keyed on voltage, frequency and instruction clock.
            cbHelper.Set(lvrRegGroup[1], list.GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));

            // Rewrites comparator inputs using the 61F port B group in place of the 62A group used
            // by the NY8B062E pass.
            ComparatorInputGenerator(cbHelper, maskRom, portBAnalogInput61FRegGroup, false);

            cbHelper.Set(tmHrcReg_61F, 0u);
            cbHelper.Set(tmrNoStopReg_61F, 0u);
            cbHelper.Set(tmrWriteDisableINTReg, 0u);
            cbHelper.Set(pa5ODReg_61F, 0u);
            return cbHelper.ToBytes();
        }

        /// <summary>
        /// Runs the full NY8B062E reader first, then rereads the same block to correct the items
        /// NY8B061F encodes differently; the stream must support seeking.
        /// </summary>
        private void NY8B061FCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config) {
            NY8B062ECbFileReader(br, config);

            // The first pass has consumed the stream, so it is rewound and exactly
            // ConfigSizeInWord * 2 bytes are read, two bytes per word; for example, 8 words gives
            // 16 bytes.
            br.BaseStream.Seek(0, SeekOrigin.Begin);
            List<byte> configData = new List<byte>();
            for (int i = 0; i < _ny8MaskRom.ConfigSizeInWord * 2; i++) {
                configData.Add(br.ReadByte());
            }

            RegisterHelper cbHelper = new RegisterHelper(configData.ToArray(), 0, 0, true);

            // Any pin still typed INST_CLOCK after the NY8B062E pass is reset to BIDIR before the
            // negative-enable reader runs; Cast throws if any pin is not an NY8MicronPin.
            foreach (NY8MicronPin pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()) {
                if (pin.Type == MicronPinType.INST_CLOCK) {
                    pin.Type = MicronPinType.BIDIR;
                }
            }

            InstructionClockOutputNegativeEnableReader(cbHelper);

            IrcFreq freq = GetOscFrequency();
            NY8B061FLvrList list = new NY8B061FLvrList();
            // Replaces the LVR voltage decoded by the NY8B062E pass, because that pass used the
            // NY8B062E table.
            _ny8MaskRom.LvrVoltage = list.GetLvrVoltageType((byte) cbHelper.Get(lvrRegGroup[1]), freq, _ny8MaskRom.InstructionClock);

            ComparatorInputReader(cbHelper, portBAnalogInput61FRegGroup, false);
        }

        /// <summary>
        /// Builds its own register set rather than reusing another generator, with divider-aware
        /// frequency, no port C large-sink group, the NY8BE62D LVR table and a set of pin-routing
        /// registers.
        /// </summary>
        private byte[] NY8BE62DCbFileGenerator(NY8MaskRom maskRom) {
            RegisterHelper cbHelper = NY8CommonItemsGenerator(maskRom);
            IrcFrequencyWithDividerGenerator(maskRom, cbHelper);
            InstructionClockOutputPositiveEnableGenerator(maskRom, cbHelper);
            // The null group is cast to Register[] so the compiler selects that overload of
            // LargeSinkGenerator.
            LargeSinkGenerator(cbHelper, maskRom, (Register[]) null);
            ConstantSinkGenerator(cbHelper, maskRom, out _);
            ComparatorInputGenerator(cbHelper, maskRom, portBAnalogInput62ARegGroup, false);
            SmallSinkGenerator(cbHelper, maskRom, true, false);
            cbHelper.Set(irCurrent62AReg, 0);
            IrcFreq freq = GetOscFrequency();
            NY8BE62DLvrList list = new NY8BE62DLvrList();
            cbHelper.Set(lvrRegGroup[1], list.GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));
            // Passes schmitt8BM72Reg as the Schmitt-trigger register, then fixes the port B
            // trigger level to 3.
            InputVoltageLevelGenerator(cbHelper, maskRom, schmitt8BM72Reg);
            cbHelper.Set(triggerLevelPBReg, 3u);
            LvrHaltModeGenerator(cbHelper, maskRom);

            // Each pin-routing register below is written only if its pin exists; most encode an
            // enabled option as 0, but the PA.5 INT2 and PA.3 IR output registers encode enabled
            // as 1.
            NY8MicronPin pin = GetPinSettingByName("PB.1", maskRom);
            if (pin != null)
                cbHelper.Set(exVHRefReg, pin.ExVHRef == OptionSwitch.ENABLE ? 0u : 1u);

            pin = GetPinSettingByName("PB.4", maskRom);
            if (pin != null)
                cbHelper.Set(pwm1OutputPinReg, pin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);

            pin = GetPinSettingByName("PB.5", maskRom);
            if (pin != null)
                cbHelper.Set(pwm2OutputPinRegE62D, pin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);

            pin = GetPinSettingByName("PA.7", maskRom);
            if (pin != null)
                cbHelper.Set(pwm3OutputPinRegE62D, pin.PwmOutput == OptionSwitch.ENABLE ? 0u : 1u);

            pin = GetPinSettingByName("PB.0", maskRom);
            if (pin != null)
                cbHelper.Set(int0inputPinReg, pin.ExtIntInput == OptionSwitch.ENABLE ? 0u : 1u);

            pin = GetPinSettingByName("PB.1", maskRom);
            if (pin != null)
                cbHelper.Set(int1inputPinReg, pin.ExtIntInput == OptionSwitch.ENABLE ? 0u : 1u);

            pin = GetPinSettingByName("PA.5", maskRom);
            if (pin != null)
                cbHelper.Set(int2inputPinReg, pin.ExtIntInput == OptionSwitch.ENABLE ? 1u : 0u);

            pin = GetPinSettingByName("PA.1", maskRom);
            if (pin != null)
                cbHelper.Set(extClkinputPinReg, pin.ExtClkInput == OptionSwitch.ENABLE ? 0u : 1u);

            pin = GetPinSettingByName("PA.3", maskRom);
            if (pin != null)
                cbHelper.Set(irOutputPinTE64AReg, pin.IrTx == OptionSwitch.ENABLE ? 1u : 0u);

            cbHelper.Set(lXtalCurrentEnhanceReg, maskRom.LXtalCurrentEnhance == LXtalCurrentEnhance.NORMAL ? 0u : 1u);
            // The low iSavb and static-enable registers are written as 0 right after this helper
            // runs, so those two values come from the lines below, not from the helper.
            SetISavbAndStaticEn(maskRom, cbHelper);
            cbHelper.Set(iSavbLReg, 0u);
            cbHelper.Set(staticEnLReg, 0u);
            // Both EEPROM read-timing registers are written again further down; the later writes
            // of 0 are the values ToBytes sees.
            cbHelper.Set(eeRdT23HReg, 0u);
            cbHelper.Set(eeRdT23LReg, 1u);
            cbHelper.Set(freezeOptionReg, 0u);
            cbHelper.Set(rcFuncReg, 0u);
            // ENABLE writes 1; DISABLE and any other value write 0.
            cbHelper.Set(eePROMWriteModeReg, maskRom.EEPROMWriteMode == EEPROMWriteMode.ENABLE ? 1u : 0u);
            cbHelper.Set(opccReg, 0u);
            cbHelper.Set(pwmDutyUpdateReg, 0u);
            cbHelper.Set(timer1IHRCInputReg, 1u);
            cbHelper.Set(timer4IHRCInputReg, 1u);
            cbHelper.Set(timer5IHRCInputReg, 1u);
            cbHelper.Set(timer1OutputEnableReg, 0u);
            // Cleared here; it is set back to 1 below when the compatible body is NY8B060D or
            // NY8B060E.
            cbHelper.Set(eepromTOEnableReg, 0u);
            cbHelper.Set(daaoptRegE62D, 0u);
            cbHelper.Set(eeRdT23HReg, 0u);
            cbHelper.Set(eeRdT23LReg, 0u);

            // Keyed on CompatibleIcBody rather than Id: when the body runs in NY8B060D or NY8B060E
            // compatible mode, body select and frequency adjust are cleared, pncksReg becomes 2,
            // and EEPROM TO is enabled.
            if ((new[] {MaskRomId.NY8B060D, MaskRomId.NY8B060E}).Any(body => body == maskRom.CompatibleIcBody)) {
                cbHelper.Set(iHrcFreqAdjustReg, 0u);
                cbHelper.Set(bodySelReg, 0u);
                cbHelper.Set(pncksReg, 2u);
                cbHelper.Set(eepromTOEnableReg, 1u);
            }
            return cbHelper.ToBytes();
        }
    }
}
