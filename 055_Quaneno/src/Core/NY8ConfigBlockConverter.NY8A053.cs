/*
 * Converts NY8 mask-ROM option settings to and from binary configuration blocks for three register
 * layouts: the AE51F-style block and the A053 version A and version B blocks. Each generator fills
 * a RegisterHelper field by field from an NY8MaskRom and returns its bytes, and each reader
 * decodes a block from a BinaryReader back into the shared _ny8MaskRom instance. The AE51F and
 * version B paths start from the common-items helpers and then add their own fields, while version
 * A builds and reads its whole layout here. LVR voltage is stored as a raw code from a per-chip
 * lookup keyed by oscillator frequency and instruction clock, so those settings have to be in
 * place before the LVR is written or decoded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace Quaneno.Core
{
    /// <summary>
    /// NY8 Config Block Converter
    /// </summary>
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// NY8 generate the A051DU/A053BD bin file
        /// </summary>
        /// <param name="maskRom">The mask rom.</param>
        /// <returns>
        /// bin data
        /// </returns>
        private byte[] NY8AE51FCbFileGenerator(NY8MaskRom maskRom)
        {
            // The common-items step creates the RegisterHelper that every later Set in this method
            // writes into, so a later Set on the same register replaces any value an earlier
            // helper wrote.
            var registerHelper = NY8CommonItemsGenerator(maskRom);
            this.IrcFrequencyGenerator(maskRom, registerHelper);
            this.InstructionClockOutputPositiveEnableGenerator(maskRom, registerHelper);
            this.PwmBuzzerOutputGenerator(registerHelper, maskRom);
            // The LVR code depends on the LVR voltage, the oscillator frequency and the
            // instruction clock, which is taken from _ny8MaskRom rather than from maskRom. This
            // layout stores it in lvrRegGroup[1], not in lvrRegGroup[0] as the A053 paths do.
            var oscFreq = GetOscFrequency();
            registerHelper.Set(this.lvrRegGroup[1], (uint)new NY8AE51FLvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));
            // Schmitt disabled writes 0, and every other value writes 1.
            registerHelper.Set(this.schmitReg, maskRom.Schmit == OptionSwitch.DISABLE ? (uint)0 : 1);
            // Both levels are packed into one field: a TTL high level sets the value 2 and a TTL
            // low level sets the value 1. For example, high TTL with low CMOS gives 2 | 0 = 2.
            uint con = maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? (uint)0 : 2;
            uint dis = maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? (uint)0 : 1;
            // With Schmitt disabled the chosen levels are ignored and the field is forced to 2.
            // The reader maps this state back to CMOS for both levels because it checks the
            // Schmitt bit.
            if (maskRom.Schmit == OptionSwitch.DISABLE)
            {
                con = 2;
                dis = 0;
            }
            registerHelper.Set(this.inputVoltageLevelReg, con | dis);
            // Only port B pins are visited, and each pin's Feet is used as the index into
            // portBSmallSinkRegGroup, so every PB pin needs a Feet that is valid for that group.
            var pinsWithPB = maskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Port == MicronPort.PB);
            foreach (var pin in pinsWithPB)
            {
                // The encoding is inverted. ENABLE writes 0, while DISABLE and any unexpected
                // value write 1.
                switch (pin.SmallSink)
                {
                    case OptionSwitch.DISABLE:
                        registerHelper.Set(this.portBSmallSinkRegGroup[pin.Feet], 1);
                        break;
                    case OptionSwitch.ENABLE:
                        registerHelper.Set(this.portBSmallSinkRegGroup[pin.Feet], 0);
                        break;
                    default:
                        registerHelper.Set(this.portBSmallSinkRegGroup[pin.Feet], 1);
                        break;
                }
            }
            // In these three fields, Normal write mode, timeout enabled and long period enabled
            // each write 0, and any other value writes 1.
            registerHelper.Set(eePROMWriteModeReg, maskRom.EEPROMWriteMode == EEPROMWriteMode.Normal ? (uint)0 : 1);
            registerHelper.Set(this.eepromWriteTimeout, maskRom.EEPROMWriteTimeout == OptionSwitch.ENABLE ? (uint)0 : 1);
            registerHelper.Set(this.eepromWritePeriod, maskRom.EEPROMLongTimeoutPeriod == OptionSwitch.ENABLE ? (uint)0 : 1);
            // AutoOff writes 0 and also forces shortClkReg to 1. With AlwaysOn, shortClkReg keeps
            // whatever an earlier step wrote.
            registerHelper.Set(this.lvrControlInHaltModeReg, maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff ? (uint)0 : 1);
            if (maskRom.LvrControlInHaltMode == LvrControlInHaltMode.AutoOff)
            {
                registerHelper.Set(this.shortClkReg, 1);
            }
            // The fixed values that follow are written whatever the mask ROM holds, and the reader
            // never decodes them.
            registerHelper.Set(iSavbHReg, 1);
            registerHelper.Set(staticEnHReg, 1);
            registerHelper.Set(iSavbLReg, 0);
            registerHelper.Set(staticEnLReg, 0);
            registerHelper.Set(eeRdT23HReg, 0);
            registerHelper.Set(eeRdT23LReg, 0);
            registerHelper.Set(pwmDutyUploadReg, 0);
            registerHelper.Set(this.dumpRomReg, 1);
            registerHelper.Set(this.enableNmorReg, 1);
            registerHelper.Set(pncksReg, 3);
            registerHelper.Set(this.prdExtReg, 1);
            // daaoptReg is written only for the NY8AE51F id. For any other id it keeps whatever
            // the common step left.
            if(maskRom.Id == MaskRomId.NY8AE51F)
            {
                // Only the last entry of CompatibleBodyHistory is checked. If that entry's Item1
                // is NY8AE51D, daaopt becomes 1. The count test comes first so that an empty
                // history never indexes -1 and just writes 0.
                if (maskRom.CompatibleBodyHistory.Count != 0 &&
                    new MaskRomId[] { MaskRomId.NY8AE51D }.Any(body => body == maskRom.CompatibleBodyHistory[maskRom.CompatibleBodyHistory.Count - 1].Item1))
                {
                    registerHelper.Set(this.daaoptReg, 1);
                }
                else
                {
                    registerHelper.Set(this.daaoptReg, 0);
                }
            }
            return registerHelper.ToBytes();
        }

        /// <summary>
        /// NY8 read the A051DU/A053BD bin file
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="config">The configuration.</param>
        private void NY8AE51FCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            // Mirrors the generator. The common reader consumes the block from br and returns the
            // helper, then the IRC, instruction-clock-output and PWM/buzzer readers decode their
            // fields before the chip-specific ones.
            var registerHelper = NY8CommonItemsReader(br, config);
            this.IrcFrequencyReader(registerHelper);
            this.InstructionClockOutputPositiveEnableReader(registerHelper);
            this.PwmBuzzerOutputReader(registerHelper);
            // Decoding the LVR code uses the oscillator frequency and the InstructionClock already
            // stored in _ny8MaskRom, so it has to follow the steps that fill those settings.
            var oscFreq = GetOscFrequency();
            _ny8MaskRom.LvrVoltage = new NY8AE51FLvrList().GetLvrVoltageType((byte)registerHelper.Get(this.lvrRegGroup[1]), oscFreq, _ny8MaskRom.InstructionClock);
            var inOutLevel = registerHelper.Get(this.inputVoltageLevelReg);
            // This undoes the generator's packing. Bit 0 (the low-level flag) sets
            // InputVoltageLowLevel and bit 1 sets InputVoltageHighLevel. For example, a value of 2
            // gives high TTL and low CMOS.
            var con = inOutLevel & 0b01;
            var dis = (inOutLevel >> 1) & 0b01;
            _ny8MaskRom.InputVoltageHighLevel = dis == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = con == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.Schmit = registerHelper.Get(this.schmitReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            // A disabled Schmitt bit overrides the decoded levels with CMOS. This keeps the forced
            // value 2 that the generator writes in that case from appearing as TTL.
            if (_ny8MaskRom.Schmit == OptionSwitch.DISABLE)
            {
                _ny8MaskRom.InputVoltageHighLevel = InputVoltageLevel.CMOS;
                _ny8MaskRom.InputVoltageLowLevel = InputVoltageLevel.CMOS;
            }
            var pinsWithPB = _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Port == MicronPort.PB);
            foreach (var pin in pinsWithPB)
            {
                // A value of 0 means small sink is enabled, and any nonzero value means disabled,
                // the inverse of the generator.
                pin.SmallSink = registerHelper.Get(this.portBSmallSinkRegGroup[pin.Feet]) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            }
            // Any nonzero write-mode value decodes as Reserved.
            _ny8MaskRom.EEPROMWriteMode = registerHelper.Get(eePROMWriteModeReg) == 0 ? EEPROMWriteMode.Normal : EEPROMWriteMode.Reserved;
            // Only an exact 1 decodes as DISABLE, and any other value, including 0, gives ENABLE.
            _ny8MaskRom.EEPROMWriteTimeout = registerHelper.Get(this.eepromWriteTimeout) == 1 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _ny8MaskRom.EEPROMLongTimeoutPeriod = registerHelper.Get(this.eepromWritePeriod) == 1 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            // LVR halt mode is restored from its own bit only. The shortClk bit the generator may
            // force is not read back.
            _ny8MaskRom.LvrControlInHaltMode = registerHelper.Get(this.lvrControlInHaltModeReg) == 0 ? LvrControlInHaltMode.AutoOff : LvrControlInHaltMode.AlwaysOn;
        }

        /// <summary>
        /// NY8 generate the A053 ver a bin file
        /// </summary>
        /// <param name="maskRom">The mask rom.</param>
        /// <returns>
        /// bin data
        /// </returns>
        private byte[] NY8A053ACbFileGenerater(NY8MaskRom maskRom)
        {
            // Version A does not use the common-items generator. It builds its own helper, so
            // every field of this layout that matters is set explicitly in this method.
            var registerHelper = new RegisterHelper(0, 15, 16383, true);
            // High oscillator codes are IRC = 0, E_HXT = 1 and E_XT = 2, and any other mode falls
            // back to 0 like IRC.
            switch (maskRom.HighOsc)
            {
                case OscMode.IRC:
                    registerHelper.Set(this.highOscReg, 0);
                    break;
                case OscMode.E_HXT:
                    registerHelper.Set(this.highOscReg, 1);
                    break;
                case OscMode.E_XT:
                    registerHelper.Set(this.highOscReg, 2);
                    break;
                default:
                    registerHelper.Set(this.highOscReg, 0);
                    break;
            }
            // The low oscillator has only two codes: IRC = 0 and E_LXT = 1. Unknown modes write 0.
            switch (maskRom.LowOsc)
            {
                case OscMode.IRC:
                    registerHelper.Set(this.lowOscReg, 0);
                    break;
                case OscMode.E_LXT:
                    registerHelper.Set(this.lowOscReg, 1);
                    break;
                default:
                    registerHelper.Set(this.lowOscReg, 0);
                    break;
            }
            // IRC frequencies map to codes 0 to 5 going from FREQ_20 down to FREQ_1. Unlisted
            // frequencies get 2, the same code as FREQ_8, and the reader's default also decodes as
            // FREQ_8.
            switch (maskRom.IrcFreq)
            {
                case IrcFreq.FREQ_20:
                    registerHelper.Set(this.ircFreqReg, 0);
                    break;
                case IrcFreq.FREQ_16:
                    registerHelper.Set(this.ircFreqReg, 1);
                    break;
                case IrcFreq.FREQ_8:
                    registerHelper.Set(this.ircFreqReg, 2);
                    break;
                case IrcFreq.FREQ_4:
                    registerHelper.Set(this.ircFreqReg, 3);
                    break;
                case IrcFreq.FREQ_2:
                    registerHelper.Set(this.ircFreqReg, 4);
                    break;
                case IrcFreq.FREQ_1:
                    registerHelper.Set(this.ircFreqReg, 5);
                    break;
                default:
                    registerHelper.Set(this.ircFreqReg, 2);
                    break;
            }
            // Only the first pin that supports instruction-clock output decides the bit, because
            // both branches break. If no pin supports it, instClockReg is never set here.
            var canUse = maskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.INSTRUCTION_CLOCK_OUTPUT));
            foreach (var pin in canUse)
            {
                if (pin.Type == MicronPinType.INST_CLOCK)
                {
                    registerHelper.Set(this.instClockReg, 1);
                    break;
                }
                else
                {
                    registerHelper.Set(this.instClockReg, 0);
                    break;
                }
            }
            // Clock2 writes 1, while Clock4 and any other value write 0.
            switch (maskRom.InstructionClock)
            {
                case InstructionClockSelection.Clock2:
                    registerHelper.Set(this.instructionClockReg, 1);
                    break;
                case InstructionClockSelection.Clock4:
                    registerHelper.Set(this.instructionClockReg, 0);
                    break;
                default:
                    registerHelper.Set(this.instructionClockReg, 0);
                    break;
            }
            // Any WDT value other than DISABLE is treated as enabled.
            switch (maskRom.Wdt)
            {
                case OptionSwitch.DISABLE:
                    registerHelper.Set(this.wdtReg, 0);
                    break;
                case OptionSwitch.ENABLE:
                    registerHelper.Set(this.wdtReg, 1);
                    break;
                default:
                    registerHelper.Set(this.wdtReg, 1);
                    break;
            }
            // Reset is the default event, so only Interrupt writes 0.
            switch (maskRom.WdtEvent)
            {
                case WdtEvent.Reset:
                    registerHelper.Set(this.wdtEventReg, 1);
                    break;
                case WdtEvent.Interrupt:
                    registerHelper.Set(this.wdtEventReg, 0);
                    break;
                default:
                    registerHelper.Set(this.wdtEventReg, 1);
                    break;
            }
            // An external source and any unknown source write 0, and the instruction counter
            // writes 1.
            switch (maskRom.Timer0Source)
            {
                case TimerSource.External:
                    registerHelper.Set(timer0SourceReg, 0);
                    break;
                case TimerSource.InstructionCounter:
                    registerHelper.Set(timer0SourceReg, 1);
                    break;
                default:
                    registerHelper.Set(timer0SourceReg, 0);
                    break;
            }
            // The reset bit follows only the PB pin with Feet 3. A RESET type there writes 0, any
            // other type writes 1, and if no such pin exists the bit is not written.
            var resetPin = maskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Port == MicronPort.PB && pin.Feet == 3);
            foreach (var pin in resetPin)
            {
                if (pin.Type == MicronPinType.RESET)
                {
                    registerHelper.Set(this.resetReg, 0);
                }
                else
                {
                    registerHelper.Set(this.resetReg, 1);
                }
            }
            // IrCurrect uses SMALL = 0 and LARGE = 1, with unknown values treated as SMALL.
            switch (maskRom.IrCurrect)
            {
                case PwmCurrent.SMALL:
                    registerHelper.Set(irCurrectReg, 0);
                    break;
                case PwmCurrent.LARGE:
                    registerHelper.Set(irCurrectReg, 1);
                    break;
                default:
                    registerHelper.Set(irCurrectReg, 0);
                    break;
            }
            // The frequency for the LVR lookup is taken from _ny8MaskRom, not from maskRom. IRC
            // uses IrcFreq and E_HXT uses HighXTFreq with FREQ_6 raised to FREQ_8. E_XT, and any
            // mode not listed, stays at FREQ_6.
            var oscFreq = IrcFreq.FREQ_6;
            switch (_ny8MaskRom.HighOsc)
            {
                case OscMode.IRC:
                    oscFreq = _ny8MaskRom.IrcFreq;
                    break;
                case OscMode.E_HXT:
                    oscFreq = _ny8MaskRom.HighXTFreq;
                    if (oscFreq == IrcFreq.FREQ_6)
                    {
                        oscFreq = IrcFreq.FREQ_8;
                    }
                    break;
                case OscMode.E_XT:
                    oscFreq = IrcFreq.FREQ_6;
                    break;
            }
            // The version A table writes its code into lvrRegGroup[0], and the reader decodes that
            // same group.
            registerHelper.Set(this.lvrRegGroup[0], (uint)new NY8A053ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));
            // Start-up codes are 18 ms = 3, 72 ms = 1 and 288 ms = 0, with anything else treated
            // as 18 ms. Code 2 is never written.
            switch (maskRom.StartUpTime)
            {
                case TimeBase.Ms18:
                    registerHelper.Set(this.startUpTimeReg, 3);
                    break;
                case TimeBase.Ms72:
                    registerHelper.Set(this.startUpTimeReg, 1);
                    break;
                case TimeBase.Ms288:
                    registerHelper.Set(this.startUpTimeReg, 0);
                    break;
                default:
                    registerHelper.Set(this.startUpTimeReg, 3);
                    break;
            }
            // WDT time base codes are 3.5 ms = 2, 15 ms = 3, 60 ms = 1 and 250 ms = 0, and unknown
            // values fall back to 15 ms.
            switch (maskRom.WdtTimeBase)
            {
                case TimeBase.Ms3_5:
                    registerHelper.Set(this.wdtTimeBaseReg, 2);
                    break;
                case TimeBase.Ms15:
                    registerHelper.Set(this.wdtTimeBaseReg, 3);
                    break;
                case TimeBase.Ms60:
                    registerHelper.Set(this.wdtTimeBaseReg, 1);
                    break;
                case TimeBase.Ms250:
                    registerHelper.Set(this.wdtTimeBaseReg, 0);
                    break;
                default:
                    registerHelper.Set(this.wdtTimeBaseReg, 3);
                    break;
            }
            // The short clock is turned on whenever any external crystal is selected, either E_HXT
            // or E_XT as the high oscillator or E_LXT as the low one.
            var enableShortClock = maskRom.HighOsc == OscMode.E_HXT || maskRom.HighOsc == OscMode.E_XT || maskRom.LowOsc == OscMode.E_LXT;
            registerHelper.Set(this.shortClkReg, enableShortClock ? (uint)1 : 0);
            // The NMOR enable bit is cleared only when the low oscillator is E_LXT.
            registerHelper.Set(this.enableNmorReg, maskRom.LowOsc == OscMode.E_LXT ? (uint)0 : 1);

            // The noise filter is inverted: ENABLE and unknown values write 0, and only DISABLE
            // writes 1.
            switch (maskRom.NoiseFilter)
            {
                case OptionSwitch.DISABLE:
                    registerHelper.Set(this.noiseFilterReg, 1);
                    break;
                case OptionSwitch.ENABLE:
                    registerHelper.Set(this.noiseFilterReg, 0);
                    break;
                default:
                    registerHelper.Set(this.noiseFilterReg, 0);
                    break;
            }
            // pncks starts at 1 and is raised according to the clock source. For IRC it is 3 for 4
            // to 20 MHz, 2 for FREQ_2 and 1 for FREQ_1. Listed E_XT frequencies give 3, and E_HXT
            // always gives 3. For example, IRC at FREQ_2 writes 2, while an E_XT frequency not in
            // the list keeps 1.
            uint pncks = 1;
            switch (maskRom.HighOsc)
            {
                case OscMode.IRC:
                    switch (maskRom.IrcFreq)
                    {
                        case IrcFreq.FREQ_20:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_16:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_8:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_4:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_2:
                            pncks = 2;
                            break;
                        case IrcFreq.FREQ_1:
                            pncks = 1;
                            break;
                    }
                    break;
                case OscMode.E_XT:
                    switch (maskRom.HighXTFreq)
                    {
                        case IrcFreq.FREQ_20:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_16:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_12:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_10:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_8:
                            pncks = 3;
                            break;
                        case IrcFreq.FREQ_6:
                            pncks = 3;
                            break;
                    }
                    break;
                case OscMode.E_HXT:
                    pncks = 3;
                    break;
            }
            registerHelper.Set(pncksReg, pncks);
            // AlwaysOn writes 0, and RegisterControl or any unknown value writes 1.
            switch (maskRom.LvrSetting)
            {
                case LvrSetting.AlwaysOn:
                    registerHelper.Set(this.lvrSettingReg, 0);
                    break;
                case LvrSetting.RegisterControl:
                    registerHelper.Set(this.lvrSettingReg, 1);
                    break;
                default:
                    registerHelper.Set(this.lvrSettingReg, 1);
                    break;
            }
            // VDD codes are 3.0 V = 0, 4.5 V = 1 and 5.0 V = 3, with 3 also used for unknown
            // values. Code 2 is never written.
            switch (maskRom.VddVoltage)
            {
                case VddVoltage.V3_0:
                    registerHelper.Set(this.vddVoltageReg, 0);
                    break;
                case VddVoltage.V4_5:
                    registerHelper.Set(this.vddVoltageReg, 1);
                    break;
                case VddVoltage.V5_0:
                    registerHelper.Set(this.vddVoltageReg, 3);
                    break;
                default:
                    registerHelper.Set(this.vddVoltageReg, 3);
                    break;
            }
            // These fixed values are written for every version A block. dumpRomReg is 0 here but 1
            // in the AE51F layout.
            registerHelper.Set(this.resbOutReg, 1);
            registerHelper.Set(this.dumpRomReg, 0);
            registerHelper.Set(this.lfxtalSizeReg, 1);
            registerHelper.Set(this.ckfiliterReg, 1);
            registerHelper.Set(this.opccReg, 1);
            registerHelper.Set(this.unknownReg, 0);
            registerHelper.Set(this.blankBitReg, 0);
            return registerHelper.ToBytes();
        }

        /// <summary>
        /// NY8 read the A053 ver a bin file
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="config">The configuration.</param>
        private void NY8A053ACbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            // Exactly 32 bytes are read. BinaryReader.ReadByte throws EndOfStreamException if the
            // stream ends earlier, so a short block fails before anything is decoded.
            var binList = new List<byte>();
            for (int i = 0; i < 32; i++)
            {
                binList.Add(br.ReadByte());
            }
            // The helper wraps the 32 bytes read above. It is given different arguments from the
            // generator's, since here it parses existing data.
            var registerHelper = new RegisterHelper(binList.ToArray(), 0, 0, true);
            // Every pin supporting both IR_TX and LARGE_IR_TX is set to type IR_TX before any
            // field is decoded, whatever the block contains.
            var irPins = _ny8MaskRom.Pins.Where(pin => pin.Supports(MicronPinFunction.IR_TX) &&
                                                      pin.Supports(MicronPinFunction.LARGE_IR_TX));
            foreach (NY8MicronPin pin in irPins)
            {
                pin.Type = MicronPinType.IR_TX;
            }
            // This reverses the generator's mapping, and unknown codes decode as IRC.
            switch (registerHelper.Get(highOscReg))
            {
                case 0:
                    _ny8MaskRom.HighOsc = OscMode.IRC;
                    break;
                case 1:
                    _ny8MaskRom.HighOsc = OscMode.E_HXT;
                    break;
                case 2:
                    _ny8MaskRom.HighOsc = OscMode.E_XT;
                    break;
                default:
                    _ny8MaskRom.HighOsc = OscMode.IRC;
                    break;
            }
            // Low oscillator codes other than 1 decode as IRC.
            switch (registerHelper.Get(lowOscReg))
            {
                case 0:
                    _ny8MaskRom.LowOsc = OscMode.IRC;
                    break;
                case 1:
                    _ny8MaskRom.LowOsc = OscMode.E_LXT;
                    break;
                default:
                    _ny8MaskRom.LowOsc = OscMode.IRC;
                    break;
            }
            // Codes 0 to 5 reverse the generator's table, and code 6 or higher decodes as FREQ_8.
            switch (registerHelper.Get(ircFreqReg))
            {
                case 0:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_20;
                    break;
                case 1:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_16;
                    break;
                case 2:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_8;
                    break;
                case 3:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_4;
                    break;
                case 4:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_2;
                    break;
                case 5:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_1;
                    break;
                default:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_8;
                    break;
            }
            // The second filter does not depend on the pin. When the bit is 1, every pin
            // supporting instruction-clock output becomes INST_CLOCK, and when it is 0, no pin
            // type is changed. The generator looks only at the first such pin.
            var instClkPins = _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                                              .Where(pin => pin.Supports(MicronPinFunction.INSTRUCTION_CLOCK_OUTPUT))
                                              .Where(pin => registerHelper.Get(instClockReg) == 1);
            foreach (NY8MicronPin pin in instClkPins)
            {
                pin.Type = MicronPinType.INST_CLOCK;
            }
            // Only an exact 1 gives Clock2.
            _ny8MaskRom.InstructionClock = registerHelper.Get(instructionClockReg) == 1 ? InstructionClockSelection.Clock2 : InstructionClockSelection.Clock4;
            _ny8MaskRom.Wdt = registerHelper.Get(wdtReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            _ny8MaskRom.WdtEvent = registerHelper.Get(wdtEventReg) == 1 ? WdtEvent.Reset : WdtEvent.Interrupt;
            // When the reset bit is 0, every pin supporting RESET is given the RESET type, not
            // only PB pin 3, which the generator checks. A 1 leaves pin types unchanged.
            var resetFun = from pin in _ny8MaskRom.Pins.Cast<NY8MicronPin>()
                           where pin.Supports(MicronPinFunction.RESET)
                           where registerHelper.Get(resetReg) == 0
                           select pin;
            foreach (NY8MicronPin pin in resetFun)
            {
                pin.Type = MicronPinType.RESET;
            }
            _ny8MaskRom.Timer0Source = registerHelper.Get(timer0SourceReg) == 1 ? TimerSource.InstructionCounter
                                                                                         : TimerSource.External;
            _ny8MaskRom.IrCurrect = registerHelper.Get(irCurrectReg) == 1 ? PwmCurrent.LARGE
                                                                         : PwmCurrent.SMALL;
            // Code 2 and any unexpected code fall through to the default and decode as 18 ms, the
            // same as code 3.
            switch (registerHelper.Get(startUpTimeReg))
            {
                case 1:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms72;
                    break;
                case 0:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms288;
                    break;
                case 3:
                default:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms18;
                    break;
            }
            // Unexpected codes decode as 15 ms, the generator's default.
            switch (registerHelper.Get(wdtTimeBaseReg))
            {
                case 2:
                    _ny8MaskRom.WdtTimeBase = TimeBase.Ms3_5;
                    break;
                case 1:
                    _ny8MaskRom.WdtTimeBase = TimeBase.Ms60;
                    break;
                case 0:
                    _ny8MaskRom.WdtTimeBase = TimeBase.Ms250;
                    break;
                case 3:
                default:
                    _ny8MaskRom.WdtTimeBase = TimeBase.Ms15;
                    break;
            }
            // Code 2 and unknown codes decode as 5.0 V.
            switch (registerHelper.Get(vddVoltageReg))
            {
                case 0:
                    _ny8MaskRom.VddVoltage = VddVoltage.V3_0;
                    break;
                case 1:
                    _ny8MaskRom.VddVoltage = VddVoltage.V4_5;
                    break;
                case 3:
                default:
                    _ny8MaskRom.VddVoltage = VddVoltage.V5_0;
                    break;
            }
            // Only an exact 1 means the filter is disabled.
            _ny8MaskRom.NoiseFilter = registerHelper.Get(noiseFilterReg) == 1 ? OptionSwitch.DISABLE
                                                                              : OptionSwitch.ENABLE;
            _ny8MaskRom.LvrSetting = registerHelper.Get(lvrSettingReg) == 1 ? LvrSetting.RegisterControl
                                                                            : LvrSetting.AlwaysOn;
            // Version 0 blocks decode the LVR from a fixed table of raw codes, with no dependence
            // on frequency. Other versions use the frequency-aware lookup in the else branch.
            if (config.ConfigVersion == 0)
            {
                // Each listed raw code maps to one LVR voltage. Code 231 and any code not listed
                // decode as V18.
                switch (registerHelper.Get(lvrRegGroup[0]))
                {
                    case 225:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V20;
                        break;
                    case 97:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V22;
                        break;
                    case 64:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V24;
                        break;
                    case 7:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V27;
                        break;
                    case 6:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V30;
                        break;
                    case 3:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V33;
                        break;
                    case 2:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V36;
                        break;
                    case 0:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V42;
                        break;
                    case 231:
                    default:
                        _ny8MaskRom.LvrVoltage = LvrVoltage.V18;
                        break;
                }
                // The version 0 format gives no separate field for the HXT crystal frequency, so
                // it is inferred from the decoded LVR voltage and the instruction clock. For
                // example, V24 gives FREQ_10 with Clock2 but FREQ_20 with Clock4.
                if (_ny8MaskRom.HighOsc == OscMode.E_HXT)
                {
                    switch (_ny8MaskRom.InstructionClock)
                    {
                        case InstructionClockSelection.Clock2:
                            // The table above never produces V32 or V35, and those cases return
                            // without touching HighXTFreq. Each matched case returns at once, and
                            // unmatched paths reach the final return.
                            switch (_ny8MaskRom.LvrVoltage)
                            {
                                case LvrVoltage.V32:
                                case LvrVoltage.V35:
                                    return;
                                case LvrVoltage.V18:
                                case LvrVoltage.V20:
                                case LvrVoltage.V22:
                                    _ny8MaskRom.HighXTFreq = IrcFreq.FREQ_8;
                                    return;
                                case LvrVoltage.V24:
                                    _ny8MaskRom.HighXTFreq = IrcFreq.FREQ_10;
                                    return;
                                case LvrVoltage.V27:
                                    _ny8MaskRom.HighXTFreq = IrcFreq.FREQ_12;
                                    return;
                                case LvrVoltage.V30:
                                case LvrVoltage.V33:
                                    _ny8MaskRom.HighXTFreq = IrcFreq.FREQ_16;
                                    return;
                                case LvrVoltage.V42:
                                case LvrVoltage.V36:
                                    _ny8MaskRom.HighXTFreq = IrcFreq.FREQ_20;
                                    return;
                            }
                            break;
                        case InstructionClockSelection.Clock4:
                            // With Clock4, the same voltages map to higher crystal frequencies
                            // than with Clock2.
                            switch (_ny8MaskRom.LvrVoltage)
                            {
                                case LvrVoltage.V32:
                                case LvrVoltage.V35:
                                    return;
                                case LvrVoltage.V18:
                                    _ny8MaskRom.HighXTFreq = IrcFreq.FREQ_8;
                                    return;
                                case LvrVoltage.V20:
                                case LvrVoltage.V22:
                                    _ny8MaskRom.HighXTFreq = IrcFreq.FREQ_16;
                                    return;
                                case LvrVoltage.V24:
                                case LvrVoltage.V27:
                                case LvrVoltage.V30:
                                case LvrVoltage.V42:
                                case LvrVoltage.V33:
                                case LvrVoltage.V36:
                                    _ny8MaskRom.HighXTFreq = IrcFreq.FREQ_20;
                                    return;
                            }
                            break;
                    }
                }
            }
            else
            {
                // This mirrors the generator's frequency choice, except that E_HXT takes its
                // frequency from config.ExternalOscillatorClock instead of the mask ROM, with
                // FREQ_6 still raised to FREQ_8.
                var oscFreq = IrcFreq.FREQ_6;
                switch (_ny8MaskRom.HighOsc)
                {
                    case OscMode.IRC:
                        oscFreq = _ny8MaskRom.IrcFreq;
                        break;
                    case OscMode.E_HXT:
                        oscFreq = config.ExternalOscillatorClock;
                        if (oscFreq == IrcFreq.FREQ_6)
                        {
                            oscFreq = IrcFreq.FREQ_8;
                        }
                        break;
                    case OscMode.E_XT:
                        oscFreq = IrcFreq.FREQ_6;
                        break;
                }
                // The lookup reads the same lvrRegGroup[0] code the generator writes, keyed by the
                // frequency chosen above and the instruction clock decoded earlier.
                _ny8MaskRom.LvrVoltage = new NY8A053ALvrList().GetLvrVoltageType((byte)registerHelper.Get(this.lvrRegGroup[0]), oscFreq, _ny8MaskRom.InstructionClock);
            }

            return;
        }

        /// <summary>
        /// NY8 generate the A053 ver B bin file
        /// </summary>
        /// <param name="maskRom">The mask rom.</param>
        /// <returns>
        /// bin data
        /// </returns>
        private byte[] NY8A053BCbFileGenerator(NY8MaskRom maskRom)
        {
            // Version B starts from the common items and shared IRC and clock-output helpers like
            // the AE51F layout, but it handles PWM and buzzer on PB2 inline.
            var registerHelper = this.NY8CommonItemsGenerator(maskRom);
            this.IrcFrequencyGenerator(maskRom, registerHelper);
            this.InstructionClockOutputPositiveEnableGenerator(maskRom, registerHelper);
            // pwmBuzzerAtPb2Reg is inverted: 0 when PWM or buzzer is enabled on PB2, otherwise 1.
            // For example, PWM enabled with the buzzer disabled writes 0, then pwm = 1 and buzzer
            // = 0.
            var isPwmEnableAtPb2 = maskRom.PwmAtPb2 == OptionSwitch.ENABLE || maskRom.BuzzerAtPb2 == OptionSwitch.ENABLE;
            registerHelper.Set(this.pwmBuzzerAtPb2Reg, isPwmEnableAtPb2 ? (uint)0 : 1);
            if (isPwmEnableAtPb2)
            {
                registerHelper.Set(this.pwmReg, maskRom.PwmAtPb2 == OptionSwitch.ENABLE ? (uint)1 : 0);
                registerHelper.Set(this.buzzerReg, maskRom.BuzzerAtPb2 == OptionSwitch.ENABLE ? (uint)1 : 0);
            }
            else
            {
                registerHelper.Set(this.pwmReg, 0);
                registerHelper.Set(this.buzzerReg, 0);
            }
            // Version B uses the NY8A056A LVR table and lvrRegGroup[0], and its reader decodes
            // with the same table.
            var oscFreq = GetOscFrequency();
            registerHelper.Set(this.lvrRegGroup[0], (uint)new NY8A056ALvrList().GetLvrVoltageValue(maskRom.LvrVoltage, oscFreq, _ny8MaskRom.InstructionClock));
            // The levels use the same packing as the AE51F layout, but with no Schmitt override.
            uint con = maskRom.InputVoltageHighLevel == InputVoltageLevel.CMOS ? (uint)0 : 2;
            uint dis = maskRom.InputVoltageLowLevel == InputVoltageLevel.CMOS ? (uint)0 : 1;
            registerHelper.Set(this.inputVoltageLevelReg, con | dis);
            // Fixed values for this layout. prdExtReg is 0 here and 1 in the AE51F layout.
            registerHelper.Set(this.dumpRomReg, 0);
            registerHelper.Set(this.prdExtReg, 0);
            registerHelper.Set(this.brownOutResetReg, 1);
            return registerHelper.ToBytes();
        }

        /// <summary>
        /// NY8 read the A053 ver B bin file
        /// </summary>
        /// <param name="br">The br.</param>
        /// <param name="config">The configuration.</param>
        private void NY8A053BCbFileReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var registerHelper = NY8CommonItemsReader(br, config);
            this.IrcFrequencyReader(registerHelper);
            this.InstructionClockOutputPositiveEnableReader(registerHelper);
            // Every PWM1-capable pin takes the single pwmReg bit. Since all of them get the same
            // value, hasPWM1 ends up equal to that bit, and it stays false when no pin supports
            // PWM1.
            var hasPWM1 = false;
            var pwmPins = _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.PWM1_OUTPUT));
            foreach (var pin in pwmPins)
            {
                pin.PwmOutput = registerHelper.Get(pwmReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                hasPWM1 = pin.PwmOutput == OptionSwitch.ENABLE;
            }
            var hasBuzzer1 = false;
            // The buzzer pins follow the same rule with buzzerReg, so hasBuzzer1 is false if no
            // pin supports buzzer output.
            var buzzerPins = _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.BUZZER1_OUTPUT));
            foreach (var pin in buzzerPins)
            {
                pin.BuzzerOutput = registerHelper.Get(buzzerReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                hasBuzzer1 = pin.BuzzerOutput == OptionSwitch.ENABLE;
            }
            // The PB2 flags follow the decoded pin outputs only when the PB2 register is 0, the
            // generator's "enabled" code. Otherwise both are cleared.
            if (registerHelper.Get(pwmBuzzerAtPb2Reg) == 0)
            {
                _ny8MaskRom.PwmAtPb2 = hasPWM1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                _ny8MaskRom.BuzzerAtPb2 = hasBuzzer1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            }
            else
            {
                _ny8MaskRom.PwmAtPb2 = OptionSwitch.DISABLE;
                _ny8MaskRom.BuzzerAtPb2 = OptionSwitch.DISABLE;
            }
            // The LVR is decoded after the IRC and clock readers so that the frequency and
            // instruction clock in _ny8MaskRom are already filled in.
            var oscFreq = GetOscFrequency();
            _ny8MaskRom.LvrVoltage = new NY8A056ALvrList().GetLvrVoltageType((byte)registerHelper.Get(this.lvrRegGroup[0]), oscFreq, _ny8MaskRom.InstructionClock);
            // Same bit split as in the AE51F reader: bit 1 gives the high level and bit 0 the low
            // level. There is no Schmitt check in this layout.
            var inOutLevel = registerHelper.Get(this.inputVoltageLevelReg);
            var con = inOutLevel & 0b01;
            var dis = (inOutLevel >> 1) & 0b01;
            _ny8MaskRom.InputVoltageHighLevel = dis == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
            _ny8MaskRom.InputVoltageLowLevel = con == 1 ? InputVoltageLevel.TTL : InputVoltageLevel.CMOS;
        }
    }
}
