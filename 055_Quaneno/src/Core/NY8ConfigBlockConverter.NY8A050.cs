/*
 * Builds and parses the register configuration block for several NY8-series mask ROMs. Each
 * generator gets a RegisterHelper from NY8CommonItemsGenerator and then adds the shared sections:
 * IRC frequency, instruction clock output and PWM/buzzer. It then writes chip-specific bits and
 * fixed constants before ToBytes serialises the result. Each reader mirrors this, starting from
 * NY8CommonItemsReader and storing decoded values on the shared _ny8MaskRom field. LVR voltages go
 * through a chip-specific LVR list, keyed by GetOscFrequency and the instruction clock. Both of
 * these come from _ny8MaskRom, not from the generator's maskRom argument. Several option bits are
 * inverted, so 0 means enabled.
 */
using System.IO;
using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// NY8系列的ConfigBlock生成和解析
    /// </summary>
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// 通用小电流
        /// </summary>
        /// <param name="helper"></param>
        private void SmallSinkReader(RegisterHelper helper)
        {
            // For every PA pin, its Feet number indexes portASmallSinkRegGroup, so the group needs
            // an entry for each PA foot the ROM has.
            foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Port == MicronPort.PA))
            {
                // The encoding is inverted: a stored 1 disables small sink, and 0 or any other
                // value enables it.
                pin.SmallSink = helper.Get(portASmallSinkRegGroup[pin.Feet]) != 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // PB and PC follow the same rule with their own register groups; a port with no pins
            // just skips its loop.
            foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Port == MicronPort.PB))
            {
                pin.SmallSink = helper.Get(portBSmallSinkRegGroup[pin.Feet]) != 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Port == MicronPort.PC))
            {
                pin.SmallSink = helper.Get(portCSmallSinkRegGroup[pin.Feet]) != 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
        }


        /// <summary>
        /// Picks the frequency used for LVR lookups from _ny8MaskRom's high oscillator mode rather
        /// than from any argument, so the converter's current mask ROM must already hold the
        /// oscillator settings.
        /// </summary>
        private IrcFreq GetOscFrequency()
        {
            // FREQ_6 is the fallback for any mode other than the three handled below.
            IrcFreq freq = IrcFreq.FREQ_6;

            switch (_ny8MaskRom.HighOsc)
            {
                case OscMode.IRC:
                    freq = _ny8MaskRom.IrcFreq;
                    break;
                case OscMode.E_HXT:
                    freq = _ny8MaskRom.HighXTFreq;
                    // External high crystal never yields FREQ_6: HighXTFreq FREQ_6 becomes FREQ_8,
                    // while FREQ_16 passes through unchanged.
                    if (freq == IrcFreq.FREQ_6)
                    {
                        freq = IrcFreq.FREQ_8;
                    }
                    break;
                case OscMode.E_XT:
                    // E_XT ignores both stored frequencies and always yields FREQ_6.
                    freq = IrcFreq.FREQ_6;
                    break;
            }
            return freq;
        }

        /// <summary>
        /// 输入电压电平产生值
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="maskRom"></param>
        /// <param name="schmittRegister"></param>
        private void InputVoltageLevelGenerator(RegisterHelper helper, NY8MaskRom maskRom,
            Register schmittRegister)
        {
            // Here a set bit means CMOS: bit 1 for the high level, bit 0 for the low level. For
            // example, high CMOS and low Schmitt gives 0x2 | 0x0 = 2. This is the opposite
            // polarity of inputVoltageLevelReg in the chip generators below.
            uint bit1 = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0x2u : 0x0u);
            uint bit0 = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0x1u : 0x0u);
            helper.Set(triggerLevelReg, bit1 | bit0);

            // Port B levels are packed the same way into their own register.
            bit1 = (maskRom.InputVoltagePbHighLevel == InputVoltageLevel.CMOS ? 0x2u : 0x0u);
            bit0 = (maskRom.InputVoltagePbLowLevel == InputVoltageLevel.CMOS ? 0x1u : 0x0u);
            helper.Set(triggerLevelPBReg, bit1 | bit0);

            // A null schmittRegister skips both the Schmitt bit and its override, leaving the
            // trigger registers as computed above.
            if (schmittRegister != null)
            {
                helper.Set(schmittRegister, (maskRom.Schmit == OptionSwitch.DISABLE ? 0u : 1u));
                if (maskRom.Schmit == OptionSwitch.DISABLE)
                {
                    // These writes must follow the ones above so they replace the computed levels.
                    // With Schmitt disabled, both registers end up 1 (low bit only), whatever the
                    // level settings.
                    helper.Set(triggerLevelReg, 1);     //强制configblock
                    helper.Set(triggerLevelPBReg, 1);   //强制configblock
                }
            }
        }


        /// <summary>
        /// 从configblock中读取上述值
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="schmittRegister"></param>
        private void InputVoltageLevelReader(RegisterHelper helper, Register schmittRegister)
        {
            // Schmit is read first because the override at the end depends on it; without a
            // register, the value already on _ny8MaskRom decides.
            if (schmittRegister != null)
            {
                _ny8MaskRom.Schmit = helper.Get(schmittRegister) == 0u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            }

            uint value = helper.Get(triggerLevelReg);
            // Bit 0 is the low level and bit 1 the high level, with 1 meaning CMOS, as in
            // InputVoltageLevelGenerator. For example, stored 2 gives low Schmitt and high CMOS.
            uint value0 = (value >> 0) & 1u;
            uint value1 = (value >> 1) & 1u;
            _ny8MaskRom.InputVoltageLowLevel = value0 == 1u ? InputVoltageLevel.CMOS : InputVoltageLevel.Schmitt;
            _ny8MaskRom.InputVoltageHighLevel = value1 == 1u ? InputVoltageLevel.CMOS : InputVoltageLevel.Schmitt;
            value = helper.Get(triggerLevelPBReg);
            value0 = (value >> 0) & 1u;
            value1 = (value >> 1) & 1u;
            _ny8MaskRom.InputVoltagePbLowLevel = value0 == 1u ? InputVoltageLevel.CMOS : InputVoltageLevel.Schmitt;
            _ny8MaskRom.InputVoltagePbHighLevel = value1 == 1u ? InputVoltageLevel.CMOS : InputVoltageLevel.Schmitt;

            // With Schmitt disabled, all four levels read as CMOS regardless of the stored bits,
            // so the forced value 1 never surfaces as a mixed setting.
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltagePbHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltagePbLowLevel = InputVoltageLevel.CMOS;
            }
        }



        /// <summary>
        /// 生成PWM1~5相关Bit
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="maskRom"></param>
        private void PWM1to5Generator(RegisterHelper helper, NY8MaskRom maskRom)
        {
            // Each PWM channel is keyed by one pin: enabled PWM writes 0 and disabled writes 1. A
            // missing pin leaves that channel's register untouched.
            NY8MicronPin pin = GetPinSettingByName("PB.3", maskRom);
            if (pin != null)
                helper.Set(pwm1OptionReg, (uint)(pin.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));

            pin = GetPinSettingByName("PB.2", maskRom);
            if (pin != null)
                helper.Set(pwm2OptionReg, (uint)(pin.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));

            pin = GetPinSettingByName("PA.3", maskRom);
            if (pin != null)
                helper.Set(pwm3OptionReg, (uint)(pin.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));

            pin = GetPinSettingByName("PA.2", maskRom);
            if (pin != null)
                helper.Set(pwm4OptionReg, (uint)(pin.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));

            pin = GetPinSettingByName("PA.1", maskRom);
            if (pin != null)
                helper.Set(pwm5OptionReg, (uint)(pin.PwmOutput == OptionSwitch.ENABLE ? 0 : 1));

        }

        /// <summary>
        /// 从configblock中读取
        /// </summary>
        /// <param name="helper"></param>
        private void PWM1to5Reader(RegisterHelper helper)
        {
            // Each option register chooses between two pins. A 1 enables PWM on the first pin
            // (PA.4 here) and disables it on the second (PB.3), and 0 does the reverse. Any other
            // value disables both. All ten pins must exist, because the results are used without a
            // null check.
            NY8MicronPin pin = GetPinSettingByName("PA.4", _ny8MaskRom);
            NY8MicronPin anotherPin = GetPinSettingByName("PB.3", _ny8MaskRom);
            pin.PwmOutput = helper.Get(pwm1OptionReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            anotherPin.PwmOutput = (helper.Get(pwm1OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE);

            pin = GetPinSettingByName("PA.0", _ny8MaskRom);
            anotherPin = GetPinSettingByName("PB.2", _ny8MaskRom);
            pin.PwmOutput = helper.Get(pwm2OptionReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            anotherPin.PwmOutput = helper.Get(pwm2OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // Channels 3 to 5 use the same pairing: PB.4/PA.3, PB.5/PA.2 and PB.0/PA.1. The second
            // pin of each pair is the one the generator keys on.
            pin = GetPinSettingByName("PB.4", _ny8MaskRom);
            anotherPin = GetPinSettingByName("PA.3", _ny8MaskRom);
            pin.PwmOutput = helper.Get(pwm3OptionReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            anotherPin.PwmOutput = helper.Get(pwm3OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            pin = GetPinSettingByName("PB.5", _ny8MaskRom);
            anotherPin = GetPinSettingByName("PA.2", _ny8MaskRom);
            pin.PwmOutput = helper.Get(pwm4OptionReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            anotherPin.PwmOutput = helper.Get(pwm4OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            pin = GetPinSettingByName("PB.0", _ny8MaskRom);
            anotherPin = GetPinSettingByName("PA.1", _ny8MaskRom);
            pin.PwmOutput = helper.Get(pwm5OptionReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            anotherPin.PwmOutput = helper.Get(pwm5OptionReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
        }

        /// <summary>
        /// 生成LVR halt模式开关
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="maskRom"></param>
        private void LvrHaltModeGenerator(RegisterHelper helper, NY8MaskRom maskRom)
        {
            // AutoOff is encoded as 0 and AutoOn as 1.
            helper.Set(lvrControlInHaltModeReg, (uint)(maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff ? 0 : 1));
            // Only AutoOff also forces shortClkReg to 1; AutoOn leaves it at whatever the helper
            // already held.
            if (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff)
            {
                helper.Set(shortClkReg, 1);
            }
        }


        /// <summary>
        /// 从ConfigBlock文件中读取
        /// </summary>
        /// <param name="helper"></param>
        private void LvrHaltModeReader(RegisterHelper helper)
        {
            // Any nonzero value decodes as AutoOn; shortClkReg is not consulted.
            _ny8MaskRom.LvrControlInHaltMode = helper.Get(lvrControlInHaltModeReg) == 0u ? LvrControlInHaltMode.AutoOff : LvrControlInHaltMode.AutoOn;
        }

        /// <inheritdoc />
        private byte[] NY8A050DCbFileGenerator(NY8MaskRom maskRom)
        {
            // The common helper comes first; every later Set adds chip-specific bits to it, and
            // ToBytes at the end serialises the result.
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);

            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);


            PwmBuzzerOutputGenerator(helper, maskRom);

            // Taken from _ny8MaskRom, not maskRom, as is the instruction clock passed to the LVR
            // lists below. Both objects must describe the same configuration for the LVR code to
            // match the chosen voltage.
            IrcFreq freq = GetOscFrequency();

            // NY8A050E and NY8A050E1 use their own LVR table; every other ID reaching this method
            // uses the NY8A051F table.
            if (new[] { MaskRomId.NY8A050E, MaskRomId.NY8A050E1 }.Any(item => item == maskRom.Id))
            {
                helper.Set(lvrRegGroup[0],
                    (uint)new NY8A050ELvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq,
                        _ny8MaskRom.InstructionClock));
            }
            else
            {
                helper.Set(lvrRegGroup[0],
                    (uint)new NY8A051FLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq,
                        _ny8MaskRom.InstructionClock));
            }

            // Schmitt enabled writes 1 and disabled writes 0.
            helper.Set(schmitReg, maskRom.Schmit == OptionSwitch.DISABLE ? 0u : 1u);

            //input voltage level(cmos or schmit trigger)
            uint bit1 = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0x0u : 0x2u);
            // Here a set bit means Schmitt: bit 1 for the high level, bit 0 for the low level. For
            // example, high Schmitt and low CMOS gives 0x2, and both Schmitt gives 0x3.
            uint bit0 = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0x0u : 0x1u);
            // With Schmitt disabled, the level settings are ignored and the register is forced to
            // 0x2 (high bit set, low bit clear).
            if (maskRom.Schmit == OptionSwitch.DISABLE)
            {
                bit1 = 0x2u;
                bit0 = 0x0u;
            }
            helper.Set(inputVoltageLevelReg, bit1 | bit0);

            //Lvr control in halt mode
            helper.Set(lvrControlInHaltMode51JReg, (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff) ? 0x0u : 0x1u);
            // Same AutoOff rule as LvrHaltModeGenerator, but through lvrControlInHaltMode51JReg.
            if (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff)
            {
                helper.Set(shortClkReg, 1);
            }

            //unknown
            if (new[] { MaskRomId.NY8A050E, MaskRomId.NY8A050E1 }.Any(item => item == maskRom.Id))
            {
                // Any() guards Last(), which throws on an empty history. Only the most recent
                // compatible body counts. If it is NY8A050D, fixed values are written, and
                // sinkDriveCurrentReg is 1 whatever SinkDriveCurrent says.
                if (maskRom.CompatibleBodyHistory.Any() && new[] { MaskRomId.NY8A050D }.Any(
                        body => body == maskRom.CompatibleBodyHistory.Last().Item1))
                {
                    helper.Set(daaoptReg, 0);
                    helper.Set(daaopt50EReg, 1);
                    helper.Set(vppPinODEnableReg, 1);

                    helper.Set(sinkDriveCurrentReg, 1);
                }
                else
                {
                    // Otherwise the three option registers take the reverse values and sink drive
                    // follows the setting, with SMALL writing 0.
                    helper.Set(daaoptReg, 1);
                    helper.Set(daaopt50EReg, 0);
                    helper.Set(vppPinODEnableReg, 0);

                    helper.Set(sinkDriveCurrentReg, (maskRom.SinkDriveCurrent == SinkDriveCurrentType.SMALL ? 0u : 1u));
                }
            }

            //input type
            if (new[] { MaskRomId.NY8A050E1 }.Any(item => item == maskRom.Id))
            {
                // Only NY8A050E1 writes the PB.3 input type bit; if the pin is absent, the
                // register keeps its prior value.
                NY8MicronPin pin = GetPinSettingByName("PB.3", maskRom);
                if (pin != null)
                    helper.Set(inputTypeReg,
                        pin.InputTypeRegisterControl == OptionSwitch.DISABLE ? 0u : 1u);

                //current saving regulator
                if (maskRom.CompatibleBodyHistory.Any() && new[] { MaskRomId.NY8A050E }.Any(
                         body => body == maskRom.CompatibleBodyHistory.Last().Item1))
                {
                    // A most recent body of NY8A050E forces current saving on.
                    helper.Set(currentSaving50E1Reg, 1);
                }
                else
                {
                    // Otherwise current saving is on for IRC 20 or 16, or for 8 with Clock2.
                    // FREQ_8 with any other clock, or FREQ_6, writes 0. This reads IrcFreq
                    // directly, not GetOscFrequency, so the high oscillator mode has no effect
                    // here.
                    IrcFreq ircFreq = maskRom.IrcFreq;
                    InstructionClockSelection instClock = maskRom.InstructionClock;
                    if (ircFreq == IrcFreq.FREQ_20
                        || ircFreq == IrcFreq.FREQ_16
                        || (ircFreq == IrcFreq.FREQ_8 && instClock == InstructionClockSelection.Clock2))
                    {
                        helper.Set(currentSaving50E1Reg, 1);
                    }
                    else
                    {
                        helper.Set(currentSaving50E1Reg, 0);
                    }
                }
            }

            // Fixed values written last for every ID handled here, independent of maskRom.
            helper.Set(dumpRomReg, 0x0u);
            helper.Set(enableNmorReg, 0x1u);
            helper.Set(pncksGroup, 7u);
            helper.Set(prdExtReg, 0u);
            helper.Set(brownOutReset51FReg, 0u);
            helper.Set(brownOutResetReg, 0x1u);

            return helper.ToBytes();
        }

        /// <inheritdoc />
        private void NY8A050DCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            // Mirrors the generator step by step and stores decoded values on _ny8MaskRom, which
            // GetOscFrequency then reads.
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);

            InstructionClockOutputPositiveEnableReader(helper);

            PwmBuzzerOutputReader(helper);

            // freq and the instruction clock come from _ny8MaskRom as it stands after the reader
            // calls above. The LVR byte is therefore decoded with whatever oscillator settings
            // those fields hold now.
            IrcFreq freq = GetOscFrequency();

            if (new[] { MaskRomId.NY8A050E, MaskRomId.NY8A050E1 }.Any(item => item == _ny8MaskRom.Id))
            {
                // The register value is cast to byte, so only its low 8 bits reach the lookup.
                _ny8MaskRom.LvrVoltage =
                    new NY8A050ELvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[0]), freq,
                        _ny8MaskRom.InstructionClock);
            }
            else
            {
                _ny8MaskRom.LvrVoltage =
                    new NY8A051FLvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[0]), freq,
                        _ny8MaskRom.InstructionClock);
            }


            // A set bit means Schmitt, matching the generator's polarity; for example, 3 gives
            // both levels Schmitt.
            uint value = helper.Get(inputVoltageLevelReg);
            uint value0 = (value >> 0) & 1u;
            uint value1 = (value >> 1) & 1u;
            _ny8MaskRom.InputVoltageHighLevel = value1 == 1u ? InputVoltageLevel.Schmitt : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = value0 == 1u ? InputVoltageLevel.Schmitt : InputVoltageLevel.CMOS;
            // Schmit is read after the levels so the override below can replace them. A register
            // forced to 0x2 by the generator therefore decodes as both CMOS, not as high Schmitt.
            _ny8MaskRom.Schmit = helper.Get(schmitReg) == 0u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
            }

            _ny8MaskRom.LvrControlInHaltMode = helper.Get(lvrControlInHaltMode51JReg) == 0
                ? LvrControlInHaltMode.AutoOff
                : LvrControlInHaltMode.AutoOn;

            // Only E and E1 decode sink drive. For a ROM generated with a NY8A050D body, the
            // forced 1 reads back as LARGE. The daaopt, VPP and current-saving registers are not
            // decoded.
            if (new[] { MaskRomId.NY8A050E, MaskRomId.NY8A050E1 }.Any(item => item == _ny8MaskRom.Id))
            {
                _ny8MaskRom.SinkDriveCurrent = helper.Get(sinkDriveCurrentReg) == 0
                    ? SinkDriveCurrentType.SMALL
                    : SinkDriveCurrentType.LARGE;
            }
            if (new[] { MaskRomId.NY8A050E1 }.Any(item => item == _ny8MaskRom.Id))
            {
                // PB.3 must exist on NY8A050E1 ROMs, since the pin is used without a null check.
                GetPinSettingByName("PB.3", _ny8MaskRom).InputTypeRegisterControl = helper.Get(inputTypeReg) == 0u ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            }
        }

        /// <inheritdoc />
        private byte[] NY8A051ACbFileGenerator(NY8MaskRom maskRom)
        {
            // Same pipeline as the other generators, with the NY8A051A LVR table.
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);

            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);

            PwmBuzzerOutputGenerator(helper, maskRom);

            IrcFreq freq = GetOscFrequency();

            helper.Set(lvrRegGroup[0],
                (uint)new NY8A051ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));

            // enableNmorReg is 0 only when the low oscillator is E_LXT, and 1 otherwise.
            helper.Set(enableNmorReg, maskRom.LowOsc == OscMode.E_LXT ? 0u : 0x1u);

            // Fixed constants written for every NY8A051A ROM; checkBit34Reg and checkBit56Reg get
            // 0x3, setting their two low bits.
            helper.Set(dumpRomReg, 0x0u);
            helper.Set(lfxtalSizeReg, 0x1u);
            helper.Set(unknownReg, 0u);
            helper.Set(prdExtReg, 0u);
            helper.Set(rdPortTypeReg, 1u);
            helper.Set(checkBit1Reg, 0x1u);
            helper.Set(brownOutResetReg, 0x1u);
            helper.Set(checkBit34Reg, 0x3);
            helper.Set(checkBit56Reg, 0x3);

            return helper.ToBytes();
        }

        /// <inheritdoc />
        private void NY8A051ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            // Only the shared sections and the LVR voltage are decoded; enableNmorReg and the
            // fixed constants are not read back.
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);

            InstructionClockOutputPositiveEnableReader(helper);

            PwmBuzzerOutputReader(helper);

            IrcFreq freq = GetOscFrequency();

            _ny8MaskRom.LvrVoltage =
                new NY8A051ALvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[0]), freq,
                    _ny8MaskRom.InstructionClock);

        }

        /// <inheritdoc />
        private byte[] NY8A051BCbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);

            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);

            PwmBuzzerOutputGenerator(helper, maskRom);

            // Inverted: an enabled clamper writes 0.
            helper.Set(oscClamperReg, (uint)(maskRom.OscClamper == OptionSwitch.ENABLE ? 0 : 1));

            IrcFreq freq = GetOscFrequency();

            // NY8A051B uses the NY8A056A LVR table.
            helper.Set(lvrRegGroup[0],
                (uint)new NY8A056ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));

            // Packed two-bit levels where a set bit means Schmitt; this chip has no Schmitt
            // switch, so there is no override.
            uint bit1 = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0x0u : 0x2u);
            uint bit0 = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0x0u : 0x1u);
            helper.Set(inputVoltageLevelReg, bit1 | bit0);

            helper.Set(dumpRomReg, 0x0u);
            // enableNmorReg is fixed at 0 here, unlike NY8A050D and NY8A051E, which write 1.
            helper.Set(enableNmorReg, 0x0u);
            helper.Set(prdExtReg, 0u);
            helper.Set(brownOutResetReg, 0x1u);

            return helper.ToBytes();
        }

        /// <inheritdoc />
        private void NY8A051BCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);

            InstructionClockOutputPositiveEnableReader(helper);

            PwmBuzzerOutputReader(helper);

            // 0 decodes as ENABLE, matching the generator's inversion.
            _ny8MaskRom.OscClamper = helper.Get(oscClamperReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            IrcFreq freq = GetOscFrequency();

            _ny8MaskRom.LvrVoltage =
                new NY8A056ALvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[0]), freq,
                    _ny8MaskRom.InstructionClock);

            // Same layout as the generator: bit 1 is the high level, bit 0 the low level, and set
            // means Schmitt.
            uint value = helper.Get(inputVoltageLevelReg);
            uint value0 = (value >> 0) & 1u;
            uint value1 = (value >> 1) & 1u;
            _ny8MaskRom.InputVoltageHighLevel = value1 == 1u ? InputVoltageLevel.Schmitt : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = value0 == 1u ? InputVoltageLevel.Schmitt : InputVoltageLevel.CMOS;
        }

        /// <inheritdoc />
        private byte[] NY8A051CCbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);

            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);

            PwmBuzzerOutputGenerator(helper, maskRom);

            // Inverted as in NY8A051B: an enabled clamper writes 0.
            helper.Set(oscClamperReg, (uint)(maskRom.OscClamper == OptionSwitch.ENABLE ? 0 : 1));

            IrcFreq freq = GetOscFrequency();

            helper.Set(lvrRegGroup[0],
                (uint)new NY8A051CLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));

            // NY8A051C keeps each level in its own one-bit register instead of packed bits;
            // Schmitt writes 1.
            helper.Set(triggerLevelLReg, maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0x0u : 0x1u);
            helper.Set(triggerLevelHReg, maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0x0u : 0x1u);

            helper.Set(dumpRomReg, 0x0u);
            helper.Set(enableNmorReg, 0x0u);
            helper.Set(prdExtReg, 0u);
            helper.Set(brownOutResetReg, 0x1u);

            return helper.ToBytes();
        }

        /// <inheritdoc />
        private void NY8A051CCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);

            InstructionClockOutputPositiveEnableReader(helper);

            PwmBuzzerOutputReader(helper);

            _ny8MaskRom.OscClamper = helper.Get(oscClamperReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            IrcFreq freq = GetOscFrequency();

            _ny8MaskRom.LvrVoltage =
                new NY8A051CLvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[0]), freq,
                    _ny8MaskRom.InstructionClock);

            // Only an exact 1 decodes as Schmitt; 0 or any other value gives CMOS.
            uint value = helper.Get(triggerLevelLReg);
            uint value1 = helper.Get(triggerLevelHReg);
            _ny8MaskRom.InputVoltageHighLevel = value1 == 1u ? InputVoltageLevel.Schmitt : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = value == 1u ? InputVoltageLevel.Schmitt : InputVoltageLevel.CMOS;
        }

        /// <inheritdoc />
        private byte[] NY8A051ECbFileGenerator(NY8MaskRom maskRom)
        {
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);

            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);

            PwmBuzzerOutputGenerator(helper, maskRom);

            // Only pins supporting OUTPUT_LARGEDRIVE are visited. Feet 1 maps to
            // pb1DriveBufferSizeReg and any other foot to pb2DriveBufferSizeReg, so if several
            // non-1 pins qualify, the last one visited sets pb2.
            foreach (var pin in maskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.OUTPUT_LARGEDRIVE)))
            {
                if (pin.LargeDrive == OptionSwitch.DISABLE)
                {
                    helper.Set((pin.Feet == 1 ? pb1DriveBufferSizeReg : pb2DriveBufferSizeReg), 0u);
                }
                else
                {
                    helper.Set((pin.Feet == 1 ? pb1DriveBufferSizeReg : pb2DriveBufferSizeReg), 1u);
                }
            }

            // The frequency again comes from _ny8MaskRom, and LVR uses the NY8A056A table, as in
            // NY8A051B.
            IrcFreq freq = GetOscFrequency();

            helper.Set(lvrRegGroup[0],
                (uint)new NY8A056ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));

            uint bit1 = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0x0u : 0x2u);
            uint bit0 = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0x0u : 0x1u);
            helper.Set(inputVoltageLevelReg, bit1 | bit0);

            // STRONG writes 0; any other setting writes 1.
            helper.Set(lXtalCurrentEnhance51EReg, (uint)(maskRom.LXtalCurrentEnhance == LXtalCurrentEnhance.STRONG ? 0 : 1));

            // UNKNOWN is stored as Pf_24, so reading back yields Pf_24, never UNKNOWN; other
            // values are written as their enum number.
            helper.Set(buildInCapReg, (uint)(maskRom.ELxtBuildInCap == ELxtBuildInCap.UNKNOWN ? ELxtBuildInCap.Pf_24 : maskRom.ELxtBuildInCap));

            helper.Set(dumpRomReg, 0x0u);
            helper.Set(enableNmorReg, 0x1u);
            helper.Set(prdExtReg, 0u);
            helper.Set(brownOutResetReg, 0x1u);

            return helper.ToBytes();
        }

        /// <inheritdoc />
        private void NY8A051ECbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            // Mirrors the generator, storing decoded values on _ny8MaskRom.
            RegisterHelper helper = NY8CommonItemsReader(br, config);

            IrcFrequencyReader(helper);

            InstructionClockOutputPositiveEnableReader(helper);

            PwmBuzzerOutputReader(helper);

            _ny8MaskRom.OscClamper = helper.Get(oscClamperReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            IrcFreq freq = GetOscFrequency();

            _ny8MaskRom.LvrVoltage =
                new NY8A056ALvrList().GetLvrVoltageType((byte)helper.Get(lvrRegGroup[0]), freq,
                    _ny8MaskRom.InstructionClock);

            uint value = helper.Get(inputVoltageLevelReg);
            uint value0 = (value >> 0) & 1u;
            uint value1 = (value >> 1) & 1u;
            _ny8MaskRom.InputVoltageHighLevel = value1 == 1u ? InputVoltageLevel.Schmitt : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = value0 == 1u ? InputVoltageLevel.Schmitt : InputVoltageLevel.CMOS;

            // Pins whose bit is 1 are set to ENABLE, and pins whose bit is 0 are set to DISABLE.
            foreach (var pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.OUTPUT_LARGEDRIVE)))
            {
                // Uses the generator's Feet mapping, so every non-1 large-drive pin reads the
                // shared pb2 value.
                pin.LargeDrive = helper.Get(pin.Feet == 1 ? pb1DriveBufferSizeReg : pb2DriveBufferSizeReg) == 1u ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }

            // 0 decodes as STRONG, anything else as WEAK.
            _ny8MaskRom.LXtalCurrentEnhance = helper.Get(lXtalCurrentEnhance51EReg) == 0 ? LXtalCurrentEnhance.STRONG : LXtalCurrentEnhance.WEAK;
            // The raw value is cast to the enum without a range check, so a number outside the
            // defined members is kept as is.
            _ny8MaskRom.ELxtBuildInCap = (ELxtBuildInCap)helper.Get(buildInCapReg);
        }

        /// <inheritdoc />
        private byte[] NY8A051FCbFileGenerator(NY8MaskRom maskRom)
        {
            // NY8A051F shares most of the NY8A050D encoding but has no E/E1 body or current-saving
            // branches.
            RegisterHelper helper = NY8CommonItemsGenerator(maskRom);

            IrcFrequencyGenerator(maskRom, helper);

            InstructionClockOutputPositiveEnableGenerator(maskRom, helper);

            PwmBuzzerOutputGenerator(helper, maskRom);

            IrcFreq freq = GetOscFrequency();

            helper.Set(lvrRegGroup[0],
                (uint)new NY8A051FLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, freq, _ny8MaskRom.InstructionClock));

            // Sink drive always follows the setting here, with SMALL writing 0.
            helper.Set(sinkDriveCurrentReg, (maskRom.SinkDriveCurrent == SinkDriveCurrentType.SMALL ? 0u : 1u));

            helper.Set(schmitReg, maskRom.Schmit == OptionSwitch.DISABLE ? 0u : 1u);

            uint bit1 = (maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? 0x0u : 0x2u);
            uint bit0 = (maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? 0x0u : 0x1u);
            // Same override as NY8A050D: with Schmitt disabled, the register is forced to 0x2.
            if (maskRom.Schmit == OptionSwitch.DISABLE)
            {
                bit1 = 0x2u;
                bit0 = 0x0u;
            }
            helper.Set(inputVoltageLevelReg, bit1 | bit0);

            helper.Set(lvrControlInHaltMode51JReg, (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff) ? 0x0u : 0x1u);
            if (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff)
            {
                helper.Set(shortClkReg, 1);
            }

            helper.Set(dumpRomReg, 0x0u);
            helper.Set(enableNmorReg, 0x1u);
            // pncksGroup gets 7 and brownOutReset51FReg gets 0, the same constants as NY8A050D.
            helper.Set(pncksGroup, 7u);
            helper.Set(prdExtReg, 0u);
            helper.Set(brownOutReset51FReg, 0x0u);
            helper.Set(brownOutResetReg, 0x1u);

            return helper.ToBytes();
        }
    }
}
