/*
 * Converts NY8 configuration words in both directions for many mask ROM bodies. LoadFrom picks a
 * per-body reader by the `_ny8MaskRom.Id` of the held ROM object and turns any exception into a
 * false result. The reader helpers decode register fields from the raw bytes and write the decoded
 * options back onto that same held `_ny8MaskRom`. The generator helpers go the other way: they
 * take a mask ROM, start from an all-ones register image and encode each option into its field.
 * Generator and reader pairs share the same field handles, so each written code is read back
 * through the same field with the matching value table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.Core
{
    internal partial class NY8ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// The mask ROM that LoadFrom dispatches on and that every reader method in this class
        /// updates in place; the generator methods instead take the ROM as a parameter.
        /// </summary>
        private readonly NY8MaskRom _ny8MaskRom;

        /// <summary>
        /// Returns true when the body's reader ran without throwing, and also when the Id matches
        /// no case, because the default branch does nothing. Null checks on the ROM and config run
        /// before the try, so those two cases throw ArgumentException instead of returning false.
        /// </summary>
        private bool LoadFrom(byte[] bytes, int index, NY8ConfigBlockConvertConfig config)
        {
            if (_ny8MaskRom == null)
            {
                throw new ArgumentException("NY8MicronMaskRom is null!");
            }
            if (config == null)
            {
                throw new ArgumentException("NY8ConfigBlockConvertConfig is null!");
            }
            try
            {
                // The stream starts at `index` and covers the rest of the array. A null `bytes` or
                // an out-of-range `index` throws here, inside the try, so either one ends as a
                // false result rather than an exception.
                var br = new BinaryReader(new MemoryStream(bytes, index, bytes.Length - index));
                // Several bodies share one reader, for example NY8A050D, NY8A050E and NY8A050E1
                // all go to NY8A050DCbFileReader, so adding a body that shares a layout only needs
                // another case label.
                switch (_ny8MaskRom.Id)
                {
                    case MaskRomId.NY8A050D:
                    case MaskRomId.NY8A050E:
                    case MaskRomId.NY8A050E1:
                        NY8A050DCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A051A:
                        NY8A051ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A051B:
                    case MaskRomId.NY8A051D:
                        NY8A051BCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A051C:
                        NY8A051CCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A051E:
                        NY8A051ECbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A051F:
                        NY8A051FCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A051G:
                    case MaskRomId.NY8A051L:
                        NY8A051GCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A051H:
                    case MaskRomId.NY8A051H1:
                        NY8A051HCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A051J:
                    case MaskRomId.NY8A051K:
                        NY8A051JCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8AE51D:
                        NY8AE51DCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8AE51F:
                        NY8AE51FCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A053A:
                        NY8A053ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A053B:
                        NY8A053BCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A053D:
                        NY8A053DCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A053E:
                    case MaskRomId.NY8A052E:
                        NY8A053ECbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A054A:
                        NY8A054ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A054D:
                        NY8A054DCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A054E:
                    case MaskRomId.NY8A054E1:
                        NY8A054ECbFileReader(br, config);
                        break;
                    case MaskRomId.NY8A056A:
                        NY8A056ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8B060D:
                    case MaskRomId.NY8B060E:
                        NY8B060ECbFileReader(br, config);
                        break;
                    case MaskRomId.NY8B062A:
                        NY8B062ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8B062B:
                        NY8B062BCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8B062D:
                    case MaskRomId.NY8B061D:
                        NY8B062DCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8B061F:
                    case MaskRomId.NY8B060F:
                        NY8B061FCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8B062E:
                    case MaskRomId.NY8B061E:
                    case MaskRomId.NY8B062F:
                    case MaskRomId.NY8B062F1:
                        NY8B062ECbFileReader(br, config);
                        break;
                    case MaskRomId.NY8B071A:
                        NY8B071ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8B072A:
                        NY8B072ACbFileReader(br, config);
                        break;

                    case MaskRomId.NY8BM72A:
                        NY8BM72ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8BE62D:
                        NY8BE62DCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8BM62D:
                    case MaskRomId.NY8BM61D:
                        NY8BM62DCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8TM52D:
                    case MaskRomId.NY8TM53D:
                        NY8TM52DCbFileReader(br, config);
                        break;
                    case MaskRomId.NY8BE64A:
                    case MaskRomId.NY8TE64A:
                    case MaskRomId.NY8TM64A:
                        NY8TE64ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8BM84A:
                    case MaskRomId.NY8F2481:
                        NY8BM84ACbFileReader(br, config);
                        break;
                    case MaskRomId.NY8F2241:
                    case MaskRomId.NY8F1241:
                        NY8F2241CbFileReader(br, config);
                        break;
                    // An unknown Id reads nothing, leaves `_ny8MaskRom` untouched, and still
                    // reports success.
                    default:
                        break;
                }
            }
            catch
            {
                // Any failure in a body reader, including running out of bytes, is reported only
                // as false; the exception and how far the reader got are discarded.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a word with every ROM bus bit set. For example, a bus width of 14 gives (1
        /// &lt;&lt; 14) - 1 = 0x3FFF, and a width of 16 gives 0xFFFF.
        /// </summary>
        private int GetDefaultValue(NY8MaskRom maskRom)
        {
            return (1 << maskRom.RomBusWidth) - 1;
        }

        /// <summary>
        /// Encodes the options that the NY8 bodies share into a fresh register image of
        /// ConfigSizeInWord words, seeded with the all-ones value, and returns it for the caller to
        /// add body-specific fields. Each switch maps an enum to a field code, and the default
        /// branch of each repeats one of the explicit codes. Fields that no branch touches keep the
        /// seeded value.
        /// </summary>
        private RegisterHelper NY8CommonItemsGenerator(NY8MaskRom maskRom)
        {
            var reg = new RegisterHelper(0, maskRom.ConfigSizeInWord - 1, (uint)GetDefaultValue(maskRom), true);
            switch (maskRom.HighOsc)
            {
                case OscMode.IRC:
                    // For set-all-one bodies, the internal oscillator is encoded as 3 instead of
                    // 0. NY8CommonItemsReader maps 3 back to IRC through its default branch, so
                    // the round trip still yields IRC.
                    if (IsSetAllOneBody(maskRom))
                    {
                        reg.Set(highOscReg, 3);
                    }
                    else
                    {
                        reg.Set(highOscReg, 0);
                    }
                    break;
                case OscMode.E_HXT:
                    reg.Set(highOscReg, 1);
                    break;
                case OscMode.E_XT:
                    reg.Set(highOscReg, 2);
                    break;
                default:
                    reg.Set(highOscReg, 0);
                    break;
            }
            switch (maskRom.LowOsc)
            {
                case OscMode.IRC:
                    reg.Set(lowOscReg, 0);
                    break;
                case OscMode.E_LXT:
                    reg.Set(lowOscReg, 1);
                    break;
                default:
                    reg.Set(lowOscReg, 0);
                    break;
            }
            switch (maskRom.InstructionClock)
            {
                case InstructionClockSelection.Clock2:
                    reg.Set(instructionClockReg, 1);
                    break;
                case InstructionClockSelection.Clock4:
                    reg.Set(instructionClockReg, 0);
                    break;
                default:
                    reg.Set(instructionClockReg, 0);
                    break;
            }
            switch (maskRom.Wdt)
            {
                case OptionSwitch.DISABLE:
                    reg.Set(wdtReg, 0);
                    break;
                case OptionSwitch.ENABLE:
                    reg.Set(wdtReg, 1);
                    break;
                default:
                    reg.Set(wdtReg, 1);
                    break;
            }
            switch (maskRom.WdtEvent)
            {
                case WdtEvent.Reset:
                    reg.Set(wdtEventReg, 1);
                    break;
                case WdtEvent.Interrupt:
                    reg.Set(wdtEventReg, 0);
                    break;
                default:
                    reg.Set(wdtEventReg, 1);
                    break;
            }
            switch (maskRom.Timer0Source)
            {
                case TimerSource.Internal:
                    reg.Set(timer0SourceReg, 1);
                    break;
                case TimerSource.External:
                    reg.Set(timer0SourceReg, 0);
                    break;
                default:
                    reg.Set(timer0SourceReg, 0);
                    break;
            }
            // Each reset-capable pin writes the same field, so when there are several such pins
            // the last one's type decides the value: 0 if that pin is RESET, 1 otherwise. With no
            // reset-capable pin, resetReg keeps the seeded all-ones value.
            var resetPin = maskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.RESET)).ToArray();
            foreach (var pin in resetPin)
            {
                if (pin.Type == MicronPinType.RESET)
                {
                    reg.Set(resetReg, 0);
                }
                else
                {
                    reg.Set(resetReg, 1);
                }
            }
            switch (maskRom.IrCurrect)
            {
                case PwmCurrent.SMALL:
                    reg.Set(irCurrectReg, 0);
                    break;
                case PwmCurrent.LARGE:
                    reg.Set(irCurrectReg, 1);
                    break;
                default:
                    reg.Set(irCurrectReg, 0);
                    break;
            }
            // Start-up time is split across two fields. startUpTimeReg2 = 0 alone means Ms0_14,
            // which leaves startUpTimeReg at its seed. Otherwise startUpTimeReg2 = 1 and
            // startUpTimeReg holds 2/3/1/0 for Ms4_5/Ms18/Ms72/Ms288. For example, Ms72 gives
            // startUpTimeReg 1 and startUpTimeReg2 1.
            switch (maskRom.StartUpTime)
            {
                case TimeBase.Ms0_14:
                    reg.Set(startUpTimeReg2, 0);
                    break;
                case TimeBase.Ms4_5:
                    reg.Set(startUpTimeReg, 2);
                    reg.Set(startUpTimeReg2, 1);
                    break;
                case TimeBase.Ms18:
                    reg.Set(startUpTimeReg, 3);
                    reg.Set(startUpTimeReg2, 1);
                    break;
                case TimeBase.Ms72:
                    reg.Set(startUpTimeReg, 1);
                    reg.Set(startUpTimeReg2, 1);
                    break;
                case TimeBase.Ms288:
                    reg.Set(startUpTimeReg, 0);
                    reg.Set(startUpTimeReg2, 1);
                    break;
                default:
                    reg.Set(startUpTimeReg, 3);
                    reg.Set(startUpTimeReg2, 1);
                    break;
            }
            // The codes are not in time order: 2 = Ms3_5, 3 = Ms15, 1 = Ms60, 0 = Ms250. Any other
            // time base falls back to 3, the Ms15 code.
            switch (maskRom.WdtTimeBase)
            {
                case TimeBase.Ms3_5:
                    reg.Set(wdtTimeBaseReg, 2);
                    break;
                case TimeBase.Ms15:
                    reg.Set(wdtTimeBaseReg, 3);
                    break;
                case TimeBase.Ms60:
                    reg.Set(wdtTimeBaseReg, 1);
                    break;
                case TimeBase.Ms250:
                    reg.Set(wdtTimeBaseReg, 0);
                    break;
                default:
                    reg.Set(wdtTimeBaseReg, 3);
                    break;
            }
            // This flag is derived, not copied from an option. It is 1 when either the high or the
            // low oscillator uses an external crystal mode. For example, IRC high with E_LXT low
            // gives 1. The reader does not decode this field.
            bool hasXt = maskRom.HighOsc == OscMode.E_HXT || maskRom.HighOsc == OscMode.E_XT || maskRom.LowOsc == OscMode.E_LXT;
            reg.Set(shortClkReg, hasXt ? 1U : 0U);
            // The polarity is inverted here: DISABLE writes 1 and ENABLE writes 0. The reader
            // mirrors this, reading 1 as DISABLE.
            switch (maskRom.NoiseFilter)
            {
                case OptionSwitch.DISABLE:
                    reg.Set(noiseFilterReg, 1);
                    break;
                case OptionSwitch.ENABLE:
                    reg.Set(noiseFilterReg, 0);
                    break;
                default:
                    reg.Set(noiseFilterReg, 0);
                    break;
            }
            switch (maskRom.LvrSetting)
            {
                case LvrSetting.AlwaysOn:
                    reg.Set(lvrSettingReg, 0);
                    break;
                case LvrSetting.RegisterControl:
                    reg.Set(lvrSettingReg, 1);
                    break;
                default:
                    reg.Set(lvrSettingReg, 1);
                    break;
            }
            // The next four fields are single-bit choices. PowerOnClock Low gives 0, ExCkiSyncMode
            // DISABLE gives 0, FromRegister gives 0, and Xtl32KSpeedUp ENABLE gives 0 (inverted,
            // like the noise filter). Every other value gives 1.
            if (maskRom.PowerOnClock == PowerOnClock.Low)
            {
                reg.Set(oscmdinitialReg, 0);
            }
            else
            {
                reg.Set(oscmdinitialReg, 1);
            }
            if (maskRom.ExCkiSyncMode == OptionSwitch.DISABLE)
            {
                reg.Set(t0CkpsReg, 0);
            }
            else
            {
                reg.Set(t0CkpsReg, 1);
            }
            if (maskRom.ReadIoSource == ReadIoSource.FromRegister)
            {
                reg.Set(rdPortTypeReg, 0);
            }
            else
            {
                reg.Set(rdPortTypeReg, 1);
            }
            if (maskRom.Xtl32KSpeedUp == OptionSwitch.ENABLE)
            {
                reg.Set(xtl32K_SpeedUpReg, 0);
            }
            else
            {
                reg.Set(xtl32K_SpeedUpReg, 1);
            }
            // Voltage codes skip 2: V3_0 = 0, V4_5 = 1, V5_0 = 3. Any other voltage also writes 3.
            switch (maskRom.VddVoltage)
            {
                case VddVoltage.V3_0:
                    reg.Set(vddVoltageReg, 0);
                    break;
                case VddVoltage.V4_5:
                    reg.Set(vddVoltageReg, 1);
                    break;
                case VddVoltage.V5_0:
                    reg.Set(vddVoltageReg, 3);
                    break;
                default:
                    reg.Set(vddVoltageReg, 3);
                    break;
            }
            // These fields are fixed constants, whatever options the ROM has, and nothing in the
            // reader decodes them.
            reg.Set(prdExtReg, 0);
            reg.Set(checkBit1Reg, 0);
            reg.Set(blankBitReg, 0);
            reg.Set(brownOutResetReg, 0);
            reg.Set(checkBit34Reg, 1);
            reg.Set(checkBit56Reg, 2);

            return reg;
        }

        /// <summary>
        /// Reads the shared options back from the stream into `_ny8MaskRom` and returns the decoded
        /// register image so that a body reader can decode its own extra fields from it. The
        /// mapping mirrors NY8CommonItemsGenerator. Codes that have no explicit case fall to the
        /// same defaults the generator uses.
        /// </summary>
        private RegisterHelper NY8CommonItemsReader(BinaryReader br, NY8ConfigBlockConvertConfig config)
        {
            var bytes = new List<byte>();
            // Each configuration word takes two bytes, so a ROM with 4 words consumes 8 bytes. If
            // the stream runs short, ReadByte throws EndOfStreamException, which this method does
            // not catch.
            for (int i = 0; i < _ny8MaskRom.ConfigSizeInWord * 2; i++)
            {
                bytes.Add(br.ReadByte());
            }
            // The register is built from exactly the bytes consumed, so the stream is left at the
            // first byte after the common block for any further reads.
            var reg = new RegisterHelper(bytes.ToArray(), 0, 0, true);
            // Code 3, which the generator writes for IRC on set-all-one bodies, lands in the
            // default branch and also decodes as IRC.
            switch (reg.Get(highOscReg))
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
            switch (reg.Get(lowOscReg))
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
            // Single-bit options are decoded by comparing to 1 or 0. Any other value read back
            // takes the second branch. For example, a Wdt field of 0 gives DISABLE.
            _ny8MaskRom.InstructionClock = reg.Get(instructionClockReg) == 1 ? InstructionClockSelection.Clock2 : InstructionClockSelection.Clock4;
            _ny8MaskRom.Wdt = reg.Get(wdtReg) == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            _ny8MaskRom.WdtEvent = reg.Get(wdtEventReg) == 1 ? WdtEvent.Reset : WdtEvent.Interrupt;
            _ny8MaskRom.Timer0Source = reg.Get(timer0SourceReg) == 1 ? TimerSource.Internal : TimerSource.External;
            // The Where clause tests the whole-register reset field once per pin, so either every
            // reset-capable pin is switched to RESET (field 0), or none is touched and pins keep
            // their current Type.
            var resetPin = _ny8MaskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.RESET)).Where(pin => reg.Get(resetReg) == 0);
            foreach (var pin in resetPin)
            {
                pin.Type = MicronPinType.RESET;
            }
            _ny8MaskRom.IrCurrect = reg.Get(irCurrectReg) == 1 ? PwmCurrent.LARGE : PwmCurrent.SMALL;

            // startUpTimeReg is decoded first and is then overridden when startUpTimeReg2 is 0.
            // For example, startUpTimeReg 1 with startUpTimeReg2 1 gives Ms72, while
            // startUpTimeReg2 0 gives Ms0_14 whatever startUpTimeReg holds.
            switch (reg.Get(startUpTimeReg))
            {
                case 2:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms4_5;
                    break;
                case 1:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms72;
                    break;
                case 0:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms288;
                    break;
                default:
                    _ny8MaskRom.StartUpTime = TimeBase.Ms18;
                    break;
            }
            if (reg.Get(startUpTimeReg2) == 0)
            {
                _ny8MaskRom.StartUpTime = TimeBase.Ms0_14;
            }
            // The default branch covers code 3, which the generator writes for Ms15.
            switch (reg.Get(wdtTimeBaseReg))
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
                default:
                    _ny8MaskRom.WdtTimeBase = TimeBase.Ms15;
                    break;
            }
            // These decodes undo the generator's inversions: noise filter 1 is DISABLE, and Xtl32K
            // speed-up 0 is ENABLE.
            _ny8MaskRom.NoiseFilter = reg.Get(noiseFilterReg) == 1 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _ny8MaskRom.LvrSetting = reg.Get(lvrSettingReg) == 1 ? LvrSetting.RegisterControl : LvrSetting.AlwaysOn;
            _ny8MaskRom.PowerOnClock = reg.Get(oscmdinitialReg) == 0 ? PowerOnClock.Low : PowerOnClock.High;
            _ny8MaskRom.ExCkiSyncMode = reg.Get(t0CkpsReg) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _ny8MaskRom.ReadIoSource = reg.Get(rdPortTypeReg) == 0 ? ReadIoSource.FromRegister : ReadIoSource.FromPin;
            _ny8MaskRom.Xtl32KSpeedUp = reg.Get(xtl32K_SpeedUpReg) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            // Code 2, which the generator never writes, decodes as V5_0 along with code 3.
            switch (reg.Get(vddVoltageReg))
            {
                case 0:
                    _ny8MaskRom.VddVoltage = VddVoltage.V3_0;
                    break;
                case 1:
                    _ny8MaskRom.VddVoltage = VddVoltage.V4_5;
                    break;
                default:
                    _ny8MaskRom.VddVoltage = VddVoltage.V5_0;
                    break;
            }
            return reg;
        }

        /// <summary>
        /// Writes the IRC frequency code into ircFreqReg and then the matching power noise delay.
        /// The code table depends on the body. FREQ_20 is 6 on flash bodies and 0 otherwise, so
        /// code 0 can mean 20 or 24 and code 7 can mean 32 or 2. IrcFrequencyReader resolves those
        /// shared codes by the ROM Id.
        /// </summary>
        private void IrcFrequencyGenerator(NY8MaskRom maskRom, RegisterHelper reg)
        {
            switch (maskRom.IrcFreq)
            {
                case IrcFreq.FREQ_32:
                    reg.Set(ircFreqReg, 7);
                    break;
                case IrcFreq.FREQ_24:
                    reg.Set(ircFreqReg, 0);
                    break;
                case IrcFreq.FREQ_20:
                    // Example: a non-flash body at 20 writes 0, which IrcFrequencyReader reads
                    // back as FREQ_20 unless the Id is one of the four that map 0 to FREQ_24.
                    if (IsFlashTypeBody(maskRom))
                    {
                        reg.Set(ircFreqReg, 6);
                    }
                    else
                    {
                        reg.Set(ircFreqReg, 0);
                    }
                    break;
                case IrcFreq.FREQ_16:
                    reg.Set(ircFreqReg, 1);
                    break;
                case IrcFreq.FREQ_8:
                    reg.Set(ircFreqReg, 2);
                    break;
                case IrcFreq.FREQ_4:
                    reg.Set(ircFreqReg, 3);
                    break;
                case IrcFreq.FREQ_2:
                    // On non-flash set-all-one bodies, 2 is encoded as 7, not 4. The reader
                    // returns FREQ_2 for 7 except on NY8F1241 and NY8F2241, where 7 means FREQ_32.
                    if (IsSetAllOneBody(maskRom) && !IsFlashTypeBody(maskRom))
                    {
                        reg.Set(ircFreqReg, 7);
                    }
                    else
                    {
                        reg.Set(ircFreqReg, 4);
                    }
                    break;
                case IrcFreq.FREQ_1:
                    reg.Set(ircFreqReg, 5);
                    break;
                default:
                    reg.Set(ircFreqReg, 2);
                    break;
            }
            // The delay depends on the frequency just chosen, so it is written after the frequency
            // code.
            PowerNoiseDelayClockNormal(maskRom, reg);
        }

        /// <summary>
        /// Chooses a power noise delay code from the active high oscillator and its frequency, then
        /// stores it in the field for the ROM's bus width. Combinations missing from the tables,
        /// such as IRC at FREQ_32, keep the starting delay of 0.
        /// </summary>
        private void PowerNoiseDelayClockNormal(NY8MaskRom maskRom, RegisterHelper reg)
        {
            ushort powerDelay = 0;
            // Example: IRC at FREQ_8 gives 5, E_HXT at FREQ_12 gives 6, and E_XT gives 5 for any
            // crystal frequency.
            switch (maskRom.HighOsc)
            {
                case OscMode.IRC:
                    switch (maskRom.IrcFreq)
                    {
                        case IrcFreq.FREQ_16:
                            powerDelay = 7;
                            break;
                        case IrcFreq.FREQ_20:
                            powerDelay = 7;
                            break;
                        case IrcFreq.FREQ_24:
                            powerDelay = 7;
                            break;
                        case IrcFreq.FREQ_8:
                            powerDelay = 5;
                            break;
                        case IrcFreq.FREQ_4:
                            powerDelay = 4;
                            break;
                        case IrcFreq.FREQ_2:
                            powerDelay = 3;
                            break;
                        case IrcFreq.FREQ_1:
                            powerDelay = 2;
                            break;
                        default:
                            break;
                    }
                    break;
                case OscMode.E_HXT:
                    switch (maskRom.HighXTFreq)
                    {
                        case IrcFreq.FREQ_20:
                            powerDelay = 7;
                            break;
                        case IrcFreq.FREQ_16:
                            powerDelay = 7;
                            break;
                        case IrcFreq.FREQ_12:
                            powerDelay = 6;
                            break;
                        case IrcFreq.FREQ_10:
                            powerDelay = 6;
                            break;
                        case IrcFreq.FREQ_8:
                            powerDelay = 5;
                            break;
                        case IrcFreq.FREQ_6:
                            powerDelay = 5;
                            break;
                        default:
                            break;
                    }
                    break;
                case OscMode.E_XT:
                    powerDelay = 5;
                    break;
                default:
                    break;
            }
            // A 16-bit bus stores the delay in pncks16BitReg, and every other width uses
            // pncksGroup. Only one of the two is written, and the other keeps its earlier value.
            if (maskRom.RomBusWidth == 16)
            {
                reg.Set(pncks16BitReg, powerDelay);
            }
            else
            {
                reg.Set(pncksGroup, powerDelay);
            }
        }

        /// <summary>
        /// Decodes ircFreqReg into `_ny8MaskRom.IrcFreq` using the table that IrcFrequencyGenerator
        /// writes. Codes 0 and 7 are shared between bodies, so the held ROM's Id breaks the tie.
        /// </summary>
        private void IrcFrequencyReader(RegisterHelper reg)
        {
            switch (reg.Get(ircFreqReg))
            {
                // Code 0 means 24 on NY8BM84A, NY8F1241, NY8F2241 and NY8F2481, and 20 on every
                // other Id.
                case 0:
                    if (new[] { MaskRomId.NY8BM84A, MaskRomId.NY8F1241, MaskRomId.NY8F2241, MaskRomId.NY8F2481 }.Any(body => body == _ny8MaskRom.Id))
                    {
                        _ny8MaskRom.IrcFreq = IrcFreq.FREQ_24;
                    }
                    else
                    {
                        _ny8MaskRom.IrcFreq = IrcFreq.FREQ_20;
                    }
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
                case 6:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_20;
                    break;
                // Code 7 means 32 only on NY8F1241 and NY8F2241. Elsewhere it is the set-all-one
                // encoding of 2.
                case 7:
                    if (new[] { MaskRomId.NY8F1241, MaskRomId.NY8F2241 }.Any(body => body == _ny8MaskRom.Id))
                    {
                        _ny8MaskRom.IrcFreq = IrcFreq.FREQ_32;
                    }
                    else
                    {
                        _ny8MaskRom.IrcFreq = IrcFreq.FREQ_2;
                    }
                    break;
                default:
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_8;
                    break;
            }
        }

        /// <summary>
        /// Encodes the IRC frequency with the M62D table, in which codes 0–4 run from 16 down to 1,
        /// so they differ from IrcFrequencyGenerator's codes. iHrcFreqSelectReg marks the 20
        /// setting. The power noise delay is then written with the same rules as
        /// IrcFrequencyGenerator.
        /// </summary>
        private void IrcFrequencyGenerator_M62D(NY8MaskRom maskRom, RegisterHelper reg)
        {
            // Writes the select field's usual value first, so only the FREQ_20 branch needs to
            // change it.
            reg.Set(iHrcFreqSelectReg, 1);
            switch (maskRom.IrcFreq)
            {
                // 20 and 16 share frequency code 0 and differ only in iHrcFreqSelectReg, 3 versus
                // 1.
                case IrcFreq.FREQ_20:
                    reg.Set(ircFreqReg, 0);
                    reg.Set(iHrcFreqSelectReg, 3);
                    break;
                case IrcFreq.FREQ_16:
                    reg.Set(ircFreqReg, 0);
                    break;
                case IrcFreq.FREQ_8:
                    reg.Set(ircFreqReg, 1);
                    break;
                case IrcFreq.FREQ_4:
                    reg.Set(ircFreqReg, 2);
                    break;
                case IrcFreq.FREQ_2:
                    reg.Set(ircFreqReg, 3);
                    break;
                case IrcFreq.FREQ_1:
                    reg.Set(ircFreqReg, 4);
                    break;
                default:
                    reg.Set(ircFreqReg, 2);
                    break;
            }
            PowerNoiseDelayClockNormal(maskRom, reg);
        }

        /// <summary>
        /// Decodes the M62D encoding. The select field is checked before ircFreqReg because code 0
        /// by itself would decode as 16.
        /// </summary>
        private void IrcFrequencyReader_M62D(RegisterHelper reg)
        {
            // Example: select 3 with frequency 0 gives FREQ_20, while select 1 with frequency 0
            // falls to the switch and gives FREQ_16.
            if (reg.Get(iHrcFreqSelectReg) == 3)
            {
                _ny8MaskRom.IrcFreq = IrcFreq.FREQ_20;
                return;
            }
            switch (reg.Get(ircFreqReg))
            {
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
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_4;
                    break;
            }
        }

        /// <summary>
        /// Encodes a base IRC frequency as a select-and-trim pair and a divider as a code in
        /// ircFreqReg, then writes the divider-aware power noise delay. Divider codes are Div1 = 0,
        /// Div2 = 1, Div4 = 2, Div8 = 3, Div16 = 4.
        /// </summary>
        private void IrcFrequencyWithDividerGenerator(NY8MaskRom maskRom, RegisterHelper reg)
        {
            switch (maskRom.IrcFreq)
            {
                case IrcFreq.FREQ_20_8:
                    reg.Set(iHrcFreqSelectReg, 2);
                    reg.Set(iHrcTrimReg, 1);
                    break;
                case IrcFreq.FREQ_19_2:
                    reg.Set(iHrcFreqSelectReg, 2);
                    reg.Set(iHrcTrimReg, 0);
                    break;
                // Because the default label sits with FREQ_16, any frequency that is not listed is
                // encoded as 16 (select 1, trim 1).
                default:
                case IrcFreq.FREQ_16:
                    reg.Set(iHrcFreqSelectReg, 1);
                    reg.Set(iHrcTrimReg, 1);
                    break;
                case IrcFreq.FREQ_14_4:
                    reg.Set(iHrcFreqSelectReg, 0);
                    reg.Set(iHrcTrimReg, 0);
                    break;
                case IrcFreq.FREQ_13_6:
                    reg.Set(iHrcFreqSelectReg, 0);
                    reg.Set(iHrcTrimReg, 1);
                    break;
            }
            // Example: FREQ_20_8 with Div4 writes select 2, trim 1 and divider code 2 through the
            // default branch, and PowerNoiseDelayClockWithDivider then gives delay 5.
            switch (maskRom.FreqDivider)
            {
                case FrequencyDivider.Div1:
                    reg.Set(ircFreqReg, 0);
                    break;
                case FrequencyDivider.Div2:
                    reg.Set(ircFreqReg, 1);
                    break;
                case FrequencyDivider.Div8:
                    reg.Set(ircFreqReg, 3);
                    break;
                case FrequencyDivider.Div16:
                    reg.Set(ircFreqReg, 4);
                    break;
                default:
                    reg.Set(ircFreqReg, 2);
                    break;
            }
            PowerNoiseDelayClockWithDivider(maskRom, reg);
        }

        /// <summary>
        /// Same structure as PowerNoiseDelayClockNormal, but for IRC the delay comes from the
        /// divider and the base frequency. Div1 always gives 7. Otherwise each step up in division
        /// lowers the delay by one, and the 20.8 and 19.2 bases sit one above the 16, 14.4 and 13.6
        /// bases. For example, FREQ_16 with Div8 gives 3, and FREQ_19_2 with Div8 gives 4.
        /// </summary>
        private void PowerNoiseDelayClockWithDivider(NY8MaskRom maskRom, RegisterHelper reg)
        {
            ushort powerDelay = 0;
            switch (maskRom.HighOsc)
            {
                case OscMode.IRC:
                    switch (maskRom.FreqDivider)
                    {
                        case FrequencyDivider.Div1:
                            powerDelay = 7;
                            break;
                        case FrequencyDivider.Div2:
                            switch (maskRom.IrcFreq)
                            {
                                case IrcFreq.FREQ_16:
                                case IrcFreq.FREQ_14_4:
                                case IrcFreq.FREQ_13_6:
                                    powerDelay = 5;
                                    break;
                                case IrcFreq.FREQ_20_8:
                                case IrcFreq.FREQ_19_2:
                                    powerDelay = 6;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case FrequencyDivider.Div4:
                            switch (maskRom.IrcFreq)
                            {
                                case IrcFreq.FREQ_16:
                                case IrcFreq.FREQ_14_4:
                                case IrcFreq.FREQ_13_6:
                                    powerDelay = 4;
                                    break;
                                case IrcFreq.FREQ_20_8:
                                case IrcFreq.FREQ_19_2:
                                    powerDelay = 5;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case FrequencyDivider.Div8:
                            switch (maskRom.IrcFreq)
                            {
                                case IrcFreq.FREQ_16:
                                case IrcFreq.FREQ_14_4:
                                case IrcFreq.FREQ_13_6:
                                    powerDelay = 3;
                                    break;
                                case IrcFreq.FREQ_20_8:
                                case IrcFreq.FREQ_19_2:
                                    powerDelay = 4;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case FrequencyDivider.Div16:
                            switch (maskRom.IrcFreq)
                            {
                                case IrcFreq.FREQ_16:
                                case IrcFreq.FREQ_14_4:
                                case IrcFreq.FREQ_13_6:
                                    powerDelay = 2;
                                    break;
                                case IrcFreq.FREQ_20_8:
                                case IrcFreq.FREQ_19_2:
                                    powerDelay = 3;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case OscMode.E_HXT:
                    switch (maskRom.HighXTFreq)
                    {
                        case IrcFreq.FREQ_20:
                            powerDelay = 7;
                            break;
                        case IrcFreq.FREQ_16:
                            powerDelay = 7;
                            break;
                        case IrcFreq.FREQ_12:
                            powerDelay = 6;
                            break;
                        case IrcFreq.FREQ_10:
                            powerDelay = 6;
                            break;
                        case IrcFreq.FREQ_8:
                            powerDelay = 5;
                            break;
                        case IrcFreq.FREQ_6:
                            powerDelay = 5;
                            break;
                        default:
                            break;
                    }
                    break;
                case OscMode.E_XT:
                    powerDelay = 5;
                    break;
                default:
                    break;
            }
            // Stores the delay in the same bus-width-dependent field as
            // PowerNoiseDelayClockNormal.
            if (maskRom.RomBusWidth == 16)
            {
                reg.Set(pncks16BitReg, powerDelay);
            }
            else
            {
                reg.Set(pncksGroup, powerDelay);
            }
        }

        /// <summary>
        /// Decodes the select-and-trim pair and the divider code written by
        /// IrcFrequencyWithDividerGenerator into `_ny8MaskRom`. The three checks on iHrcFreq are
        /// separate ifs, and a select-and-trim pair that matches none of them leaves IrcFreq as it
        /// was.
        /// </summary>
        private void IrcFrequencyWithDividerReader(RegisterHelper reg)
        {
            var iHrcFreq = reg.Get(iHrcFreqSelectReg);
            var iHrcTrim = reg.Get(iHrcTrimReg);
            var freqDivider = reg.Get(ircFreqReg);
            // Select 2 is the high pair: trim 0 is 19.2 and trim 1 is 20.8. Select 0 is the low
            // pair with the opposite trim order: trim 0 is 14.4 and trim 1 is 13.6.
            if (iHrcFreq == 2)
            {
                if (iHrcTrim == 0)
                {
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_19_2;
                }
                else
                {
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_20_8;
                }
            }
            if (iHrcFreq == 0)
            {
                if (iHrcTrim == 0)
                {
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_14_4;
                }
                else
                {
                    _ny8MaskRom.IrcFreq = IrcFreq.FREQ_13_6;
                }
            }
            if (iHrcFreq == 1 && iHrcTrim == 1)
            {
                _ny8MaskRom.IrcFreq = IrcFreq.FREQ_16;
            }
            // Code 2 and any code above 4 decode as Div4, matching the generator's default branch,
            // which writes 2 for Div4.
            if (freqDivider == 0)
            {
                _ny8MaskRom.FreqDivider = FrequencyDivider.Div1;
            }
            else if (freqDivider == 1)
            {
                _ny8MaskRom.FreqDivider = FrequencyDivider.Div2;
            }
            else if (freqDivider == 3)
            {
                _ny8MaskRom.FreqDivider = FrequencyDivider.Div8;
            }
            else if (freqDivider == 4)
            {
                _ny8MaskRom.FreqDivider = FrequencyDivider.Div16;
            }
            else
            {
                _ny8MaskRom.FreqDivider = FrequencyDivider.Div4;
            }
        }

        /// <summary>
        /// Writes the instruction clock output field from the first pin that can carry that
        /// function: 1 if its type is INST_CLOCK, 0 otherwise. With no such pin, nothing is
        /// written.
        /// </summary>
        private void InstructionClockOutputPositiveEnableGenerator(NY8MaskRom maskRom, RegisterHelper reg)
        {
            NY8MicronPin[] pins = maskRom.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.INSTRUCTION_CLOCK_OUTPUT)).ToArray();
            // Both branches end the loop, so only the first capable pin in Pins order is ever
            // examined.
            foreach (NY8MicronPin pin in pins)
            {
                if (pin.Type == MicronPinType.INST_CLOCK)
                {
                    reg.Set(instClockReg, 1);
                    // On set-all-one bodies running the internal oscillator, highOscReg is reset
                    // to 0 here, replacing the 3 that NY8CommonItemsGenerator writes for them. The
                    // override only holds if this method runs after the common items are
                    // generated.
                    if (IsSetAllOneBody(maskRom) && maskRom.HighOsc == OscMode.IRC)
                    {
                        reg.Set(highOscReg, 0);
                        return;
                    }
                    break;
                }
                else
                {
                    reg.Set(instClockReg, 0);
                    break;
                }
            }
        }
    }
}
