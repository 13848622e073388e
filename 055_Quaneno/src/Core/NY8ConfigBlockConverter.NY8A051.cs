/*
 * Converts NY8 mask-ROM option settings to and from packed config-block bytes for several chip
 * variants (NY8A051F, G and L, H and H1, J, and NY8AE51D). Each generator starts from the register
 * set built by NY8CommonItemsGenerator and runs the shared IRC, clock-output and PWM/buzzer
 * generators. It then sets the variant's own fields on that register holder and returns its bytes.
 * Each reader mirrors this: NY8CommonItemsReader parses the BinaryReader into a register holder,
 * the shared readers run, and the decoded options are written into the _ny8MaskRom field rather
 * than returned. Some registers are written as fixed constants that no reader here reads back.
 */
using System.IO;
using System.Linq;

namespace Quaneno.Core
{
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// Decodes an NY8A051F config block into _ny8MaskRom. The oscillator frequency is fetched
        /// only after the three shared readers have run, and the LVR lookup then uses it.
        /// </summary>
        void NY8A051FCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            // rh holds the parsed register values; every rh.Get below reads from it, so this call
            // must come first.
            var rh = NY8CommonItemsReader(br, config);
            IrcFrequencyReader(rh);
            InstructionClockOutputPositiveEnableReader(rh);
            PwmBuzzerOutputReader(rh);
            var fOh = GetOscFrequency();

            // Only the low byte of the LVR field is passed. The F-specific table turns it into a
            // voltage using the frequency and the instruction clock already decoded into
            // _ny8MaskRom.
            _ny8MaskRom.LvrVoltage = new NY8A051FLvrList().GetLvrVoltageType((byte)rh.Get(lvrRegGroup[0]), fOh, _ny8MaskRom.InstructionClock);
            // A zero field reads as WEAK and any nonzero value as SMALL.
            _ny8MaskRom.SinkDriveCurrent = rh.Get(sinkDriveCurrentReg) == 0 ? SinkDriveCurrentType.WEAK : SinkDriveCurrentType.SMALL;

            // Bit 0 of this field drives the low-level setting and bit 1 drives the high-level
            // setting; a set bit reads as TTL. For example, 0b10 gives high = TTL and low = CMOS.
            var dt = rh.Get(inputVoltageLevelReg);
            var schmH = (dt & 0b0000_0001);
            var schmL = ((dt & 0b0000_0010) >> 1);

            _ny8MaskRom.InputVoltageHighLevel = schmL == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = schmH == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;

            // This must follow the level decode above. When Schmit is disabled it replaces both
            // levels with CMOS whatever the field held, so the field's bits only count while
            // Schmit is enabled.
            _ny8MaskRom.Schmit = rh.Get(schmitReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
            }

