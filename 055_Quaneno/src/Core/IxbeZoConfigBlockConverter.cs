/*
 * Translates the option settings of one IxbeZoMaskRom into a packed block of register words at
 * addresses 0x1F to 0x5F, and decodes such a block back into the same object. Both directions work
 * through a RegisterHelper and a set of Register fields, each naming a word address, a starting
 * bit and a bit width. The eight ioRegs entries are one shared template: their Address is
 * rewritten to a pin's word before any Set or Get on that pin. Convert writes the words of listed
 * pins first, then fills every port pin the mask ROM does not list with fixed defaults, and then
 * writes fixed chip values and the chip-wide options. Some of those chip-wide options depend on
 * the pins seen earlier. ConvertBack reads only the user-facing options and the words of the pins
 * already in the mask ROM's pin list, so fixed fields are never read.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Quaneno.Core
{
    /// <summary>
    /// Converts between IxbeZo mask-option settings and the packed register block spanning
    /// addresses 0x1F to 0x5F. Convert builds the block from the mask ROM passed to the
    /// constructor. ConvertBack writes the decoded options back into that same instance.
    /// </summary>
    internal class IxbeZoConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// The mask ROM both methods work on. Convert only reads it, while ConvertBack overwrites
        /// its properties and its pin objects in place and then returns it.
        /// </summary>
        private readonly IxbeZoMaskRom _ny5D;

        /// <summary>
        /// Codes for the 8-bit voltage field at 0x1F. Convert writes one of the two, and
        /// ConvertBack treats any value other than 0x45 as 3.0 V.
        /// </summary>
        private const uint Vdd_3_0 = 0x30;
        private const uint Vdd_4_5 = 0x45;

        /// <summary>
        /// Single-bit switch values, used in both directions for most one-bit fields.
        /// </summary>
        private const uint Disable = 0x00;
        private const uint Enable = 0x01;

        /// <summary>
        /// Written unchanged into the 10-bit field at 0x2F on every Convert and never read back.
        /// </summary>
        private const uint Password = 0x25A;

        /// <summary>
        /// Codes for the 2-bit pin mode field in bits 0 to 1 of a pin word. All four values the
        /// field can hold are named here.
        /// </summary>
        private const uint IrOutput = 0;
        private const uint ResetOutput = 1;
        private const uint PwmIo = 2;
        private const uint NormalIo = 3;

        /// <summary>
        /// Pull-high resistor bit values: 0 for weak, 1 for strong. ConvertBack compares with the
        /// literal 1 rather than with these names.
        /// </summary>
        private const uint resistorWeak = 0u;
        private const uint resistorStrong = 1u;

        /// <summary>
        /// Codes for the 3-bit Trim VD field at 0x4F. Convert only ever writes TrimVDDefault (4).
        /// </summary>
        private const uint TrimVDP18 = 0;
        private const uint TrimVDP12 = 1;
        private const uint TrimVDP6 = 2;
        private const uint TrimVDP3 = 3;
        private const uint TrimVDDefault = 4;
        private const uint TrimVDN6 = 5;
        private const uint TrimVDN12 = 6;
        private const uint TrimVDN18 = 7;

        /// <summary>
        /// Values for the one-bit fields at 0x4F bits 4 and 5. Convert writes 0 to the fuse bit and
        /// 1 to the select bit.
        /// </summary>
        private const uint VDSelectNY6 = 0;
        private const uint VDSelectNew = 1;

        /// <summary>
        /// Codes for the 5-bit IR frequency field. They run from 31 for the lowest frequency down
        /// to 0 for the highest and use all 32 values, so every field value decodes to one enum
        /// member. For example, FREQ_40 is written as 24, and 24 reads back as FREQ_40.
        /// </summary>
        private const uint FQ_31_24 = 31;
        private const uint FQ_32_25 = 30;
        private const uint FQ_33_33 = 29;
        private const uint FQ_34_48 = 28;
        private const uint FQ_35_72 = 27;
        private const uint FQ_37_04 = 26;
        private const uint FQ_38_46 = 25;
        private const uint FQ_40 = 24;
        private const uint FQ_41_67 = 23;
        private const uint FQ_43_48 = 22;
        private const uint FQ_45_46 = 21;
        private const uint FQ_47_62 = 20;
        private const uint FQ_50 = 19;
        private const uint FQ_52_63 = 18;
        private const uint FQ_55_56 = 17;
        private const uint FQ_58_82 = 16;
        private const uint FQ_62_5 = 15;
        private const uint FQ_66_67 = 14;
        private const uint FQ_71_43 = 13;
        private const uint FQ_76_92 = 12;
        private const uint FQ_83_33 = 11;
        private const uint FQ_90_9 = 10;
        private const uint FQ_100 = 9;
        private const uint FQ_111_1 = 8;
        private const uint FQ_125 = 7;
        private const uint FQ_142_9 = 6;
        private const uint FQ_166_7 = 5;
        private const uint FQ_200 = 4;
        private const uint FQ_250 = 3;
        private const uint FQ_333_3 = 2;
        private const uint FQ_500 = 1;
        private const uint FQ_1000 = 0;

        /// <summary>
        /// IR carry bit: 0 for low, 1 for high. ConvertBack maps any value other than 1 to low.
        /// </summary>
        private const uint IRCarryLow = 0;
        private const uint IRCarryHigh = 1;

        /// <summary>
        /// Fixed value for the 4-bit constant current field at 0x59 bits 0 to 3.
        /// </summary>
        private const uint ConstantCurrentOpt = 8u;     // 1000

        /// <summary>
        /// Values for the 4-bit PWM buffer field. GetPwmBufferValue and GetPwmBufferOption
        /// translate between these and PwmCurrent, with 4 as the fallback in both directions.
        /// </summary>
        private const uint PwmBufferNormal = 4;
        private const uint PwmBufferLarger = 12;
        private const uint PwmBufferUltra = 15;

        /// <summary>
        /// One-bit PWM select: 0 when audio goes to the buzzer, 1 otherwise.
        /// </summary>
        private const uint PwmSelectAddPwm = 0;
        private const uint PwmSelectSdPwm = 1;

        /// <summary>
        /// Values for the 2-bit PWM bit number field. The 12-bit setting is 3, not 2, and Convert
        /// always writes it.
        /// </summary>
        private const uint Pwm10Bit = 0u;
        private const uint Pwm11Bit = 1u;
        private const uint Pwm12Bit = 3u;

        /// <summary>
        /// Order bit for SDPWM. Convert always writes order 2 (value 1).
        /// </summary>
        private const uint SdpwmOrder2 = 1;
        private const uint SdpwmOrder1 = 0;

        /// <summary>
        /// Fixed 4-bit values for the two halves of word 0x5B: fine tune in bits 0 to 3, control in
        /// bits 4 to 7.
        /// </summary>
        private const uint DacCurrentFineTune = 10u;    // 1010
        private const uint DacCurrentControl = 6u;      // 0110

        /// <summary>
        /// Codes for the 3-bit PTR field at 0x5C. Convert chooses one from the ROM size and can
        /// only produce Ptr18Bit through Ptr22Bit.
        /// </summary>
        private const uint Ptr15Bit = 0;
        private const uint Ptr16Bit = 1;
        private const uint Ptr17Bit = 2;
        private const uint Ptr18Bit = 3;
        private const uint Ptr19Bit = 4;
        private const uint Ptr20Bit = 5;
        private const uint Ptr21Bit = 6;
        private const uint Ptr22Bit = 7;

        /// <summary>
        /// CPU clock bit: 0 for 1 MHz, 1 for 2 MHz. ConvertBack maps anything other than 0 to 2
        /// MHz.
        /// </summary>
        private const uint FQ_1M = 0;
        private const uint FQ_2M = 1;

        /// <summary>
        /// Fixed 4-bit values for the two halves of word 0x5D.
        /// </summary>
        private const uint Lvp = 5;
        private const uint Lvn = 15;

        private const uint F16M = 1;

        /// <summary>
        /// Values for the 8-bit PWM quality field. Only an exact 20 reads back as high quality; 255
        /// and every other value read back as normal.
        /// </summary>
        private const uint HighQuality = 20;
        private const uint NormalQuality = 255;

        /// <summary>
        /// Each Register gives a word address, a starting bit and a width, so fields with the same
        /// address share one word. Here the 8-bit voltage code takes bits 0 to 7 of 0x1F, and the
        /// LVD trim bit sits at bit 8.
        /// </summary>
        private Register voltageReg = new Register(0x1F, 0, 8, "Voltage");

        private Register lvdTrimEnableReg = new Register(0x1F, 8, 1, "LVD Trim");

        private Register passwordReg = new Register(0x2F, 0, 10, "Password");

        /// <summary>
        /// Words 0x4C and 0x4F lie in the gap between port PF's pin words (0x44 to 0x47) and port
        /// PG's (0x50 to 0x53), so they never collide with a pin word.
        /// </summary>
        private Register oscReg = new Register(0x4C, 7, 1, "OSC A0/B1");
        private Register trimVDReg = new Register(0x4F, 0, 3, "Trim VD");
        private Register lvdEnReg = new Register(0x4F, 3, 1, "LVD Enable/Disable");
        private Register vdFuseReg = new Register(0x4F, 4, 1, "LVD Fuse by trim or $4F[3:1]");
        private Register lvdSelectReg = new Register(0x4F, 5, 1, "LVD Select");

        /// <summary>
        /// Word 0x58 follows port PH's pin words (0x54 to 0x57). Its enable bit comes from the pin
        /// types, not from a mask ROM option.
        /// </summary>
        private Register irFreqReg = new Register(0x58, 0, 5, "Ir Frequency");
        private Register irCarryReg = new Register(0x58, 5, 1, "Ir Carry");
        private Register irEnReg = new Register(0x58, 6, 1, "Ir Enable/Disable");

        /// <summary>
        /// Word 0x59 packs a 4-bit constant current value in bits 0 to 3, its enable bit at bit 4
        /// and a 4-bit PWM buffer code in bits 5 to 8.
        /// </summary>
        private Register constCurrentReg = new Register(0x59, 0, 4, "Output Constant Current");
        private Register constCurrentEnReg = new Register(0x59, 4, 1, "Constant Sink Current DCM Enable/Disable");
        private Register pwmBufferReg = new Register(0x59, 5, 4, "PWM Buffer (Normal/Large)");

        /// <summary>
        /// Word 0x5A holds the DAC and PWM switches in bits 0, 1 and 3 to 8; bit 2 has no Register
        /// here and is not written by this class.
        /// </summary>
        private Register dacEnReg = new Register(0x5A, 0, 1, "DAC Enable/Disable");
        private Register pwmEnReg = new Register(0x5A, 1, 1, "PWM Enable/Disable");
        private Register lDDAVerifyEnReg = new Register(0x5A, 3, 1, "LDDA Verify Enable/Disable");
        private Register pwmBitNumReg = new Register(0x5A, 4, 2, "PWM Bit Number");
        private Register pwmSelectReg = new Register(0x5A, 6, 1, "PWM Select : add pwm /sdpwm");
        private Register compensationReg = new Register(0x5A, 7, 1, "Compensation by SDPWM");
        private Register orderReg = new Register(0x5A, 8, 1, "Order-2 / Order-1 by SDPWM");

        private Register dacCurrentFTReg = new Register(0x5B, 0, 4, "DAC current fine tune");
        private Register dacCurrentCtrlReg = new Register(0x5B, 4, 4, "DAC current control");

        /// <summary>
        /// Word 0x5C packs the 3-bit PTR code, two LVR bits, the FQT bit and the CPU clock bit.
        /// </summary>
        private Register ptrReg = new Register(0x5C, 0, 3, "PTR");
        private Register lvrEnReg = new Register(0x5C, 3, 1, "LVR Enable/Disable");
        private Register lvrEnInHaltReg = new Register(0x5C, 4, 1, "HALT/SLOW mode LVR Enable/Disable");
        private Register fqtReg = new Register(0x5C, 5, 1, "FQT = OSC Fuse Trim / Option $4C");
        private Register cpuClockReg = new Register(0x5C, 6, 1, "CPU Frequncy");

        private Register lvpReg = new Register(0x5D, 0, 4, "LVP");
        private Register lvnReg = new Register(0x5D, 4, 4, "LVN");

        /// <summary>
        /// Only bits 6 and 7 of 0x5E are named, and Convert always writes 1 into them.
        /// </summary>
        private Register preChargePulseReg = new Register(0x5E, 6, 2, "pre-charge pulse width");

        private Register pwmQualityReg = new Register(0x5F, 0, 8, "PWM Quality");

        /// <summary>
        /// Template for one pin's word. Bits 0 to 1 hold the mode, followed by single bits for
        /// pull-high, large sink, constant current, IO enable, register pull-high, pull-high
        /// resistor and slow pad. The 0x30 addresses are only a starting point: every use first
        /// sets each entry's Address to the pin's word. The last pin handled leaves its address
        /// behind in these instance fields.
        /// </summary>
        private Register[] ioRegs = new Register[]
        {
            new Register(0x30, 0, 2, "IoOption IR/RESET/PWM/IO"),
            new Register(0x30, 2, 1, "Pull-High"),
            new Register(0x30, 3, 1, "Large Sink"),
            new Register(0x30, 4, 1, "Const Current"),
            new Register(0x30, 5, 1, "IO Enable/Disable"),
            new Register(0x30, 6, 1, "Register Pull-High"),
            new Register(0x30, 7, 1, "Pull-High Resistor"),
            new Register(0x30, 8, 1, "Slow Pad Enable/Disable")
        };

        /// <summary>
        /// Each port owns four consecutive words starting here, one per pin, so a pin's word is the
        /// start plus its Feet. For example, PB pin 2 is 0x34 + 2 = 0x36. Pins on ports missing
        /// from this map are skipped by both methods.
        /// </summary>
        private static Dictionary<MicronPort, int> _portStartAddressMapping = new Dictionary<MicronPort, int>
        {
            { MicronPort.PA, 0x30 },
            { MicronPort.PB, 0x34 },
            { MicronPort.PC, 0x38 },
            { MicronPort.PD, 0x3c },
            { MicronPort.PE, 0x40 },
            { MicronPort.PF, 0x44 },
            { MicronPort.PG, 0x50 },
            { MicronPort.PH, 0x54 }
        };

        /// <summary>
        /// The 32 pins the block has words for, four per port with Feet 0 to 3. Convert uses this
        /// list only to find the pins the mask ROM does not list, so it can give their words
        /// defaults.
        /// </summary>
        private static List<Tuple<MicronPort, int>> _pinDefineTupleList = new List<Tuple<MicronPort, int>>
        {
            Tuple.Create(MicronPort.PA, 0),
            Tuple.Create(MicronPort.PA, 1),
            Tuple.Create(MicronPort.PA, 2),
            Tuple.Create(MicronPort.PA, 3),
            Tuple.Create(MicronPort.PB, 0),
            Tuple.Create(MicronPort.PB, 1),
            Tuple.Create(MicronPort.PB, 2),
            Tuple.Create(MicronPort.PB, 3),
            Tuple.Create(MicronPort.PC, 0),
            Tuple.Create(MicronPort.PC, 1),
            Tuple.Create(MicronPort.PC, 2),
            Tuple.Create(MicronPort.PC, 3),
            Tuple.Create(MicronPort.PD, 0),
            Tuple.Create(MicronPort.PD, 1),
            Tuple.Create(MicronPort.PD, 2),
            Tuple.Create(MicronPort.PD, 3),
            Tuple.Create(MicronPort.PE, 0),
            Tuple.Create(MicronPort.PE, 1),
            Tuple.Create(MicronPort.PE, 2),
            Tuple.Create(MicronPort.PE, 3),
            Tuple.Create(MicronPort.PF, 0),
            Tuple.Create(MicronPort.PF, 1),
            Tuple.Create(MicronPort.PF, 2),
            Tuple.Create(MicronPort.PF, 3),
            Tuple.Create(MicronPort.PG, 0),
            Tuple.Create(MicronPort.PG, 1),
            Tuple.Create(MicronPort.PG, 2),
            Tuple.Create(MicronPort.PG, 3),
            Tuple.Create(MicronPort.PH, 0),
            Tuple.Create(MicronPort.PH, 1),
            Tuple.Create(MicronPort.PH, 2),
            Tuple.Create(MicronPort.PH, 3),
        };

        /// <summary>
        /// Only an IxbeZoMaskRom is accepted; any other IMaskRom, or null, throws
        /// ArgumentException. The reference is kept, not copied, so ConvertBack changes the
        /// caller's object.
        /// </summary>
        public IxbeZoConfigBlockConverter(IMaskRom body)
        {
            _ny5D = body as IxbeZoMaskRom;

            if (_ny5D == null)
            {
                throw new ArgumentException("Ny5DConfigBlockConverter: not IxbeZo");
            }
        }

        /// <summary>
        /// Fills pin words in three passes: listed pins, then the four-pin PA0 case, then unlisted
        /// pins. After that it writes fixed and chip-wide fields and returns RegisterHelper.ToBytes
        /// for the whole range. The mask ROM itself is not modified.
        /// </summary>
        public byte[] Convert()
        {
            // The block covers 0x1F through 0x5F; every word starts as 0x3FF.
            var converter = new RegisterHelper(0x1F, 0x5F, defaultValue: 0x3FF);

            // Set when any written pin is an IR transmitter. The IR enable bit is derived from it
            // at the end, so that write has to stay after both pin passes.
            var irTx = false;

            // Every known pin starts marked as unwritten, and the pin passes mark each pin as they
            // write its word.
            var unusedPinDic = new Dictionary<Tuple<MicronPort, int>, bool>();
            foreach (var pin in _pinDefineTupleList)
            {
                unusedPinDic.Add(pin, false);
            }

            for (var i = 0; i < _ny5D.Pins.Count; ++i)
            {
                // Each pin is assumed to be an IxbeZoMicronPin.
                var pin = _ny5D.Pins[i] as IxbeZoMicronPin;

                int startAddress;
                // A pin whose port has no start address is neither written nor marked as used.
                if (_portStartAddressMapping.TryGetValue(pin.Port, out startAddress))
                {
                    foreach (var ioReg in ioRegs)
                    {
                        // Point every template field at this pin's word before any Set; the
                        // Register objects are shared by all pins, so skipping this would write
                        // into the previous pin's word.
                        ioReg.Address = startAddress + pin.Feet;
                    }

                    var tuple = Tuple.Create(pin.Port, pin.Feet);
                    // A Feet outside 0 to 3 still has its word written at start + Feet, but marks
                    // nothing in the dictionary.
                    if (unusedPinDic.ContainsKey(tuple))
                    {
                        unusedPinDic[tuple] = true;
                    }

                    // Each pin type has one mode code. Any other type stops the whole conversion
                    // with InvalidEnumArgumentException, so no block is returned.
                    if (pin.Type == MicronPinType.BIDIR)
                    {
                        converter.Set(ioRegs[0], NormalIo);
                    }
                    else if (pin.Type == MicronPinType.IR_TX)
                    {
                        converter.Set(ioRegs[0], IrOutput);
                        irTx = true;
                    }
                    else if (pin.Type == MicronPinType.RESET)
                    {
                        converter.Set(ioRegs[0], ResetOutput);
                    }
                    else if (pin.Type == MicronPinType.PWM_OUTPUT)
                    {
                        converter.Set(ioRegs[0], PwmIo);
                    }
                    else
                    {
                        throw new InvalidEnumArgumentException("PinType and Options");
                    }

                    converter.Set(ioRegs[1], pin.PullHigh == OptionSwitch.DISABLE ? Disable : Enable);
                    converter.Set(ioRegs[2], pin.LargeSink == OptionSwitch.DISABLE ? Disable : Enable);
                    // Listed pins always get constant current off and the IO enable bit on,
                    // whatever the pin object holds.
                    converter.Set(ioRegs[3], Disable);
                    converter.Set(ioRegs[4], Enable);
                    converter.Set(ioRegs[5], pin.RegisterPH == OptionSwitch.DISABLE ? Disable : Enable);
                    converter.Set(ioRegs[6], pin.PullHighR == PullHighR.WEAK ? resistorWeak : resistorStrong);

                    // Only PB pin 1 has its slow pad bit written from the pin. For other listed
                    // pins, Convert does not write that bit.
                    if (pin.Port == MicronPort.PB && pin.Feet == 1)
                    {
                        converter.Set(ioRegs[7], pin.SlowPad == OptionSwitch.ENABLE ? Enable : Disable);
                    }
                }
            }

            // With exactly four pins listed, the options of the PB0 pin are also written into
            // PA0's word at 0x30, and PA0 is marked used so the unlisted pass leaves it alone. If
            // GetPin yields no IxbeZoMicronPin, this step does nothing.
            if (_ny5D.Pins.Count == 4)
            {
                var pbPin = _ny5D.GetPin(MicronPort.PB, 0) as IxbeZoMicronPin;
                if (pbPin != null)
                {
                    int startAddress;
                    if (_portStartAddressMapping.TryGetValue(MicronPort.PA, out startAddress))
                    {
                        foreach (var ioReg in ioRegs)
                        {
                            ioReg.Address = startAddress;
                        }

                        var tuple = Tuple.Create(MicronPort.PA, 0);
                        if (unusedPinDic.ContainsKey(tuple))
                        {
                            unusedPinDic[tuple] = true;
                        }

                        if (pbPin.Type == MicronPinType.BIDIR)
                        {
                            converter.Set(ioRegs[0], NormalIo);
                        }
                        else if (pbPin.Type == MicronPinType.IR_TX)
                        {
                            converter.Set(ioRegs[0], IrOutput);
                            irTx = true;
                        }
                        else if (pbPin.Type == MicronPinType.RESET)
                        {
                            converter.Set(ioRegs[0], ResetOutput);
                        }
                        else if (pbPin.Type == MicronPinType.PWM_OUTPUT)
                        {
                            converter.Set(ioRegs[0], PwmIo);
                        }
                        else
                        {
                            throw new InvalidEnumArgumentException("PinType and Options");
                        }

                        converter.Set(ioRegs[1], pbPin.PullHigh == OptionSwitch.DISABLE ? Disable : Enable);
                        converter.Set(ioRegs[2], pbPin.LargeSink == OptionSwitch.DISABLE ? Disable : Enable);
                        converter.Set(ioRegs[3], Disable);
                        converter.Set(ioRegs[4], Enable);
                        converter.Set(ioRegs[5], pbPin.RegisterPH == OptionSwitch.DISABLE ? Disable : Enable);
                        converter.Set(ioRegs[6], pbPin.PullHighR == PullHighR.WEAK ? resistorWeak : resistorStrong);

                        if (pbPin.Port == MicronPort.PB && pbPin.Feet == 1)
                        {
                            converter.Set(ioRegs[7], pbPin.SlowPad == OptionSwitch.ENABLE ? Enable : Disable);
                        }
                    }
                }
            }

            // Every pin not written above gets a fixed word: normal IO, pull-high on, and every
            // other named bit off except slow pad, which is not written.
            foreach (var key in unusedPinDic.Keys)
            {
                int startAddress;
                if (!unusedPinDic[key] && _portStartAddressMapping.TryGetValue(key.Item1, out startAddress))
                {
                    foreach (var ioReg in ioRegs)
                    {
                        ioReg.Address = startAddress + key.Item2;
                    }

                    converter.Set(ioRegs[0], NormalIo);
                    converter.Set(ioRegs[1], Enable);
                    converter.Set(ioRegs[2], Disable);
                    converter.Set(ioRegs[3], Disable);
                    converter.Set(ioRegs[4], Disable);
                    converter.Set(ioRegs[5], Disable);
                    converter.Set(ioRegs[6], Disable);
                }
            }

            // Fixed chip fields follow. None of them depends on the mask ROM, and ConvertBack does
            // not read them.
            converter.Set(passwordReg, Password);

            converter.Set(trimVDReg, TrimVDDefault);
            converter.Set(vdFuseReg, VDSelectNY6);
            converter.Set(lvdSelectReg, VDSelectNew);

            converter.Set(constCurrentReg, ConstantCurrentOpt);
            converter.Set(pwmEnReg, Enable);
            converter.Set(lDDAVerifyEnReg, Disable);
            converter.Set(pwmBitNumReg, Pwm12Bit);
            converter.Set(compensationReg, Enable);
            converter.Set(orderReg, SdpwmOrder2);

            converter.Set(dacCurrentFTReg, DacCurrentFineTune);
            converter.Set(dacCurrentCtrlReg, DacCurrentControl);

            // ROM size thresholds are added from largest to smallest, so that the loop below meets
            // the largest one first.
            var ptrDic = new Dictionary<uint, uint>();
            ptrDic.Add(0x200000, Ptr22Bit);
            ptrDic.Add(0x100000, Ptr21Bit);
            ptrDic.Add(0x080000, Ptr20Bit);
            ptrDic.Add(0x040000, Ptr19Bit);
            ptrDic.Add(0x020000, Ptr18Bit);

            // Ptr18Bit is the fallback when no key fits. For RomSizeInWord = 0x100000 the highest
            // word address is 0xFFFFF; 0x200000 and 0x100000 are too large and 0x080000 fits, so
            // PTR becomes Ptr20Bit (5). For 0x10000 words no key fits, and Ptr18Bit (3) stays.
            var ptr = Ptr18Bit;
            foreach (var pair in ptrDic)
            {
                if (_ny5D.RomSizeInWord - 1 >= pair.Key)
                {
                    ptr = pair.Value;
                    break;
                }
            }

            converter.Set(ptrReg, ptr);

            converter.Set(lvrEnReg, Enable);

            converter.Set(fqtReg, 0);

            converter.Set(lvpReg, Lvp);
            converter.Set(lvnReg, Lvn);

            converter.Set(preChargePulseReg, 0x01);

            // Only 3.0 V and 4.5 V have codes. Any other VddVoltage throws
            // ArgumentOutOfRangeException, after the pin and fixed fields have already been set.
            switch (_ny5D.VddVoltage)
            {
                case VddVoltage.V3_0:
                    converter.Set(voltageReg, Vdd_3_0);
                    break;
                case VddVoltage.V4_5:
                    converter.Set(voltageReg, Vdd_4_5);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Vdd");
            }

            // One LVD option drives two bits: the enable bit at 0x4F and the trim enable bit at
            // 0x1F bit 8. ConvertBack reads only the first.
            converter.Set(lvdEnReg, _ny5D.LvdEnable == OptionSwitch.DISABLE ? Disable : Enable);
            converter.Set(lvdTrimEnableReg, _ny5D.LvdEnable == OptionSwitch.DISABLE ? Disable : Enable);

            // FREQ_37_04, and any IrFreq value without its own case, is written as 26.
            switch (_ny5D.IrFrequency)
            {
                case IrFreq.FREQ_31_25:
                    converter.Set(irFreqReg, FQ_31_24);
                    break;
                case IrFreq.FREQ_32_26:
                    converter.Set(irFreqReg, FQ_32_25);
                    break;
                case IrFreq.FREQ_33_33:
                    converter.Set(irFreqReg, FQ_33_33);
                    break;
                case IrFreq.FREQ_34_48:
                    converter.Set(irFreqReg, FQ_34_48);
                    break;
                case IrFreq.FREQ_35_71:
                    converter.Set(irFreqReg, FQ_35_72);
                    break;
                case IrFreq.FREQ_38_46:
                    converter.Set(irFreqReg, FQ_38_46);
                    break;
                case IrFreq.FREQ_40:
                    converter.Set(irFreqReg, FQ_40);
                    break;
                case IrFreq.FREQ_41_67:
                    converter.Set(irFreqReg, FQ_41_67);
                    break;
                case IrFreq.FREQ_43_48:
                    converter.Set(irFreqReg, FQ_43_48);
                    break;
                case IrFreq.FREQ_45_46:
                    converter.Set(irFreqReg, FQ_45_46);
                    break;
                case IrFreq.FREQ_47_62:
                    converter.Set(irFreqReg, FQ_47_62);
                    break;
                case IrFreq.FREQ_50:
                    converter.Set(irFreqReg, FQ_50);
                    break;
                case IrFreq.FREQ_52_63:
                    converter.Set(irFreqReg, FQ_52_63);
                    break;
                case IrFreq.FREQ_55_56:
                    converter.Set(irFreqReg, FQ_55_56);
                    break;
                case IrFreq.FREQ_58_82:
                    converter.Set(irFreqReg, FQ_58_82);
                    break;
                case IrFreq.FREQ_62_50:
                    converter.Set(irFreqReg, FQ_62_5);
                    break;
                case IrFreq.FREQ_66_67:
                    converter.Set(irFreqReg, FQ_66_67);
                    break;
                case IrFreq.FREQ_71_43:
                    converter.Set(irFreqReg, FQ_71_43);
                    break;
                case IrFreq.FREQ_76_92:
                    converter.Set(irFreqReg, FQ_76_92);
                    break;
                case IrFreq.FREQ_83_33:
                    converter.Set(irFreqReg, FQ_83_33);
                    break;
                case IrFreq.FREQ_90_91:
                    converter.Set(irFreqReg, FQ_90_9);
                    break;
                case IrFreq.FREQ_100:
                    converter.Set(irFreqReg, FQ_100);
                    break;
                case IrFreq.FREQ_111_11:
                    converter.Set(irFreqReg, FQ_111_1);
                    break;
                case IrFreq.FREQ_125:
                    converter.Set(irFreqReg, FQ_125);
                    break;
                case IrFreq.FREQ_142_86:
                    converter.Set(irFreqReg, FQ_142_9);
                    break;
                case IrFreq.FREQ_166_67:
                    converter.Set(irFreqReg, FQ_166_7);
                    break;
                case IrFreq.FREQ_200:
                    converter.Set(irFreqReg, FQ_200);
                    break;
                case IrFreq.FREQ_250:
                    converter.Set(irFreqReg, FQ_250);
                    break;
                case IrFreq.FREQ_333_33:
                    converter.Set(irFreqReg, FQ_333_3);
                    break;
                case IrFreq.FREQ_500:
                    converter.Set(irFreqReg, FQ_500);
                    break;
                case IrFreq.FREQ_1000:
                    converter.Set(irFreqReg, FQ_1000);
                    break;
                case IrFreq.FREQ_37_04:
                default:
                    converter.Set(irFreqReg, FQ_37_04);
                    break;
            }
            converter.Set(irCarryReg, _ny5D.IrCarry == IrCarry.LOW ? IRCarryLow : IRCarryHigh);
            // Enabled only when some pin was written as an IR transmitter, in either pin pass.
            converter.Set(irEnReg, irTx ? Enable : Disable);

            converter.Set(dacEnReg, _ny5D.DacEnable == OptionSwitch.DISABLE ? Disable : Enable);

            // Always written off and never read back.
            converter.Set(constCurrentEnReg, Disable);
            converter.Set(pwmBufferReg, GetPwmBufferValue(_ny5D.PwmCurrent));

            // Any clock setting other than 1 MHz is written as 2 MHz.
            converter.Set(cpuClockReg, _ny5D.SystemClock == SystemClock.CLOCK_1MHZ ? FQ_1M : FQ_2M);
            converter.Set(pwmQualityReg, _ny5D.PwmHighQuality == OptionSwitch.ENABLE ? HighQuality : NormalQuality);
            // Audio to buzzer selects code 0; any other setting selects 1.
            converter.Set(pwmSelectReg, _ny5D.AudioOutputToBuzzer == OptionSwitch.ENABLE ? PwmSelectAddPwm : PwmSelectSdPwm);
            converter.Set(lvrEnInHaltReg, _ny5D.LvrInHaltMode == OptionSwitch.ENABLE ? Enable : Disable);

            return converter.ToBytes();
        }

        /// <summary>
        /// Reads fields through a RegisterHelper built from block, index and base address 0x1F,
        /// writes the decoded options into the mask ROM given to the constructor, and returns that
        /// same object. Fields Convert fills with fixed values, the IR enable bit and the LVD trim
        /// bit are not read, so the mask ROM has nothing that would restore them.
        /// </summary>
        public IMaskRom ConvertBack(byte[] block, int index)
        {
            var converter = new RegisterHelper(block, index, 0x1F);

            var vddValue = converter.Get(voltageReg);
            // Only an exact 0x45 gives 4.5 V; every other code, including unknown ones, becomes
            // 3.0 V.
            _ny5D.VddVoltage = vddValue == Vdd_4_5 ? VddVoltage.V4_5 : VddVoltage.V3_0;

            var lvdEn = converter.Get(lvdEnReg);
            _ny5D.LvdEnable = lvdEn == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            var irFreq = converter.Get(irFreqReg);
            // Every value of the 5-bit field has its own case except 26. Value 26 falls to the
            // default and becomes FREQ_37_04, the option Convert writes as 26, so each code
            // round-trips.
            switch (irFreq)
            {
                case FQ_1000:
                    _ny5D.IrFrequency = IrFreq.FREQ_1000;
                    break;
                case FQ_500:
                    _ny5D.IrFrequency = IrFreq.FREQ_500;
                    break;
                case FQ_333_3:
                    _ny5D.IrFrequency = IrFreq.FREQ_333_33;
                    break;
                case FQ_250:
                    _ny5D.IrFrequency = IrFreq.FREQ_250;
                    break;
                case FQ_200:
                    _ny5D.IrFrequency = IrFreq.FREQ_200;
                    break;
                case FQ_166_7:
                    _ny5D.IrFrequency = IrFreq.FREQ_166_67;
                    break;
                case FQ_142_9:
                    _ny5D.IrFrequency = IrFreq.FREQ_142_86;
                    break;
                case FQ_125:
                    _ny5D.IrFrequency = IrFreq.FREQ_125;
                    break;
                case FQ_111_1:
                    _ny5D.IrFrequency = IrFreq.FREQ_111_11;
                    break;
                case FQ_100:
                    _ny5D.IrFrequency = IrFreq.FREQ_100;
                    break;
                case FQ_90_9:
                    _ny5D.IrFrequency = IrFreq.FREQ_90_91;
                    break;
                case FQ_83_33:
                    _ny5D.IrFrequency = IrFreq.FREQ_83_33;
                    break;
                case FQ_76_92:
                    _ny5D.IrFrequency = IrFreq.FREQ_76_92;
                    break;
                case FQ_71_43:
                    _ny5D.IrFrequency = IrFreq.FREQ_71_43;
                    break;
                case FQ_66_67:
                    _ny5D.IrFrequency = IrFreq.FREQ_66_67;
                    break;
                case FQ_62_5:
                    _ny5D.IrFrequency = IrFreq.FREQ_62_50;
                    break;
                case FQ_58_82:
                    _ny5D.IrFrequency = IrFreq.FREQ_58_82;
                    break;
                case FQ_55_56:
                    _ny5D.IrFrequency = IrFreq.FREQ_55_56;
                    break;
                case FQ_52_63:
                    _ny5D.IrFrequency = IrFreq.FREQ_52_63;
                    break;
                case FQ_50:
                    _ny5D.IrFrequency = IrFreq.FREQ_50;
                    break;
                case FQ_47_62:
                    _ny5D.IrFrequency = IrFreq.FREQ_47_62;
                    break;
                case FQ_45_46:
                    _ny5D.IrFrequency = IrFreq.FREQ_45_46;
                    break;
                case FQ_43_48:
                    _ny5D.IrFrequency = IrFreq.FREQ_43_48;
                    break;
                case FQ_41_67:
                    _ny5D.IrFrequency = IrFreq.FREQ_41_67;
                    break;
                case FQ_40:
                    _ny5D.IrFrequency = IrFreq.FREQ_40;
                    break;
                case FQ_38_46:
                    _ny5D.IrFrequency = IrFreq.FREQ_38_46;
                    break;
                // FQ_37_04
                default:
                    _ny5D.IrFrequency = IrFreq.FREQ_37_04;
                    break;
                case FQ_35_72:
                    _ny5D.IrFrequency = IrFreq.FREQ_35_71;
                    break;
                case FQ_34_48:
                    _ny5D.IrFrequency = IrFreq.FREQ_34_48;
                    break;
                case FQ_33_33:
                    _ny5D.IrFrequency = IrFreq.FREQ_33_33;
                    break;
                case FQ_32_25:
                    _ny5D.IrFrequency = IrFreq.FREQ_32_26;
                    break;
                case FQ_31_24:
                    _ny5D.IrFrequency = IrFreq.FREQ_31_25;
                    break;
            }

            var irCarry = converter.Get(irCarryReg);
            _ny5D.IrCarry = irCarry == IRCarryHigh ? IrCarry.HIGH : IrCarry.LOW; 

            var dacEn = converter.Get(dacEnReg);
            _ny5D.DacEnable = dacEn == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            _ny5D.PwmCurrent = GetPwmBufferOption(converter.Get(pwmBufferReg));

            var cpuClock = converter.Get(cpuClockReg);
            _ny5D.SystemClock = cpuClock == FQ_1M ? SystemClock.CLOCK_1MHZ : SystemClock.CLOCK_2MHZ;

            var hq = converter.Get(pwmQualityReg);
            _ny5D.PwmHighQuality = hq == HighQuality ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            var pwmSel = converter.Get(pwmSelectReg);
            _ny5D.AudioOutputToBuzzer = pwmSel == PwmSelectAddPwm ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            var lvrInHalt = converter.Get(lvrEnInHaltReg);
            _ny5D.LvrInHaltMode = lvrInHalt == Enable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // Only pins already in the mask ROM's list are decoded, each from its own port word.
            // Words of unlisted pins are ignored, and PB0 is read from 0x34 rather than from PA0's
            // word.
            for (int i = 0; i < _ny5D.Pins.Count; ++i)
            {
                var pin = _ny5D.Pins[i] as IxbeZoMicronPin;

                int startAddress;
                // Pins whose port has no start address are left unchanged.
                if (_portStartAddressMapping.TryGetValue(pin.Port, out startAddress))
                {
                    foreach (var ioReg in ioRegs)
                    {
                        ioReg.Address = startAddress + pin.Feet;
                    }

                    var type = converter.Get(ioRegs[0]);
                    // Mode 3, or any other value, decodes as BIDIR.
                    switch (type)
                    {
                        case IrOutput:
                            pin.Type = MicronPinType.IR_TX;
                            break;
                        case ResetOutput:
                            pin.Type = MicronPinType.RESET;
                            break;
                        case PwmIo:
                            pin.Type = MicronPinType.PWM_OUTPUT;
                            break;
                        case NormalIo:
                        default:
                            pin.Type = MicronPinType.BIDIR;
                            break;
                    }

                    var pullHigh = converter.Get(ioRegs[1]);
                    var largeSink = converter.Get(ioRegs[2]);
                    var registerPh = converter.Get(ioRegs[5]);
                    var pullHighR = converter.Get(ioRegs[6]);
                    // The slow pad bit is read for every listed pin, although Convert writes it
                    // from the pin only for PB1.
                    var slowPad = converter.Get(ioRegs[7]);

                    pin.PullHigh = pullHigh == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    pin.LargeSink = largeSink == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    // Constant sink is set off without reading the constant current bit, which
                    // Convert always writes as off for listed pins.
                    pin.ConstantSink = OptionSwitch.DISABLE;
                    pin.RegisterPH = registerPh == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    // Only 1 reads back as strong; the literal equals resistorStrong.
                    pin.PullHighR = pullHighR == 1 ? PullHighR.STRONG : PullHighR.WEAK;

                    pin.SlowPad = slowPad == Enable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                    foreach (var ioReg in ioRegs)
                    {
                        ioReg.Address += 1;
                    }
                }
            }

            return _ny5D;
        }

        /// <summary>
        /// Maps LARGE to 12 and ULTRA to 15. NORMAL, and any other value, gives 4.
        /// </summary>
        private uint GetPwmBufferValue(PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.LARGE:
                    return PwmBufferLarger;

                case PwmCurrent.ULTRA:
                    return PwmBufferUltra;
            }

            return PwmBufferNormal;
        }

        /// <summary>
        /// Inverse of GetPwmBufferValue. Only 12 and 15 are recognized; every other 4-bit value, 4
        /// included, becomes NORMAL. A block holding 9, for example, reads back as NORMAL and is
        /// written as 4 by the next Convert.
        /// </summary>
        private PwmCurrent GetPwmBufferOption(uint value)
        {
            switch (value)
            {
                case PwmBufferLarger:
                    return PwmCurrent.LARGE;
                case PwmBufferUltra:
                    return PwmCurrent.ULTRA;
            }

            return PwmCurrent.NORMAL;
        }
    }
}
