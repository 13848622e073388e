/*
 * Translates between an NY4Plus mask ROM's option properties and a packed configuration block.
 * Convert builds a RegisterHelper image in three steps. First it writes each pin's IO fields by
 * moving the shared ioRegs group to that pin's address. Then it fills every port slot that no pin
 * claimed with default IO settings. Last it writes the fixed chip-wide fields and the fields
 * chosen from the ROM's options, and returns the bytes. ConvertBack reads a block through the same
 * Register fields, writes the decoded values into the ROM object held since construction, and
 * returns that object. The ioRegs addresses are mutable state shared by both methods, so each pin
 * step sets them before reading or writing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Quaneno.Core
{
    internal class NY4PlusConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// The ROM that Convert reads and ConvertBack overwrites. The constructor sets it and
        /// throws rather than leave it null.
        /// </summary>
        private readonly NY4PlusMaskRom _ny4Plus;

        /// <summary>
        /// Base IO address of each port. A pin's fields sit at base + foot, so PC2 lands at 56 + 2
        /// = 58. PA starts at 48, which equals the 0x030 address ioRegs are created with. PF covers
        /// up to 71 and PG starts at 80, so 72–79 belong to no port.
        /// </summary>
        private static Dictionary<MicronPort, int> _portStartAddressMapping = new Dictionary<MicronPort, int>
                                                                                {
                                                                                    { MicronPort.PA, 48 },
                                                                                    { MicronPort.PB, 52 },
                                                                                    { MicronPort.PC, 56 },
                                                                                    { MicronPort.PD, 60 },
                                                                                    { MicronPort.PE, 64 },
                                                                                    { MicronPort.PF, 68 },
                                                                                    { MicronPort.PG, 80 },
                                                                                    { MicronPort.PH, 84 }
                                                                                };

        /// <summary>
        /// Every (port, foot) slot that Convert covers: four feet for each of eight ports, 32 in
        /// all. Slots that no pin claims get default IO settings at the end of Convert.
        /// </summary>
        static List<Tuple<MicronPort, int>> _pinDefineTupleList = new List<Tuple<MicronPort, int>>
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
                                                                    Tuple.Create(MicronPort.PH, 3)
                                                                };

        /// <summary>
        /// Codes for the 8-bit voltage field. ConvertBack maps any code other than Vdd_4_5 back to
        /// 3.0 V.
        /// </summary>
        const uint Vdd_3_0 = 0x30;
        const uint Vdd_4_5 = 0x45;

        const uint Disable = 0x0;
        const uint Enable = 0x1;

        /// <summary>
        /// Fixed value for the 10-bit password field, which it fits because 0x25a is below 0x400.
        /// </summary>
        const uint Password = 0x25a;

        /// <summary>
        /// Codes for the 2-bit IO option field. All four patterns are used, so every stored value
        /// decodes to a pin type.
        /// </summary>
        const uint IrOutput = 0x0;
        const uint ResetOutput = 0x1;
        const uint PwmIo = 0x2;
        const uint NormalIo = 0x3;

        const uint resistorWeak = 0x0;
        const uint resistorStrong = 0x1;

        const uint TrimVDP18 = 0x0;
        const uint TrimVDP12 = 0x1;
        const uint TrimVDP6 = 0x2;
        const uint TrimVDP3 = 0x3;
        const uint TrimVDDefault = 0x4;
        const uint TrimVDN6 = 0x5;
        const uint TrimVDN12 = 0x6;
        const uint TrimVDN18 = 0x7;

        const uint VDSelectNY6 = 0x0;
        const uint VDSelectNew = 0x1;

        /// <summary>
        /// Codes for the 5-bit IR frequency field, the largest being 0x1a. ConvertBack decodes any
        /// unlisted code as 37.04.
        /// </summary>
        const uint FQ_37_04 = 0x1a;
        const uint FQ_38_46 = 0x19;
        const uint FQ_40 = 0x18;
        const uint FQ_41_67 = 0x17;
        const uint FQ_43_48 = 0x16;
        const uint FQ_45_46 = 0x15;
        const uint FQ_55_56 = 0x11;
        const uint FQ_125 = 0x7;
        const uint FQ_500 = 0x1;

        const uint IRCarryLow = 0x0;
        const uint IRCarryHigh = 0x1;


        const uint ConstantCurrentOpt = 0x8;

        /// <summary>
        /// Codes for the 4-bit PWM buffer field, paired with PwmCurrent values by GetPwmBufferValue
        /// and GetPwmBufferOption.
        /// </summary>
        const uint PwmBufferNormal = 0x4;
        const uint PwmBufferLarger = 0xc;
        const uint PwmBufferUltra   = 0xf;

        const uint PwmSelectAddPwm = 0x0;
        const uint PwmSelectSdPwm = 0x1;
        const uint Pwm10Bit = 0x0;
        const uint Pwm11Bit = 0x1;
        const uint Pwm12Bit = 0x3;

        const uint SdpwmOrder2 = 0x1;
        const uint SdpwmOrder1 = 0x0;

        const uint DacCurrentFineTune = 0xA;
        const uint DacCurrentControl = 0x6;

        /// <summary>
        /// Codes for the 3-bit PTR field. Convert chooses one from the ROM size, and only ever uses
        /// Ptr18Bit through Ptr22Bit.
        /// </summary>
        const uint Ptr15Bit = 0x0;
        const uint Ptr16Bit = 0x1;
        const uint Ptr17Bit = 0x2;
        const uint Ptr18Bit = 0x3;
        const uint Ptr19Bit = 0x4;
        const uint Ptr20Bit = 0x5;
        const uint Ptr21Bit = 0x6;
        const uint Ptr22Bit = 0x7;

        const uint FQ_1M = 0x0;
        const uint FQ_2M = 0x1;

        const uint Lvp = 0x5;
        const uint Lvn = 0xf;

        const uint F16M = 0x1;

        /// <summary>
        /// Written whole into the 8-bit PWM quality field. On decode, only exactly HighQuality
        /// counts as enabled.
        /// </summary>
        const uint HighQuality = 0x14;
        const uint NormalQuality = 0xff;

        /// <summary>
        /// Accepts only an NY4PlusMaskRom. Any other IMaskRom, or null, makes the as-cast yield
        /// null, which throws ArgumentException.
        /// </summary>
        public NY4PlusConfigBlockConverter(IMaskRom body)
        {
            _ny4Plus = body as NY4PlusMaskRom;
            if (_ny4Plus == null)
                throw new ArgumentException(@"Ny4PlusConfigBlockConverter: not NY4Plus");
        }

        public byte[] Convert()
        {
            // The 0x01f and 0x5f passed here match the lowest and highest addresses used below,
            // voltageReg and pwmQualityReg.
            RegisterHelper rh = new RegisterHelper(0x01f, 0x5f, 0x3ff, true);
            // Set to true when any pin is an IR transmitter. It is only consumed when irEnReg is
            // written, after all pin passes have run.
            bool irEnable = false;

            // Marks every slot unclaimed at the start. Tuple compares by value, so a fresh
            // Tuple.Create(port, foot) finds the matching entry.
            Dictionary<Tuple<MicronPort, int>, bool> pinDefineDict = new Dictionary<Tuple<MicronPort, int>, bool>();
            foreach (var key in _pinDefineTupleList)
            {
                pinDefineDict.Add(key, false);
            }

            // Writes each pin's IO fields. A pin whose port has no base address is skipped
            // entirely and claims no slot.
            for (int pinIndex = 0; pinIndex < _ny4Plus.Pins.Count; pinIndex++)
            {
                NY4PlusMicronPin pin = _ny4Plus.Pins[pinIndex] as NY4PlusMicronPin;
                int portAddress;
                if (_portStartAddressMapping.TryGetValue(pin.Port, out portAddress))
                {
                    // All eight ioRegs describe fields of one pin address, so they move together.
                    // The address they hold persists until the next move.
                    foreach (var configRegister in ioRegs)
                    {
                        configRegister.Address = portAddress + pin.Feet;
                    }

                    var key = Tuple.Create(pin.Port, pin.Feet);
                    // Only feet 0–3 exist as keys, so a pin with any other foot claims no slot.
                    if (pinDefineDict.ContainsKey(key))
                        pinDefineDict[key] = true;

                    // Maps the pin type onto the 2-bit IO option. Any type other than these four
                    // throws InvalidEnumArgumentException and aborts Convert.
                    if (pin.Type == MicronPinType.BIDIR)
                        rh.Set(ioRegs[0], NormalIo);
                    else if (pin.Type == MicronPinType.IR_TX)
                    {
                        rh.Set(ioRegs[0], IrOutput);
                        irEnable = true;
                    }
                    else if (pin.Type == MicronPinType.RESET)
                        rh.Set(ioRegs[0], ResetOutput);
                    else if (pin.Type == MicronPinType.PWM_OUTPUT)
                        rh.Set(ioRegs[0], PwmIo);
                    else
                        throw new InvalidEnumArgumentException(@"PinType and Options");

                    rh.Set(ioRegs[1], pin.PullHigh == OptionSwitch.DISABLE ? Disable : Enable);
                    rh.Set(ioRegs[2], pin.LargeSink == OptionSwitch.DISABLE ? Disable : Enable);
                    // For a defined pin, Const Current is always off and IO Enable always on,
                    // whatever the pin's ConstantSink holds.
                    rh.Set(ioRegs[3], Disable);
                    rh.Set(ioRegs[4], Enable);
                    rh.Set(ioRegs[5], pin.RegisterPH == OptionSwitch.DISABLE ? Disable : Enable);
                    rh.Set(ioRegs[6], pin.PullHighR == PullHighR.STRONG ? resistorStrong : resistorWeak);

                    // Among defined pins, only PB1 gets its slow-pad field written.
                    if(pin.Port == MicronPort.PB && pin.Feet == 1)
                        rh.Set(ioRegs[7], pin.SlowPad == OptionSwitch.ENABLE ? Enable : Disable);
                }
            }

            // With exactly four pins, the pin found at PB0 is also written into PA0's slot, and
            // PA0 is marked claimed so the default pass skips it. For example, a four-pin ROM
            // whose PB0 is IR_TX gets IrOutput at address 52 in the loop above and at 48 here.
            if (_ny4Plus.Pins.Count == 4)
            {
                NY4PlusMicronPin pin = _ny4Plus.GetPin(MicronPort.PB, 0) as NY4PlusMicronPin;
                int portAddress;
                if (pin != null && _portStartAddressMapping.TryGetValue(MicronPort.PA, out portAddress))
                {
                    foreach (var configRegister in ioRegs)
                    {
                        configRegister.Address = portAddress;
                    }

                    var key = Tuple.Create(MicronPort.PA, 0);
                    if (pinDefineDict.ContainsKey(key))
                        pinDefineDict[key] = true;

                    // Same encoding as the main loop, including the throw on an unknown type.
                    if (pin.Type == MicronPinType.BIDIR)
                        rh.Set(ioRegs[0], NormalIo);
                    else if (pin.Type == MicronPinType.IR_TX)
                    {
                        rh.Set(ioRegs[0], IrOutput);
                        irEnable = true;
                    }
                    else if (pin.Type == MicronPinType.RESET)
                        rh.Set(ioRegs[0], ResetOutput);
                    else if (pin.Type == MicronPinType.PWM_OUTPUT)
                        rh.Set(ioRegs[0], PwmIo);
                    else
                        throw new InvalidEnumArgumentException(@"PinType and Options");

                    rh.Set(ioRegs[1], pin.PullHigh == OptionSwitch.DISABLE ? Disable : Enable);
                    rh.Set(ioRegs[2], pin.LargeSink == OptionSwitch.DISABLE ? Disable : Enable);
                    rh.Set(ioRegs[3], Disable);
                    rh.Set(ioRegs[4], Enable);
                    rh.Set(ioRegs[5], pin.RegisterPH == OptionSwitch.DISABLE ? Disable : Enable);
                    rh.Set(ioRegs[6], pin.PullHighR == PullHighR.STRONG ? resistorStrong : resistorWeak);

                    if (pin.Port == MicronPort.PB && pin.Feet == 1)
                        rh.Set(ioRegs[7], pin.SlowPad == OptionSwitch.ENABLE ? Enable : Disable);
                }
            }
            // Runs after both claim passes so that it fills only slots no pin wrote: normal IO
            // with pull-high on and the other fields off. The slow-pad field is not written here.
            foreach (var key in pinDefineDict.Keys)
            {
                var portAddress = 0;
                // The lookup succeeds for every key, because each port in _pinDefineTupleList has
                // a base address.
                if(!pinDefineDict[key] && _portStartAddressMapping.TryGetValue(key.Item1, out portAddress))
                {
                    foreach (var configRegister in ioRegs)
                    {
                        configRegister.Address = portAddress + key.Item2;
                    }

                    rh.Set(ioRegs[0], NormalIo);
                    rh.Set(ioRegs[1], Enable);
                    rh.Set(ioRegs[2], Disable);
                    rh.Set(ioRegs[3], Disable);
                    rh.Set(ioRegs[4], Disable);
                    rh.Set(ioRegs[5], Disable);
                    rh.Set(ioRegs[6], Disable);
                }
            }

            // Chip-wide fields written with fixed values, independent of the ROM's options.
            rh.Set(passwordReg, (uint)Password);
            rh.Set(trimVDReg, TrimVDDefault);
            rh.Set(vdFuseReg, Disable);
            rh.Set(lvdSelectReg, VDSelectNew);
            // constCurrentReg gets the fixed value 0x8, while constCurrentEnReg is later written
            // as Disable.
            rh.Set(constCurrentReg, ConstantCurrentOpt);
            rh.Set(pwmEnReg, Enable);
            rh.Set(lDDAVerifyEnReg, Disable);
            rh.Set(pwmBitNumReg, Pwm12Bit);
            rh.Set(compensationReg, PwmSelectSdPwm);
            rh.Set(orderReg, SdpwmOrder2);
            rh.Set(dacCurrentFTReg, DacCurrentFineTune);
            rh.Set(dacCurrentCtrlReg, DacCurrentControl);

            // The loop below takes the first entry, in enumeration order, whose key is at most
            // RomSizeInWord - 1. The entries are written largest first.
            Dictionary<uint, uint> romSizeMappingDict = new Dictionary<uint, uint>
                                                            {
                                                                {0x200000, Ptr22Bit},
                                                                {0x100000, Ptr21Bit },
                                                                {0x80000, Ptr20Bit },
                                                                {0x40000, Ptr19Bit },
                                                                {0x20000, Ptr18Bit },
                                                            };
            // Fallback when no key matches. For example, RomSizeInWord 0x60000 gives 0x5FFFF,
            // which is below 0x80000 but not below 0x40000, so Ptr19Bit is chosen. RomSizeInWord
            // 0x20000 gives 0x1FFFF, which matches no key, so Ptr18Bit stays.
            uint ptrValue = Ptr18Bit;
            foreach (var kvp in romSizeMappingDict)
            {
                if (_ny4Plus.RomSizeInWord - 1 >= kvp.Key)
                {
                    ptrValue = kvp.Value;
                    break;
                }
            }
            rh.Set(ptrReg, ptrValue);

            // More fixed fields. The 2-bit pre-charge pulse width field gets 1.
            rh.Set(lvrEnReg, Enable);
            rh.Set(lvrEnInHaltReg, Disable);
            rh.Set(fqtReg, Disable);
            rh.Set(lvpReg, Lvp);
            rh.Set(lvnReg, Lvn);
            rh.Set(preChargePulseReg, 1u);

            // Only 3.0 V and 4.5 V can be encoded. Any other VddVoltage throws
            // ArgumentOutOfRangeException.
            switch (_ny4Plus.VddVoltage)
            {
                case VddVoltage.V3_0:
                    rh.Set(voltageReg, Vdd_3_0);
                    break;
                case VddVoltage.V4_5:
                    rh.Set(voltageReg, Vdd_4_5);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(@"Vdd");
            }

            // LvdEnable drives both the LVD enable bit and the LVD trim bit, but ConvertBack reads
            // back only lvdEnReg.
            rh.Set(lvdEnReg, _ny4Plus.LvdEnable == OptionSwitch.DISABLE ? Disable : Enable);
            rh.Set(lvdTrimEnableReg, _ny4Plus.LvdEnable == OptionSwitch.DISABLE ? Disable : Enable);

            // Each IrFreq maps to its code. FREQ_37_04 and any unlisted value write FQ_37_04.
            switch (_ny4Plus.IrFrequency)
            {
                case IrFreq.FREQ_38_46:
                    rh.Set(irFreqReg, FQ_38_46);
                    break;
                case IrFreq.FREQ_40:
                    rh.Set(irFreqReg, FQ_40);
                    break;
                case IrFreq.FREQ_41_67:
                    rh.Set(irFreqReg, FQ_41_67);
                    break;
                case IrFreq.FREQ_43_48:
                    rh.Set(irFreqReg, FQ_43_48);
                    break;
                case IrFreq.FREQ_45_46:
                    rh.Set(irFreqReg, FQ_45_46);
                    break;
                case IrFreq.FREQ_55_56:
                    rh.Set(irFreqReg, FQ_55_56);
                    break;
                case IrFreq.FREQ_125:
                    rh.Set(irFreqReg, FQ_125);
                    break;
                case IrFreq.FREQ_500:
                    rh.Set(irFreqReg, FQ_500);
                    break;
                case IrFreq.FREQ_37_04:
                default:
                    rh.Set(irFreqReg, FQ_37_04);
                    break;
            }

            rh.Set(irCarryReg, _ny4Plus.IrCarry == IrCarry.LOW ? IRCarryLow : IRCarryHigh);
            // Relies on the pin passes above having run, since only they can set irEnable.
            rh.Set(irEnReg, irEnable ? Enable : Disable);

            rh.Set(dacEnReg, _ny4Plus.DacEnable == OptionSwitch.DISABLE ? Disable : Enable);
            rh.Set(constCurrentEnReg, Disable);
            rh.Set(pwmBufferReg, GetPwmBufferValue(_ny4Plus.PwmCurrent));
            // Any SystemClock other than CLOCK_1MHZ writes the 2 MHz code.
            rh.Set(cpuClockReg, _ny4Plus.SystemClock == SystemClock.CLOCK_1MHZ ? FQ_1M : FQ_2M);

            rh.Set(pwmQualityReg, _ny4Plus.PwmHighQuality == OptionSwitch.ENABLE ? HighQuality : NormalQuality);

            // Buzzer output selects add-PWM (0); otherwise SD-PWM (1) is written. ConvertBack
            // reverses this exactly.
            rh.Set(pwmSelectReg, _ny4Plus.AudioOutputToBuzzer == OptionSwitch.ENABLE ? PwmSelectAddPwm : PwmSelectSdPwm);
            return rh.ToBytes();
        }

        /// <summary>
        /// Decodes the block starting at index into the ROM held by this converter, overwrites its
        /// options and pin settings, and returns that same object. Fields that Convert writes as
        /// fixed values (password, PTR, trim and the like) are not read. The decoding switches fall
        /// back to a default instead of throwing on unknown codes.
        /// </summary>
        public IMaskRom ConvertBack(byte[] block, int index)
        {
            RegisterHelper rh = new RegisterHelper(block, index, 0x01f, true);
            var vdd = rh.Get(voltageReg);
            // Any code other than Vdd_4_5 reads back as 3.0 V.
            _ny4Plus.VddVoltage = vdd == Vdd_4_5 ? VddVoltage.V4_5 : VddVoltage.V3_0;
            var lvdEnable = rh.Get(lvdEnReg);
            _ny4Plus.LvdEnable = lvdEnable == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            var irFreq = rh.Get(irFreqReg);
            switch (irFreq)
            {
                case FQ_38_46:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_38_46;
                    break;
                case FQ_40:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_40;
                    break;
                case FQ_41_67:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_41_67;
                    break;
                case FQ_43_48:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_43_48;
                    break;
                case FQ_45_46:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_45_46;
                    break;
                case FQ_55_56:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_55_56;
                    break;
                case FQ_125:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_125;
                    break;
                case FQ_500:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_500;
                    break;
                case FQ_37_04:
                default:
                    _ny4Plus.IrFrequency = IrFreq.FREQ_37_04;
                    break;
            }

            var irCarry = rh.Get(irCarryReg);
            // Only the exact high code decodes as HIGH; every other value gives LOW.
            _ny4Plus.IrCarry = irCarry == IRCarryHigh ? IrCarry.HIGH : IrCarry.LOW;

            var dacEnable = rh.Get(dacEnReg);
            _ny4Plus.DacEnable = dacEnable == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            _ny4Plus.PwmCurrent = GetPwmBufferOption(rh.Get(pwmBufferReg));

            var cpuClk = rh.Get(cpuClockReg);
            // Only code 0 gives 1 MHz; any other value reads back as 2 MHz.
            _ny4Plus.SystemClock = cpuClk == FQ_1M ? SystemClock.CLOCK_1MHZ : SystemClock.CLOCK_2MHZ;

            var pwmHighQuality = rh.Get(pwmQualityReg);
            // Only exactly 0x14 counts as high quality. NormalQuality and any other byte decode as
            // DISABLE.
            _ny4Plus.PwmHighQuality = pwmHighQuality == HighQuality ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            var pwmSelect = rh.Get(pwmSelectReg);
            _ny4Plus.AudioOutputToBuzzer = pwmSelect == PwmSelectAddPwm ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            
            // Reads each pin's fields from base + foot, where Convert wrote them. Pins on unmapped
            // ports keep their current settings.
            for (int pinIndex = 0; pinIndex < _ny4Plus.Pins.Count; pinIndex++)
            {
                NY4PlusMicronPin pin = _ny4Plus.Pins[pinIndex] as NY4PlusMicronPin;
                int portAddress;
                if (_portStartAddressMapping.TryGetValue(pin.Port, out portAddress))
                {
                    foreach (var configRegister in ioRegs)
                    {
                        configRegister.Address = portAddress + pin.Feet;
                    }

                    var ioOptions = rh.Get(ioRegs[0]);
                    var io = rh.Get(ioRegs[1]);
                    var el = rh.Get(ioRegs[2]);
                    var phr = rh.Get(ioRegs[5]);
                    var phrs = rh.Get(ioRegs[6]);
                    // ioRegs[3] and ioRegs[4] are not read, because Convert writes them as fixed
                    // values for defined pins.
                    var slowpad = rh.Get(ioRegs[7]);

                    switch (ioOptions)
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
                    pin.PullHigh = io == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    pin.LargeSink = el == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    // Not carried in the block as a pin option, so decoding always sets it to
                    // DISABLE.
                    pin.ConstantSink = OptionSwitch.DISABLE;
                    pin.RegisterPH = phr == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    pin.PullHighR = phrs == resistorStrong ? PullHighR.STRONG : PullHighR.WEAK;
                    // Read for every pin, although among defined pins Convert writes this field
                    // only for PB1.
                    pin.SlowPad = slowpad == Enable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                    
                    foreach(var configRegister in ioRegs)
                    {
                        configRegister.Address += 1;
                    }
                }
            }

            return _ny4Plus;
        }

        /// <summary>
        /// Maps the option to its 4-bit buffer code. NORMAL and any unlisted value give
        /// PwmBufferNormal.
        /// </summary>
        private uint GetPwmBufferValue(PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.LARGE:
                    return PwmBufferLarger;
                case PwmCurrent.ULTRA:
                    return PwmBufferUltra;
                case PwmCurrent.NORMAL:
                default:
                    return PwmBufferNormal;
            }
        }

        /// <summary>
        /// Inverse of GetPwmBufferValue. Any code other than 0xc or 0xf reads back as NORMAL, so
        /// the three listed options round-trip.
        /// </summary>
        private PwmCurrent GetPwmBufferOption(uint value)
        {
            switch (value)
            {
                case PwmBufferLarger:
                    return PwmCurrent.LARGE;
                case PwmBufferUltra:
                    return PwmCurrent.ULTRA;
                case PwmBufferNormal:
                default:
                    return PwmCurrent.NORMAL;
            }
        }
        /// <summary>
        /// Fields that share an address have second arguments stepping by the previous field's
        /// third argument. For example, voltage spans 8 from 0x00 at 0x01f, and LVD trim follows at
        /// 0x08.
        /// </summary>
        Register voltageReg = new Register(0x01f, 0x00, 8, @"Voltage");
        Register lvdTrimEnableReg = new Register(0x01f, 0x08, 1, @"LVD Trim");

        /// <summary>
        /// The only field that receives Password; its width of 10 holds 0x25a.
        /// </summary>
        Register passwordReg = new Register(0x02f, 0x00, 10, @"Password");

        Register oscReg = new Register(0x04c, 0x07, 1, @"OSC A0/B1");
        Register trimVDReg = new Register(0x04f, 0x00, 3, @"Trim VD");
        Register lvdEnReg = new Register(0x04f, 0x03, 1, @"LVD Enable/Disable");
        Register vdFuseReg = new Register(0x04f, 0x04, 1, @"LVD Fuse by trim or $4F[3:1]");
        Register lvdSelectReg = new Register(0x04f, 0x05, 1, @"LVD Select");

        Register irFreqReg = new Register(0x058, 0x00, 5, @"Ir Frequency");
        Register irCarryReg = new Register(0x058, 0x05, 1, @"Ir Carry");
        Register irEnReg = new Register(0x058, 0x06, 1, @"Ir Enable/Disable");

        Register constCurrentReg = new Register(0x059, 0x00, 4, @"Output Constant Current");
        Register constCurrentEnReg = new Register(0x059, 0x04, 1, @"Constant Sink Current DCM Enable/Disable");
        /// <summary>
        /// A width of 4 holds every buffer code, up to PwmBufferUltra (0xf).
        /// </summary>
        Register pwmBufferReg = new Register(0x059, 0x05, 4, @"PWM Buffer (Normal/Large)");

        Register dacEnReg = new Register(0x05a, 0x00, 1, @"DAC Enable/Disable");
        Register pwmEnReg = new Register(0x05a, 0x01, 1, @"PWM Enable/Disable");
        Register lDDAVerifyEnReg = new Register(0x05a, 0x03, 1, @"LDDA Verify Enable/Disable");
        Register pwmBitNumReg = new Register(0x05a, 0x04, 2, @"PWM Bit Number");
        Register pwmSelectReg = new Register(0x05a, 0x06, 1, @"PWM Select : add pwm /sdpwm");
        Register compensationReg = new Register(0x05a, 0x07, 1, @"Compensation by SDPWM");
        Register orderReg = new Register(0x05a, 0x08, 1, @"Order-2 / Order-1 by SDPWM");

        Register dacCurrentFTReg = new Register(0x05b, 0x00, 4, @"DAC current fine tune");
        Register dacCurrentCtrlReg = new Register(0x05b, 0x04, 4, @"DAC current control");

        /// <summary>
        /// A width of 3 holds all PTR codes, 0 through 7.
        /// </summary>
        Register ptrReg = new Register(0x05c, 0x00, 3, @"PTR");
        Register lvrEnReg = new Register(0x05c, 0x03, 1, @"LVR Enable/Disable");
        Register lvrEnInHaltReg = new Register(0x05c, 0x04, 1, @"HALT/SLOW mode LVR Enable/Disable");
        Register fqtReg = new Register(0x05c, 0x05, 1, @"FQT = OSC Fuse Trim / Option $4C");
        Register cpuClockReg = new Register(0x05c, 0x06, 1, @"CPU Frequncy");

        Register lvpReg = new Register(0x05d, 0x00, 4, @"LVP");
        Register lvnReg = new Register(0x05d, 0x04, 4, @"LVN");
        Register preChargePulseReg = new Register(0x05e, 0x06, 2, @"pre-charge pulse width");

        Register pwmQualityReg = new Register(0x05f, 0x00, 8, @"PWM Quality");

        /// <summary>
        /// Template for one pin's fields, created at 0x030, which is PA0's address. Convert and
        /// ConvertBack reassign Address before each use. Index 0 is the 2-bit IO option and indices
        /// 1–7 are single-width fields, together spanning positions 0 through 8 of each pin
        /// address.
        /// </summary>
        Register[] ioRegs = new Register[]
                                                    {
                                                        new Register(0x030, 0x00, 2, @"IoOption IR/RESET/PWM/IO"),
                                                        new Register(0x030, 0x02, 1, @"Pull-High"),
                                                        new Register(0x030, 0x03, 1, @"Large Sink"),
                                                        new Register(0x030, 0x04, 1, @"Const Current"),
                                                        new Register(0x030, 0x05, 1, @"IO Enable/Disable"),
                                                        new Register(0x030, 0x06, 1, @"Register Pull-High"),
                                                        new Register(0x030, 0x07, 1, @"Pull-High Resistor"),
                                                        new Register(0x030, 0x08, 1, @"Slow Pad Enable/Disable"),
                                                    };
    }
}