            // Any nonzero value gives NoAffect and only zero gives AutoOff.
            _ny8MaskRom.LvrControlInHaltMode = rh.Get(lvrControlInHaltMode51JReg) != 0 ? LvrControlInHaltMode.NoAffect : LvrControlInHaltMode.AutoOff;
        }

        /// <summary>
        /// Builds the config block for the G variant and also serves the NY8A051L id, which gets an
        /// extra comparator, PWM and input-type block further down.
        /// </summary>
        byte[] NY8A051GCbFileGenerator(NY8MaskRom maskRom)
        {
            // Every rh.Set below overwrites a value the common generator may already have placed,
            // so the later writes decide the final bytes.
            var rh = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, rh);
            InstructionClockOutputPositiveEnableGenerator(maskRom, rh);
            PwmBuzzerOutputGenerator(rh, maskRom);

            var frequency = GetOscFrequency();
            // The LVR voltage is turned back into a raw field value with the G table and written
            // to the first LVR register.
            rh.Set(lvrRegGroup[0], (uint)new NY8A051GLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, frequency, _ny8MaskRom.InstructionClock));
            // SMALL is written as 0, and any other sink current, including WEAK, as 1.
            rh.Set(sinkDriveCurrentReg, (uint)(maskRom.SinkDriveCurrent == SinkDriveCurrentType.SMALL ? 0 : 1));
            rh.Set(schmitReg, (uint)(maskRom.Schmit == OptionSwitch.DISABLE ? 0 : 1));

            // The high level uses bit 1 and the low level bit 0, each set for TTL. For example,
            // high TTL with low CMOS gives 2 | 0 = 2, which the reader decodes back to high TTL
            // and low CMOS.
            uint h = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0u : 2u);
            uint l = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0u : 1u);
            // With Schmit disabled the field is forced to 0b10 whatever levels were chosen; the
            // reader discards these bits in that case and reports both levels as CMOS.
            if (maskRom.Schmit == OptionSwitch.DISABLE)
            {
                h = 2;
                l = 0;
            }
            rh.Set(inputVoltageLevelReg, h | l);

            rh.Set(lvrControlInHaltMode51JReg, (uint)(maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff ? 0 : 1));
            // shortClkReg is written only for AutoOff. With NoAffect it keeps whatever value the
            // common generator left in it.
            if (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff)
            {
                rh.Set(shortClkReg, 1);
            }

            // Only PB.0, PB.1 and PB.2 have output-current registers. Pins that are not
            // NY8MicronPin, or that sit on other ports or feet, are passed over.
            foreach (var pin in maskRom.Pins)
            {
                if (pin is NY8MicronPin nyPin)
                {
                    if (pin.Port == MicronPort.PB && pin.Feet == 0)
                    {
                        rh.Set(pb0OutputCurrentBufferSizeReg, GetOutputCurrentValueFromEnum(nyPin.OutputCurrent));
                    }
                    if (pin.Port == MicronPort.PB && pin.Feet == 1)
                    {
                        rh.Set(pb1OutputCurrentBufferSizeReg, GetOutputCurrentValueFromEnum(nyPin.OutputCurrent));
                    }
                    if (pin.Port == MicronPort.PB && pin.Feet == 2)
                    {
                        rh.Set(pb2OutputCurrentBufferSizeReg, GetOutputCurrentValueFromEnum(nyPin.OutputCurrent));
                    }
                }
            }

            rh.Set(lXtalCurrentEnhance51EReg, (uint)(maskRom.LXtalCurrentEnhance == LXtalCurrentEnhance.DISABLE ? 0 : 1));
            // An UNKNOWN capacitor choice is stored as Pf_24, so the reader gets Pf_24 back
            // instead of UNKNOWN.
            rh.Set(buildInCapReg, (uint)(maskRom.ELxtBuildInCap == ELxtBuildInCap.UNKNOWN ? ELxtBuildInCap.Pf_24 : maskRom.ELxtBuildInCap));
            // These four fields are fixed on every generate and the matching reader does not read
            // them.
            rh.Set(dumpRomReg, 0);
            rh.Set(enableNmorReg, 1);
            rh.Set(pncksGroup, 0x7);
            rh.Set(prdExtReg, 0);

            // The extra block runs only for the NY8A051L id; for other ids these registers keep
            // their common-generator values.
            if (maskRom.Id == MaskRomId.NY8A051L)
            {
                ComparatorInputGenerator(rh, maskRom, portBAnalogInput51LRegGroup, false);

                var pb0setting = GetPinSettingByName("PB.0", maskRom);
                var pb1setting = GetPinSettingByName("PB.1", maskRom);

                // PWM2 is written as 0 when PB.1 has PWM enabled and 1 otherwise. If the pin is
                // absent, the register is left untouched.
                if (pb1setting != null)
                {
                    rh.Set(pwm2Option51JReg, (uint)(pb1setting.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
                }
                if (pb0setting != null)
                {
                    rh.Set(pwm3Option51JReg, (uint)(pb0setting.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
                }

                // The input-type register follows PB.3's setting: DISABLE writes 0, and any other
                // value writes 1.
                var pb3set = GetPinSettingByName("PB.3", maskRom);
                if (pb3set != null)
                {
                    rh.Set(inputTypeReg, (uint)(pb3set.InputTypeRegisterControl == OptionSwitch.DISABLE ? 0 : 1));
                }
            }

            return rh.ToBytes();
        }

        /// <summary>
        /// Decodes a G or L config block into _ny8MaskRom, following the same order as the F reader
        /// but with the G LVR table.
        /// </summary>
        void NY8A051GCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var rh = NY8CommonItemsReader(br, config);
            IrcFrequencyReader(rh);
            InstructionClockOutputPositiveEnableReader(rh);
            PwmBuzzerOutputReader(rh);
            var fOh = GetOscFrequency();

            _ny8MaskRom.LvrVoltage = new NY8A051GLvrList().GetLvrVoltageType((byte)rh.Get(lvrRegGroup[0]), fOh, _ny8MaskRom.InstructionClock);
            // Here zero reads as SMALL and nonzero as WEAK, which matches the generator's SMALL →
            // 0 encoding.
            _ny8MaskRom.SinkDriveCurrent = rh.Get(sinkDriveCurrentReg) == 0 ? SinkDriveCurrentType.SMALL : SinkDriveCurrentType.WEAK;

            var dt = rh.Get(inputVoltageLevelReg);
            var schmH = (dt & 0b0000_0001);
            var schmL = ((dt & 0b0000_0010) >> 1);

            _ny8MaskRom.InputVoltageHighLevel = schmL == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = schmH == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;

            _ny8MaskRom.Schmit = rh.Get(schmitReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
            }

            _ny8MaskRom.LvrControlInHaltMode = rh.Get(lvrControlInHaltMode51JReg) != 0 ? LvrControlInHaltMode.NoAffect : LvrControlInHaltMode.AutoOff;

            // Output current is decoded back only for PB.0 to PB.2 NY8MicronPin entries already
            // present in _ny8MaskRom.Pins; other pins keep their values.
            foreach (var pin in _ny8MaskRom.Pins)
            {
                if (pin is NY8MicronPin nyPin)
                {
                    if (pin.Port == MicronPort.PB && pin.Feet == 0)
                    {
                        nyPin.OutputCurrent = GetOutputCurrentEnumFromValue(rh.Get(pb0OutputCurrentBufferSizeReg));
                    }
                    if (pin.Port == MicronPort.PB && pin.Feet == 1)
                    {
                        nyPin.OutputCurrent = GetOutputCurrentEnumFromValue(rh.Get(pb1OutputCurrentBufferSizeReg));
                    }
                    if (pin.Port == MicronPort.PB && pin.Feet == 2)
                    {
                        nyPin.OutputCurrent = GetOutputCurrentEnumFromValue(rh.Get(pb2OutputCurrentBufferSizeReg));
                    }
                }
            }

            _ny8MaskRom.LXtalCurrentEnhance = rh.Get(lXtalCurrentEnhance51EReg) == 0 ? LXtalCurrentEnhance.DISABLE : LXtalCurrentEnhance.ENABLE;
            // The raw register value is cast straight to the enum. A C# enum cast does no range
            // check, so an undefined value stays as its number.
            _ny8MaskRom.ELxtBuildInCap = (ELxtBuildInCap)rh.Get(buildInCapReg);

            if (_ny8MaskRom.Id == MaskRomId.NY8A051L)
            {
                // Comparator inputs are decoded with the same 51L register group and flag that the
                // generator uses for this id.
                ComparatorInputReader(rh, portBAnalogInput51LRegGroup, false);

                var pb0setting = GetPinSettingByName("PB.0", _ny8MaskRom);
                var pb1setting = GetPinSettingByName("PB.1", _ny8MaskRom);
                var pb4setting = GetPinSettingByName("PB.4", _ny8MaskRom);
                var pb5setting = GetPinSettingByName("PB.5", _ny8MaskRom);

                // One register serves two pins. A value of 0 enables PWM on PB.1 and disables it
                // on PB.4, 1 does the reverse, and any other value disables both. The generator
                // writes this register from PB.1 alone.
                pb1setting.PwmOutput = rh.Get(pwm2Option51JReg) != 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                pb4setting.PwmOutput = rh.Get(pwm2Option51JReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                // The PWM3 register pairs PB.0 with PB.5 in the same way as PWM2 pairs PB.1 with
                // PB.4.
                pb0setting.PwmOutput = rh.Get(pwm3Option51JReg) != 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                pb5setting.PwmOutput = rh.Get(pwm3Option51JReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                var pb3set = GetPinSettingByName("PB.3", _ny8MaskRom);
                pb3set.InputTypeRegisterControl = rh.Get(inputTypeReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            }
        }

        /// <summary>
        /// Builds the config block for the H and H1 ids. The LVR value comes from the NY8B062E
        /// table, and the analog-input, family-dependent and current-saving fields are added on
        /// top.
        /// </summary>
        byte[] NY8A051HCbFileGenerator(NY8MaskRom maskRom)
        {
            var rh = NY8CommonItemsGenerator(maskRom);
            
            IrcFrequencyGenerator(maskRom, rh);
            InstructionClockOutputPositiveEnableGenerator(maskRom, rh);
            PwmBuzzerOutputGenerator(rh, maskRom);

            var frequency = GetOscFrequency();
            rh.Set(lvrRegGroup[0], (uint)new NY8B062ELvrList().GetLvrVoltageValue(maskRom.LvrVoltage, frequency, _ny8MaskRom.InstructionClock));
            rh.Set(sinkDriveCurrentReg, (uint)(maskRom.SinkDriveCurrent == SinkDriveCurrentType.SMALL ? 0 : 1));
            rh.Set(schmitReg, (uint)(maskRom.Schmit == OptionSwitch.DISABLE ? 0 : 1));

            uint h = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0u : 2u);
            uint l = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0u : 1u);
            if (maskRom.Schmit == OptionSwitch.DISABLE)
            {
                h = 2;
                l = 0;
            }
            rh.Set(inputVoltageLevelReg, h | l);
            
            rh.Set(lvrControlInHaltMode51JReg, (uint)(maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff ? 0 : 1));
            if (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff)
            {
                rh.Set(shortClkReg, 1);
            }
            
            var pb0set = GetPinSettingByName("PB.0", maskRom);
            if (pb0set != null)
            {
                // Analog input on PB.0 is written as 0 when enabled and 1 otherwise; a missing pin
                // leaves the register as it was.
                rh.Set(comInputPB0Reg, (uint)(pb0set.AnalogInput == OptionSwitch.ENABLE ? 0 : 1));
            }


            var pb1set = GetPinSettingByName("PB.1", maskRom);
            if (pb1set != null)
            {
                rh.Set(comInputPB1Reg, (uint)(pb1set.AnalogInput == OptionSwitch.ENABLE ? 0 : 1));
            }

            // Ids in this list select the first branch below when they appear as the first
            // original body or the last target body in the compatibility history.
            MaskRomId[] aFamily = {
                MaskRomId.NY8A051A, MaskRomId.NY8A051B, MaskRomId.NY8A051C, MaskRomId.NY8A051D, MaskRomId.NY8A051E, MaskRomId.NY8A051F
            };
            MaskRomId originalBody = MaskRomId.UNKNOWN;
            MaskRomId targetBody = MaskRomId.UNKNOWN;
            // With an empty history both bodies stay UNKNOWN, which is not in the list, so the
            // else branch is taken.
            if (maskRom.CompatibleBodyHistory.Count != 0)
            {
                originalBody = maskRom.CompatibleBodyHistory[0].Item1;
                targetBody = maskRom.CompatibleBodyHistory[maskRom.CompatibleBodyHistory.Count - 1].Item2;
            }
            // A match on either end of the history is enough. For example, a history whose first
            // entry starts from NY8A051C gets daaopt 1, duty upload 1, VPP open-drain 0 and LVD
            // level 1.
            if (aFamily.Any(body => body == targetBody) || aFamily.Any(body => body == originalBody))
            {
                rh.Set(daaoptReg, 1);
                rh.Set(pwmDutyUploadReg, 1);
                rh.Set(vppPinODEnableReg, 0);
                rh.Set(lvdLevelSelReg, 1);
            }
            else
            {
                rh.Set(daaoptReg, 0);
                rh.Set(pwmDutyUploadReg, 0);
                rh.Set(vppPinODEnableReg, 1);
                rh.Set(lvdLevelSelReg, 0);
            }

            rh.Set(dumpRomReg, 0);
            rh.Set(enableNmorReg, 1);
            rh.Set(pncksGroup, 0x7);
            rh.Set(prdExtReg, 0);

            // Both brown-out fields are fixed: the 51F register is written as 0 and the general
            // one as 1.
            rh.Set(brownOutReset51FReg, 0);
            rh.Set(brownOutResetReg, 1);

            // Current saving is set only for NY8A051H1; for every other id the register keeps its
            // common-generator value.
            var maskRomIds = new MaskRomId[] { MaskRomId.NY8A051H1 };
            if (maskRomIds.Any(id => id == maskRom.Id))
            {
                // If the last history entry came from NY8A051H, current saving is cleared without
                // looking at the clock settings.
                if (maskRom.CompatibleBodyHistory.Count != 0 && new[] { MaskRomId.NY8A051H }.Any(body => body == maskRom.CompatibleBodyHistory[maskRom.CompatibleBodyHistory.Count - 1].Item1))
                {
                    rh.Set(currentSavingReg, 0);
                }
                else
                {
                    var freq = maskRom.IrcFreq;
                    var insclk = maskRom.InstructionClock;
                    // Because && binds tighter than ||, this reads as FREQ_20, FREQ_16, or FREQ_8
                    // with Clock2. Those three cases write 0; every other case writes 1. For
                    // example, FREQ_8 with Clock4 falls outside the set and writes 1.
                    if (!(freq == IrcFreq.FREQ_20 ||
                          freq == IrcFreq.FREQ_16 ||
                          freq == IrcFreq.FREQ_8 && insclk == InstructionClockSelection.Clock2))
                    {
                        rh.Set(currentSavingReg, 1);
                    }
                    else
                    {
                        rh.Set(currentSavingReg, 0);
                    }
                }
            }

            return rh.ToBytes();
        }

        /// <summary>
        /// Decodes an H or H1 config block into _ny8MaskRom using the NY8B062E LVR table. It reads
        /// the PB.0 and PB.1 analog inputs but not the family, brown-out or current-saving fields
        /// the generator writes.
        /// </summary>
        void NY8A051HCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var rh = NY8CommonItemsReader(br, config);
            IrcFrequencyReader(rh);
            InstructionClockOutputPositiveEnableReader(rh);
            PwmBuzzerOutputReader(rh);
            var fOh = GetOscFrequency();

            _ny8MaskRom.LvrVoltage = new NY8B062ELvrList().GetLvrVoltageType((byte)rh.Get(lvrRegGroup[0]), fOh, _ny8MaskRom.InstructionClock);
            _ny8MaskRom.SinkDriveCurrent = rh.Get(sinkDriveCurrentReg) == 0 ? SinkDriveCurrentType.SMALL : SinkDriveCurrentType.WEAK;

            var dt = rh.Get(inputVoltageLevelReg);
            var schmH = (dt & 0b0000_0001);
            var schmL = ((dt & 0b0000_0010) >> 1);

            _ny8MaskRom.InputVoltageHighLevel = schmL == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = schmH == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;

            _ny8MaskRom.Schmit = rh.Get(schmitReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
            }

            _ny8MaskRom.LvrControlInHaltMode = rh.Get(lvrControlInHaltMode51JReg) != 0 ? LvrControlInHaltMode.NoAffect : LvrControlInHaltMode.AutoOff;

            var pb0set = GetPinSettingByName("PB.0", _ny8MaskRom);
            // The encoding is the inverse of the generator's: zero reads as ENABLE and any nonzero
            // value as DISABLE.
            pb0set.AnalogInput = rh.Get(comInputPB0Reg) != 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            var pb1set = GetPinSettingByName("PB.1", _ny8MaskRom);
            pb1set.AnalogInput = rh.Get(comInputPB1Reg) != 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
        }

        /// <summary>
        /// Builds the J config block. It uses the negative-edge clock-output generator where the
        /// other variants use the positive one, and it uses the NY8A051K LVR table.
        /// </summary>
        byte[] NY8A051JCbFileGenerator(NY8MaskRom maskRom)
        {
            var rh = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, rh);
            InstructionClockOutputNegativeEnableGenerator(maskRom, rh);
            PwmBuzzerOutputGenerator(rh, maskRom);

            var frequency = GetOscFrequency();
            rh.Set(lvrRegGroup[0], (uint)new NY8A051KLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, frequency, _ny8MaskRom.InstructionClock));
            rh.Set(sinkDriveCurrentReg, (uint)(maskRom.SinkDriveCurrent == SinkDriveCurrentType.SMALL ? 0 : 1));
            rh.Set(schmitReg, (uint)(maskRom.Schmit == OptionSwitch.DISABLE ? 0 : 1));

            uint h = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0u : 2u);
            uint l = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0u : 1u);
            if (maskRom.Schmit == OptionSwitch.DISABLE)
            {
                h = 2;
                l = 0;
            }
            rh.Set(inputVoltageLevelReg, h | l);

            rh.Set(lvrControlInHaltMode51JReg, (uint)(maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff ? 0 : 1));
            if (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff)
            {
                rh.Set(shortClkReg, 1);
            }

            // Comparator inputs use the 51J port-B register group with the same flag the L variant
            // passes.
            ComparatorInputGenerator(rh, maskRom, portBAnalogInput51JRegGroup, false);

            rh.Set(lXtalCurrentEnhance51JReg, (uint)(maskRom.LXtalCurrentEnhance == LXtalCurrentEnhance.DISABLE ? 0 : 1));
            // The capacitor choice maps to a 3-bit code: Pf_24 → 0b111, Pf_18 → 0b100, Pf_14 →
            // 0b010, Pf_0 → 0b000. UNKNOWN or any other value falls to the default and writes
            // 0b111.
            switch (maskRom.ELxtBuildInCap)
            {
                case ELxtBuildInCap.Pf_24:
                default:
                    rh.Set(buildInCap51JReg, 0b1_1_1u);
                    break;
                case ELxtBuildInCap.Pf_18:
                    rh.Set(buildInCap51JReg, 0b1_0_0u);
                    break;
                case ELxtBuildInCap.Pf_14:
                    rh.Set(buildInCap51JReg, 0b0_1_0u);
                    break;
                case ELxtBuildInCap.Pf_0:
                    rh.Set(buildInCap51JReg, 0b0_0_0u);
                    break;
            }

            // The TM1 HRC field is always written as 1 for this variant.
            rh.Set(tm1HrcReg, 1);

            var pb0setting = GetPinSettingByName("PB.0", maskRom);
            var pb1setting = GetPinSettingByName("PB.1", maskRom);

            if (pb1setting != null)
            {
                rh.Set(pwm2Option51JReg, (uint)(pb1setting.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
            }
            if (pb0setting != null)
            {
                rh.Set(pwm3Option51JReg, (uint)(pb0setting.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));
            }

            // These fields are fixed for J regardless of the mask-ROM settings, and the J reader
            // does not read any of them.
            rh.Set(daaoptReg, 0);
            rh.Set(pwmDutyUploadReg, 0);
            rh.Set(tmrNonStopReg, 0);
            rh.Set(tmrWriteDisINTReg, 0);
            rh.Set(enableNmorReg, 1);
            rh.Set(pncksGroup, 0x7);
            rh.Set(prdExtReg, 0);
            rh.Set(lvdLevelSelReg, 0);

            return rh.ToBytes();
        }

        /// <summary>
        /// Decodes a J config block into _ny8MaskRom. It mirrors the J generator, including the
        /// negative clock-output reader and the 51J comparator and capacitor registers.
        /// </summary>
        void NY8A051JCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var rh = NY8CommonItemsReader(br, config);
            IrcFrequencyReader(rh);
            InstructionClockOutputNegativeEnableReader(rh);
            PwmBuzzerOutputReader(rh);
            var fOh = GetOscFrequency();

            _ny8MaskRom.LvrVoltage = new NY8A051KLvrList().GetLvrVoltageType((byte)rh.Get(lvrRegGroup[0]), fOh, _ny8MaskRom.InstructionClock);
            _ny8MaskRom.SinkDriveCurrent = rh.Get(sinkDriveCurrentReg) == 0 ? SinkDriveCurrentType.SMALL : SinkDriveCurrentType.WEAK;

            var dt = rh.Get(inputVoltageLevelReg);
            var schmH = (dt & 0b0000_0001);
            var schmL = ((dt & 0b0000_0010) >> 1);

            _ny8MaskRom.InputVoltageHighLevel = schmL == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = schmH == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;

            _ny8MaskRom.Schmit = rh.Get(schmitReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
            }

            _ny8MaskRom.LvrControlInHaltMode = rh.Get(lvrControlInHaltMode51JReg) != 0 ? LvrControlInHaltMode.NoAffect : LvrControlInHaltMode.AutoOff;

            ComparatorInputReader(rh, portBAnalogInput51JRegGroup, false);

            _ny8MaskRom.LXtalCurrentEnhance = rh.Get(lXtalCurrentEnhance51JReg) == 0 ? LXtalCurrentEnhance.DISABLE : LXtalCurrentEnhance.ENABLE;
            var marek = rh.Get(buildInCap51JReg);
            // This decodes the generator's 3-bit code. Any code it never writes, such as 0b001,
            // falls to the default and reads as Pf_24.
            switch (marek)
            {
                case 0b1_1_1:
                default:
                    _ny8MaskRom.ELxtBuildInCap = ELxtBuildInCap.Pf_24;
                    break;
                case 0b1_0_0:
                    _ny8MaskRom.ELxtBuildInCap = ELxtBuildInCap.Pf_18;
                    break;
                case 0b0_1_0:
                    _ny8MaskRom.ELxtBuildInCap = ELxtBuildInCap.Pf_14;
                    break;
                case 0b0_0_0:
                    _ny8MaskRom.ELxtBuildInCap = ELxtBuildInCap.Pf_0;
                    break;
            }

            var pb0setting = GetPinSettingByName("PB.0", _ny8MaskRom);
            var pb1setting = GetPinSettingByName("PB.1", _ny8MaskRom);
            var pb2setting = GetPinSettingByName("PB.2", _ny8MaskRom);
            var pb4setting = GetPinSettingByName("PB.4", _ny8MaskRom);
            var pb5setting = GetPinSettingByName("PB.5", _ny8MaskRom);

            // PWM2 and PWM3 are split between pin pairs as in the L reader: 0 selects PB.1 or
            // PB.0, 1 selects PB.4 or PB.5, and other values disable both pins. PB.2 is fetched
            // but not assigned.
            pb1setting.PwmOutput = rh.Get(pwm2Option51JReg) != 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            pb4setting.PwmOutput = rh.Get(pwm2Option51JReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            pb0setting.PwmOutput = rh.Get(pwm3Option51JReg) != 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            pb5setting.PwmOutput = rh.Get(pwm3Option51JReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }

        /// <summary>
        /// Builds the NY8AE51D config block. It has no sink-drive-current field, adds per-pin
        /// small-sink, EEPROM write mode and current-saving fields, and writes the LVR value to the
        /// second LVR register.
        /// </summary>
        byte[] NY8AE51DCbFileGenerator(NY8MaskRom maskRom)
        {
            var rh = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, rh);
            InstructionClockOutputPositiveEnableGenerator(maskRom, rh);
            PwmBuzzerOutputGenerator(rh, maskRom);

            var frequency = GetOscFrequency();
            // This variant's LVR field is lvrRegGroup[1], not [0], and the reader decodes from the
            // same index.
            rh.Set(lvrRegGroup[1], (uint)new NY8AE51DLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, frequency, _ny8MaskRom.InstructionClock));
            rh.Set(schmitReg, (uint)(maskRom.Schmit == OptionSwitch.DISABLE ? 0 : 1));

            uint h = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0u : 2u);
            uint l = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0u : 1u);
            if (maskRom.Schmit == OptionSwitch.DISABLE)
            {
                h = 2;
                l = 0;
            }
            rh.Set(inputVoltageLevelReg, h | l);

            // Cast runs before Where, so every pin in the list must be an NY8MicronPin or the
            // enumeration throws InvalidCastException. Each PB pin's Feet must also be a valid
            // index into portBSmallSinkRegGroup.
            foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Port == MicronPort.PB))
            {
                // ENABLE writes 0. DISABLE and any other value write 1, so an unset option reads
                // back as DISABLE.
                switch (pin.SmallSink)
                {
                    case OptionSwitch.DISABLE:
                        rh.Set(portBSmallSinkRegGroup[pin.Feet], 1u);
                        break;
                    case OptionSwitch.ENABLE:
                        rh.Set(portBSmallSinkRegGroup[pin.Feet], 0u);
                        break;
                    default:
                        rh.Set(portBSmallSinkRegGroup[pin.Feet], 1u);
                        break;
                }
            }
            // Low is written as 0 and any other mode as 1.
            rh.Set(eePROMWriteModeReg, (uint)(maskRom.EEPROMWriteMode == EEPROMWriteMode.Low ? 0u : 1u));

            // This variant stores the halt-mode LVR option in lvrControlInHaltModeReg instead of
            // the 51J register, with the same encoding: AutoOff is 0 and NoAffect is 1.
            rh.Set(lvrControlInHaltModeReg, (uint)(maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff ? 0u : 1u));
            if (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff)
            {
                rh.Set(shortClkReg, 1);
            }

            // Four frequency and clock pairs clear only the high current-saving field. Three
            // slower pairs also clear the high static-enable field. For example, FREQ_1 with
            // Clock4 clears both, while FREQ_16 matches neither branch and leaves both at their
            // common-generator values.
            if (maskRom.IrcFreq == IrcFreq.FREQ_8 && maskRom.InstructionClock == InstructionClockSelection.Clock4 ||
                maskRom.IrcFreq == IrcFreq.FREQ_4 && maskRom.InstructionClock == InstructionClockSelection.Clock2 ||
                maskRom.IrcFreq == IrcFreq.FREQ_4 && maskRom.InstructionClock == InstructionClockSelection.Clock4 ||
                maskRom.IrcFreq == IrcFreq.FREQ_2 && maskRom.InstructionClock == InstructionClockSelection.Clock2)
            {
                rh.Set(iSavbHReg, 0x0);
            }
            else if (maskRom.IrcFreq == IrcFreq.FREQ_2 && maskRom.InstructionClock == InstructionClockSelection.Clock4 ||
                     maskRom.IrcFreq == IrcFreq.FREQ_1 && maskRom.InstructionClock == InstructionClockSelection.Clock4 ||
                     maskRom.IrcFreq == IrcFreq.FREQ_1 && maskRom.InstructionClock == InstructionClockSelection.Clock2)
            {
                rh.Set(iSavbHReg, 0x0);
                rh.Set(staticEnHReg, 0x0);
            }

            // The low current-saving and static-enable fields are cleared for every frequency,
            // unlike their high counterparts above.
            rh.Set(iSavbLReg, 0x0);
            rh.Set(staticEnLReg, 0x0);

            rh.Set(eeRdT23HReg, 0x1);
            rh.Set(eeRdT23LReg, 0x1);

            rh.Set(dumpRomReg, 0);
            rh.Set(enableNmorReg, 0);
            rh.Set(prdExtReg, 0);

            return rh.ToBytes();
        }

        /// <summary>
        /// Decodes an NY8AE51D config block into _ny8MaskRom. It reads the LVR value from the
        /// second LVR register and reads small-sink, EEPROM write mode and halt-mode LVR. It does
        /// not read the current-saving or EEPROM timing fields.
        /// </summary>
        void NY8AE51DCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var rh = NY8CommonItemsReader(br, config);
            IrcFrequencyReader(rh);
            InstructionClockOutputPositiveEnableReader(rh);
            PwmBuzzerOutputReader(rh);
            var fOh = GetOscFrequency();

            _ny8MaskRom.LvrVoltage = new NY8AE51DLvrList().GetLvrVoltageType((byte)rh.Get(lvrRegGroup[1]), fOh, _ny8MaskRom.InstructionClock);

            var dt = rh.Get(inputVoltageLevelReg);
            var schmH = (dt & 0b0000_0001);
            var schmL = ((dt & 0b0000_0010) >> 1);

            _ny8MaskRom.InputVoltageHighLevel = schmL == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = schmH == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;

            _ny8MaskRom.Schmit = rh.Get(schmitReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
            }

            foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Port == MicronPort.PB))
            {
                // The Cast requirement here matches the generator's: every pin must be an
                // NY8MicronPin. Zero reads as ENABLE and any nonzero value as DISABLE.
                pin.SmallSink = rh.Get(portBSmallSinkRegGroup[pin.Feet]) != 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            }

            // Zero decodes as Low and any other value as High, matching the generator's Low → 0
            // encoding.
            _ny8MaskRom.EEPROMWriteMode = rh.Get(eePROMWriteModeReg) == 0u ? EEPROMWriteMode.Low : EEPROMWriteMode.High;
            _ny8MaskRom.LvrControlInHaltMode = rh.Get(lvrControlInHaltModeReg) != 0u ? LvrControlInHaltMode.NoAffect : LvrControlInHaltMode.AutoOff;
        }
    }
}
