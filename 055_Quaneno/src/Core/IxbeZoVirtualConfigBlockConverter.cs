/*
 * Converts the settings of an IxbeZoVirtualMaskRom into a packed configuration block and reads
 * such a block back into the mask rom. Each Register field gives an address, a starting bit and a
 * width. Convert sends every setting through one RegisterHelper and returns its bytes. ConvertBack
 * builds a helper over an existing block, reads fields from it and writes the decoded values into
 * the held mask rom. The eight ioRegs entries are shared by all pins and are moved to each pin's
 * slot by setting their Address to the port's start address plus the pin's Feet, so every per-pin
 * read or write must come after that step, and calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// Config Block Converter for IxbeZo virtual project
    /// </summary>
    class IxbeZoVirtualConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// The mask rom that Convert reads and ConvertBack overwrites. ConvertBack returns this
        /// same instance, so its values are replaced in place rather than copied into a new object.
        /// </summary>
        private readonly IxbeZoVirtualMaskRom _ixbeZoVirtual;

        #region const

        /// <summary>
        /// Written whole into the 8-bit voltageReg field. ConvertBack treats 0x45 as V4_5 and reads
        /// every other value as V3_0.
        /// </summary>
        private const uint Vdd_3_0 = 0x30;
        private const uint Vdd_4_5 = 0x45;

        /// <summary>
        /// Single-bit off/on values shared by the enable, pull-high and sink fields. ConvertBack
        /// reads any value other than Disable in these fields as ENABLE.
        /// </summary>
        private const uint Disable = 0x0;
        private const uint Enable = 0x01;

        /// <summary>
        /// Written on every Convert into the 10-bit passwordReg, where 0x25A fits below the 0x3FF
        /// maximum. ConvertBack never reads it back.
        /// </summary>
        private const uint Password = 0x25A;

        // IoOption
        private const uint IrOutput = 0x0;
        /// <summary>
        /// These are the four 2-bit codes for ioRegs[0]. Convert throws for a pin type outside
        /// these four. ConvertBack reads any unmatched code as BIDIR, the same result as NormalIo.
        /// </summary>
        private const uint ResetOutput = 0x01;
        private const uint PwmIo = 0x02;
        private const uint NormalIo = 0x03;

        // ResistorW $20[1:0]
        private const uint resistorWeak = 0x00;
        /// <summary>
        /// Convert writes resistorWeak for PullHighR.R100K and resistorStrong for any other
        /// setting. ConvertBack reads resistorWeak as R100K and any other value as R10K.
        /// </summary>
        private const uint resistorStrong = 0x01;

        // TrimVD
        private const uint TrimVDP18 = 0x0;
        private const uint TrimVDP12 = 0x1;
        private const uint TrimVDP6 = 0x2;
        private const uint TrimVDP3 = 0x3;
        /// <summary>
        /// The only trim code that Convert writes. Its value 0x4 is binary 100, the $100 default
        /// named at trimVDReg.
        /// </summary>
        private const uint TrimVDDefault = 0x4;
        private const uint TrimVDN6 = 0x5;
        private const uint TrimVDN12 = 0x6;
        private const uint TrimVDN18 = 0x7;

        // LVD select
        private const uint VDSelectNY6 = 0x0;
        private const uint VDSelectNew = 0x1;

        // IR Frequency
        private const uint FQ_31_24 = 0x1f,
            FQ_32_25 = 0x1e,
            FQ_33_33 = 0x1d,
            FQ_34_48 = 0x1c,
            FQ_35_72 = 0x1b,
            FQ_37_04 = 0x1a,
            FQ_38_46 = 0x19,
            FQ_40 = 0x18,
            FQ_41_67 = 0x17,
            FQ_43_48 = 0x16,
            FQ_45_46 = 0x15,
            FQ_47_62 = 0x14,
            FQ_50 = 0x13,
            FQ_52_63 = 0x12,
            FQ_55_56 = 0x11,
            FQ_58_82 = 0x10,
            FQ_62_5 = 0x0f,
            FQ_66_67 = 0x0e,
            FQ_71_43 = 0x0d,
            FQ_76_92 = 0x0c,
            FQ_83_33 = 0x0b,
            FQ_90_9 = 0x0a,
            FQ_100 = 0x09,
            FQ_111_1 = 0x08,
            FQ_125 = 0x07,
            FQ_142_9 = 0x06,
            FQ_166_7 = 0x05,
            FQ_200 = 0x04,
            FQ_250 = 0x03,
            FQ_333_3 = 0x02,
            FQ_500 = 0x01,
            FQ_1000 = 0x00;

        //IR Carry
        private const uint IRCarryLow = 0x00;
        /// <summary>
        /// Convert writes IRCarryLow only for IrCarry.LOW and IRCarryHigh for any other setting.
        /// ConvertBack reads 1 as HIGH and everything else as LOW.
        /// </summary>
        private const uint IRCarryHigh = 0x01;


        // CLK :: PWM
        private const uint ConstantCurrentOpt = 0x8; // 8 mA

        /// <summary>
        /// These are the 4-bit codes for pwmBufferReg ($59[8:5]). GetPwmBufferValue and
        /// GetPwmBufferOption translate between these codes and PwmCurrent. A new current level
        /// therefore needs a code here and a case in both methods.
        /// </summary>
        private const uint PwmBufferNormal = 0x4;
        private const uint PwmBufferLarger = 0xC;
        private const uint PwmBufferUltra = 0xF;

        // Pwm Select : $5A[6]
        private const uint PwmSelectAddPwm = 0x0;
        /// <summary>
        /// Convert picks PwmSelectAddPwm when AudioOutputToBuzzer is ENABLE and PwmSelectSdPwm
        /// otherwise. ConvertBack reverses the test: 0 becomes ENABLE and any other value becomes
        /// DISABLE.
        /// </summary>
        private const uint PwmSelectSdPwm = 0x1;

        // Pwm Bit num $5A[5:4]
        private const uint Pwm10Bit = 0x0;
        /// <summary>
        /// The 2-bit field can hold 0 to 3, and Convert always writes Pwm12Bit (3).
        /// </summary>
        private const uint Pwm11Bit = 0x1;
        // Note: Pwm12Bit = 3
        private const uint Pwm12Bit = 0x3;

        // SDPWM Order select $5A[8]
        private const uint SdpwmOrder2 = 0x1;
        private const uint SdpwmOrder1 = 0x0;

        // new register $5F
        //pwm output current fine tune
        private const uint DacCurrentFineTune = 10;
        private const uint DacCurrentControl = 6;

        // PTR $5C[2:0]
        private const uint Ptr15Bit = 0x0,
            Ptr16Bit = 0x1,
            Ptr17Bit = 0x2,
            Ptr18Bit = 0x3,
            Ptr19Bit = 0x4,
            Ptr20Bit = 0x5,
            Ptr21Bit = 0x6,
            Ptr22Bit = 0x7;

        // CPU Clock
        private const uint FQ_1M = 0x0, FQ_2M = 0x01;

        // other
        private const uint Lvp = 0x5,
            Lvn = 0xf,
            F16M = 0x01,
            HighQuality = 0x14,
            NormalQuality = 0xff;

        /*$5A ----0-- : add pwm;
              ----1-- : sd pwm;
        */
        #endregion

        // VDD $1F[7:0]
        private readonly Register voltageReg = new Register(0x1f, 0, 8, "Voltage");

        // LVD Trim Enable $1F[8]
        private readonly Register lvdTrimEnableReg = new Register(0x1f, 8, 1, "LVD Trim");

        // Pass Word $2F[9:0]
        private readonly Register passwordReg = new Register(0x2f, 0, 10, "Password");

        // OSC : $4C[7]
        private readonly Register oscReg = new Register(0x4c, 7, 1, "OSC A0/B1");

        // trimVD $4F[2:0] : default $100
        private readonly Register trimVDReg = new Register(0x4f, 0, 3, "Trim VD");
        // $4F[3] : LVD Enable/Disable
        private readonly Register lvdEnReg = new Register(0x4f, 3, 1, "LVD Enable/Disable");
        // $4F[4] : LVD Fuse by trim or $4F[3:1]
        private readonly Register vdFuseReg = new Register(0x4f, 4, 1, "LVD Fuse by trim or $4F[3:1]");
        // $4F[5] : LVD Select
        private readonly Register lvdSelectReg = new Register(0x4f, 5, 1, "LVD Select");

        // IR Frequency : $58[4:0]
        private readonly Register irFreqReg = new Register(0x58, 0, 5, "Ir Frequency");
        // Ir carry : $58 [5]
        private readonly Register irCarryReg = new Register(0x58, 5, 1, "Ir Carry");
        // Ir Enable : $58[6]
        private readonly Register irEnReg = new Register(0x58, 6, 1, "Ir Enable/Disable");

        // Const Current : $59[3:0]
        private readonly Register constCurrentReg = new Register(0x59, 0, 4, "Output Constant Current");
        // const current enable : $59[4]
        private readonly Register constCurrentEnReg = new Register(0x59, 4, 1, "Constant Sink Current DCM Enable/Disable");
        // PWM Buffer : $59[8:5]
        private readonly Register pwmBufferReg = new Register(0x59, 5, 4, "PWM Buffer (Normal/Large)");

        // DAC Enable : $5A[0]
        private readonly Register dacEnReg = new Register(0x5a, 0, 1, "DAC Enable/Disable");
        // PWM Enable : $5A[1]
        private readonly Register pwmEnReg = new Register(0x5a, 1, 1, "PWM Enable/Disable");
        // LDDA Verify Enable : $5A[3]
        private readonly Register lDDAVerifyEnReg = new Register(0x5a, 3, 1, "LDDA Verify Enable/Disable");
        // Pwm Bit num : $5A[5:4]
        private readonly Register pwmBitNumReg = new Register(0x5a, 4, 2, "PWM Bit Number");
        // Pwm Select : $5A[6]
        private readonly Register pwmSelectReg = new Register(0x5a, 6, 1, "PWM Select : add pwm /sdpwm");
        // Compensation by SDPWM : $5A[7]
        private readonly Register compensationReg = new Register(0x5a, 7, 1, "Compensation by SDPWM");
        // Order-2 / Order-1 : $5A[8]
        private readonly Register orderReg = new Register(0x5a, 8, 1, "Order-2 / Order-1 by SDPWM");

        // DAC current fine tune : $5B[3:0]
        private readonly Register dacCurrentFTReg = new Register(0x5b, 0, 4, "DAC current fine tune");
        // DAC current control : $5B[7:4]
        private readonly Register dacCurrentCtrlReg = new Register(0x5b, 4, 4, "DAC current control");

        // PTR : $5C[2:0]
        private readonly Register ptrReg = new Register(0x5c, 0, 3, "PTR");
        // LVR Enable/Disable : $5C[3]
        private readonly Register lvrEnReg = new Register(0x5c, 3, 1, "LVR Enable/Disable");
        // Halt LVR Enable : $5C[4]
        private readonly Register lvrEnInHaltReg = new Register(0x5c, 4, 1, "HALT/SLOW mode LVR Enable/Disable");
        // Fqt: $5C[5] 0: 2M OSC fuse trim;1: $4C[7:0]
        private readonly Register fqtReg = new Register(0x5c, 5, 1, "FQT = OSC Fuse Trim / Option $4C");
        // CPU Freq : $5C[6] 0: 1 MHz;1: 2MHz
        private readonly Register cpuClockReg = new Register(0x5c, 6, 1, "CPU Frequncy");

        // LVP : $5D[3:0]
        private readonly Register lvpReg = new Register(0x5d, 0, 4, "LVP");

        // lvn : $5D[7:4]
        private readonly Register lvnReg = new Register(0x5d, 4, 4, "LVN");

        // PreCharge Pulse Width: $5E[7:6]
        private readonly Register preChargePulseReg = new Register(0x5e, 6, 2, "pre-charge pulse width");

        //PWM Quality : $5f[7:0]
        //high quality : $5f=8'h14;add pwm:$5C[6]=1'b0,sd pwm:$5C[6]=1'b1;
        //normal quality: $5f=8'hff;add pwm:$5C[6]=1'b0,sd pwm:$5C[6]=1'b0;
        private readonly Register pwmQualityReg = new Register(0x5f, 0, 8, "PWM Quality");

        // IO Registers
        private readonly Register[] ioRegs = new[]
                                       {
                                            new Register(0x30, 0, 2, "IoOption IR/RESET/PWM/IO"),
                                            new Register(0x30, 2, 1, "Pull-High"),
                                            new Register(0x30, 3, 1, "Large Sink"),
                                            new Register(0x30, 4, 1, "Const Current"),
                                            new Register(0x30, 5, 1, "IO Enable/Disable"),
                                            new Register(0x30, 6, 1, "Register Pull-High"),
                                            new Register(0x30, 7, 1, "Pull-High Resistor"),
                                            new Register(0x30, 8, 1, "Slow Pad Enable/Disable"),
                                       };

        /// <summary>
        /// Only IxbeZoVirtualMaskRom bodies are accepted. Any other IMaskRom, or null, fails here
        /// instead of failing later during conversion.
        /// </summary>
        public IxbeZoVirtualConfigBlockConverter(IMaskRom body)
        {
            // The as-cast gives null instead of throwing for null or for another IMaskRom type, so
            // the explicit null test is what raises the error. Every other method then uses
            // _ixbeZoVirtual without a check.
            _ixbeZoVirtual = body as IxbeZoVirtualMaskRom;
            if (_ixbeZoVirtual == null)
            {
                throw new ArgumentException("IxbeZoVirtualConfigBlockConverter: not IxbeZoVirtual");
            }
        }

        /// <summary>
        /// Builds the block in a fixed order. First come the IO fields for pins in the mask rom,
        /// then the four-pin pass, then defaults for each listed pin still unmarked. After that
        /// come the chip-wide voltage, LVD, IR, PWM, clock, ROM-size and protection fields, and
        /// finally the helper's bytes. irEnReg depends on hasIrOutput, so both pin passes must run
        /// before it is written.
        /// </summary>
        public byte[] Convert()
        {
            // Uses the same 0x1f base value that ConvertBack passes when it builds a helper over a
            // block. Every Set below goes into this one helper.
            var helper = new RegisterHelper(0x1f, 0x5f, 0x3ff, true);
            // Set to true when a pin in either pin pass is IR_TX. It later becomes the only input
            // to irEnReg.
            var hasIrOutput = false;

            // All IO Pin lookup dictionary
            var allPinsDict = new Dictionary<Tuple<MicronPort, int>, bool>();
            // Starts each of the 32 listed pins as unconfigured. The pin passes below flip entries
            // to true, and the last pass gives defaults to the rest. Tuple equality compares
            // values, so a newly created (Port, Feet) tuple finds these keys.
            foreach (var pinTuple in _pinDefineTupleList)
            {
                allPinsDict.Add(pinTuple, false);
            }

            // Config of pins that already defined in mask rom
            for (var i = 0; i < _ixbeZoVirtual.Pins.Count; i++)
            {
                // This cast assumes every pin is an IxbeZoVirtualMicronPin. Any other pin type
                // becomes null and throws at pin.Port.
                var pin = _ixbeZoVirtual.Pins[i] as IxbeZoVirtualMicronPin;
                int startAddress;
                // A pin whose port has no start address is skipped entirely. None of its fields
                // are written and it is not marked configured.
                if (_portStartAddressMapping.TryGetValue(pin.Port, out startAddress))
                {
                    foreach (var register in ioRegs)
                    {
                        // Moves all eight IO fields to this pin's slot. For example, PC with Feet
                        // 2 gives 56 + 2 = 58. This overwrites the previous pin's address, so the
                        // Set calls for this pin must come after this loop.
                        register.Address = startAddress + pin.Feet;
                    }

                    // Mark the pin as config
                    var pinTuple = Tuple.Create(pin.Port, pin.Feet);
                    // A pin whose Feet is outside 0 to 3 still gets its fields written below, but
                    // it has no key here and is not marked.
                    if (allPinsDict.ContainsKey(pinTuple))
                    {
                        allPinsDict[pinTuple] = true;
                    }

                    // Each of the four supported types maps to one ioRegs[0] code. Any other type
                    // throws InvalidEnumArgumentException, which ends Convert with no block
                    // returned.
                    if (pin.Type == MicronPinType.BIDIR)
                    {
                        // .. set pin type
                        helper.Set(ioRegs[0], NormalIo);
                    }
                    else if (pin.Type == MicronPinType.IR_TX)
                    {
                        // .. set pin type
                        helper.Set(ioRegs[0], IrOutput);
                        hasIrOutput = true;
                    }
                    else if (pin.Type == MicronPinType.RESET)
                    {
                        // .. set pin type
                        helper.Set(ioRegs[0], ResetOutput);
                    }
                    else if (pin.Type == MicronPinType.PWM_OUTPUT)
                    {
                        // .. set pin type
                        helper.Set(ioRegs[0], PwmIo);
                    }
                    else
                    {
                        throw new InvalidEnumArgumentException("PinType and Options");
                    }

                    // .. set high
                    helper.Set(ioRegs[1], pin.PullHigh == OptionSwitch.DISABLE ? Disable : Enable);
                    // .. set large sink 16mA
                    helper.Set(ioRegs[2], pin.LargeSink == OptionSwitch.DISABLE ? Disable : Enable);
                    // .. const current : current sink
                    helper.Set(ioRegs[3], Disable);
                    // .. set io enable ( IO )
                    helper.Set(ioRegs[4], Enable);

                    // .. set high
                    helper.Set(ioRegs[5], pin.RegisterPH == OptionSwitch.DISABLE ? Disable : Enable);
                    // .. set R
                    helper.Set(ioRegs[6], pin.PullHighR == PullHighR.R100K ? resistorWeak : resistorStrong);
                    //..portB1/portB0
                    if ((pin.Port == MicronPort.PB) && (pin.Feet == 1))
                        helper.Set(ioRegs[7], pin.SlowPad == OptionSwitch.ENABLE ? 1u : 0u);
                }
            }
            // PAB case
            if (_ixbeZoVirtual.Pins.Count == 4)
            {
                // PAB case
                var port0Pin0 = _ixbeZoVirtual.GetPin(MicronPort.PB, 0) as IxbeZoVirtualMicronPin;
                int startAddress;
                // Runs only when the mask rom holds exactly four pins. It takes the PB foot-0 pin
                // but points the IO fields at PA's start address 48 with no Feet offset, marks
                // (PA, 0) configured, and writes that pin's settings there. Any settings the first
                // pass wrote at address 48 are replaced. If GetPin gives null or a pin of another
                // type, the cast gives null and the block is skipped.
                if (port0Pin0 != null && _portStartAddressMapping.TryGetValue(MicronPort.PA, out startAddress))
                {
                    foreach (var register in ioRegs)
                    {
                        register.Address = startAddress;
                    }

                    var pinTuple = Tuple.Create(MicronPort.PA, 0);
                    if (allPinsDict.ContainsKey(pinTuple))
                    {
                        allPinsDict[pinTuple] = true;
                    }

                    // Uses the same type-to-code mapping as the first pass and throws the same
                    // exception for any other type.
                    if (port0Pin0.Type == MicronPinType.BIDIR)
                    {
                        helper.Set(ioRegs[0], NormalIo);
                    }
                    else if (port0Pin0.Type == MicronPinType.IR_TX)
                    {
                        helper.Set(ioRegs[0], IrOutput);
                        hasIrOutput = true;
                    }
                    else if (port0Pin0.Type == MicronPinType.RESET)
                    {
                        helper.Set(ioRegs[0], ResetOutput);
                    }
                    else if (port0Pin0.Type == MicronPinType.PWM_OUTPUT)
                    {
                        helper.Set(ioRegs[0], PwmIo);
                    }
                    else
                    {
                        throw new InvalidEnumArgumentException("PinType and Options");
                    }

                    // .. set high
                    helper.Set(ioRegs[1], port0Pin0.PullHigh == OptionSwitch.DISABLE ? Disable : Enable);
                    // .. set large sink 16mA
                    helper.Set(ioRegs[2], port0Pin0.LargeSink == OptionSwitch.DISABLE ? Disable : Enable);
                    // .. const current : current sink
                    helper.Set(ioRegs[3], Disable);
                    // .. set io enable ( IO )
                    helper.Set(ioRegs[4], Enable);

                    // .. set high
                    helper.Set(ioRegs[5], port0Pin0.RegisterPH == OptionSwitch.DISABLE ? Disable : Enable);
                    // .. set R
                    helper.Set(ioRegs[6], port0Pin0.PullHighR == PullHighR.R100K ? resistorWeak : resistorStrong);
                    //..portB1/portB0
                    if ((port0Pin0.Port == MicronPort.PB) && (port0Pin0.Feet == 1))
                        helper.Set(ioRegs[7], port0Pin0.SlowPad == OptionSwitch.ENABLE ? 1u : 0u);
                }
            }

            // Set unused pin to CS and IO
            foreach (var pinTuple in allPinsDict.Keys)
            {
                int startAddress;
                // Only entries that neither pin pass marked true get defaults here. Because the
                // keys come from the fixed list, each listed pin with a mapped port ends with
                // either its mask rom settings or these defaults.
                if (!allPinsDict[pinTuple] &&
                    _portStartAddressMapping.TryGetValue(pinTuple.Item1, out startAddress))
                {
                    foreach (var register in ioRegs)
                    {
                        // Moves the fields to this pin's slot, the same way as the first pass.
                        // These pins then get NormalIo with IO enable off and the pull-high field
                        // at 1 (the value of resistorStrong). The sink, const-current, register
                        // pull-high and resistor fields are set to 0. The slow-pad field is not
                        // written.
                        register.Address = startAddress + pinTuple.Item2;
                    }
                    // pin type
                    helper.Set(ioRegs[0], NormalIo);
                    // .. set high
                    helper.Set(ioRegs[1], resistorStrong);
                    // .. set large sink 16mA
                    helper.Set(ioRegs[2], Disable);
                    // .. const current : current sink
                    helper.Set(ioRegs[3], Disable);
                    // .. set io enable ( CS )
                    helper.Set(ioRegs[4], Disable);

                    // .. set high
                    helper.Set(ioRegs[5], Disable);
                    // .. set R
                    helper.Set(ioRegs[6], Disable);
                }
            }

            // Password
            helper.Set(passwordReg, Password);

            // Vdd, LDO, 3.0V or 4.5V
            switch (_ixbeZoVirtual.VddVoltage)
            {
                // Only the two listed voltages are accepted. Any other value throws
                // ArgumentOutOfRangeException after the pin fields are already in the helper, and
                // Convert returns nothing.
                case VddVoltage.V3_0:
                    helper.Set(voltageReg, Vdd_3_0);
                    break;
                case VddVoltage.V4_5:
                    helper.Set(voltageReg, Vdd_4_5);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Vdd");
            }

            // Low voltage detect
            helper.Set(trimVDReg, TrimVDDefault); // defualt : $100
            // The fixed trim code and the cleared fuse bit do not depend on the mask rom. Only
            // lvdEnReg and lvdTrimEnableReg follow it.
            helper.Set(vdFuseReg, Disable); // LVD Trim
            helper.Set(lvdSelectReg, VDSelectNew); // $4f[5] : 1, new 1.8v; 0 : $4f[2:0]: -.18v~+.18v; default 1.8v
            helper.Set(lvdEnReg, _ixbeZoVirtual.LvdEnable == OptionSwitch.DISABLE ? Disable : Enable);
            // Both LVD bits follow the same LvdEnable switch, but ConvertBack reads back only
            // lvdEnReg.
            helper.Set(lvdTrimEnableReg, _ixbeZoVirtual.LvdEnable == OptionSwitch.DISABLE ? Disable : Enable);

            // IR frequency
            switch (_ixbeZoVirtual.IrFrequency)
            {
                // Maps each IrFreq value to its 5-bit code. The codes count down as the frequency
                // rises, from 0x1f at the lowest listed rate to 0x00 at FREQ_1000.
                case IrFreq.FREQ_1000:
                    helper.Set(irFreqReg, FQ_1000);
                    break;
                case IrFreq.FREQ_500:
                    helper.Set(irFreqReg, FQ_500);
                    break;
                case IrFreq.FREQ_333_33:
                    helper.Set(irFreqReg, FQ_333_3);
                    break;
                case IrFreq.FREQ_250:
                    helper.Set(irFreqReg, FQ_250);
                    break;
                case IrFreq.FREQ_200:
                    helper.Set(irFreqReg, FQ_200);
                    break;
                case IrFreq.FREQ_166_67:
                    helper.Set(irFreqReg, FQ_166_7);
                    break;
                case IrFreq.FREQ_142_86:
                    helper.Set(irFreqReg, FQ_142_9);
                    break;
                case IrFreq.FREQ_125:
                    helper.Set(irFreqReg, FQ_125);
                    break;
                case IrFreq.FREQ_111_11:
                    helper.Set(irFreqReg, FQ_111_1);
                    break;
                case IrFreq.FREQ_100:
                    helper.Set(irFreqReg, FQ_100);
                    break;
                case IrFreq.FREQ_90_91:
                    helper.Set(irFreqReg, FQ_90_9);
                    break;
                case IrFreq.FREQ_83_33:
                    helper.Set(irFreqReg, FQ_83_33);
                    break;
                case IrFreq.FREQ_76_92:
                    helper.Set(irFreqReg, FQ_76_92);
                    break;
                case IrFreq.FREQ_71_43:
                    helper.Set(irFreqReg, FQ_71_43);
                    break;
                case IrFreq.FREQ_66_67:
                    helper.Set(irFreqReg, FQ_66_67);
                    break;
                case IrFreq.FREQ_62_50:
                    helper.Set(irFreqReg, FQ_62_5);
                    break;
                case IrFreq.FREQ_58_82:
                    helper.Set(irFreqReg, FQ_58_82);
                    break;
                case IrFreq.FREQ_55_56:
                    helper.Set(irFreqReg, FQ_55_56);
                    break;
                case IrFreq.FREQ_52_63:
                    helper.Set(irFreqReg, FQ_52_63);
                    break;
                case IrFreq.FREQ_50:
                    helper.Set(irFreqReg, FQ_50);
                    break;
                case IrFreq.FREQ_47_62:
                    helper.Set(irFreqReg, FQ_47_62);
                    break;
                case IrFreq.FREQ_45_46:
                    helper.Set(irFreqReg, FQ_45_46);
                    break;
                case IrFreq.FREQ_43_48:
                    helper.Set(irFreqReg, FQ_43_48);
                    break;
                case IrFreq.FREQ_41_67:
                    helper.Set(irFreqReg, FQ_41_67);
                    break;
                case IrFreq.FREQ_40:
                    helper.Set(irFreqReg, FQ_40);
                    break;
                case IrFreq.FREQ_38_46:
                    helper.Set(irFreqReg, FQ_38_46);
                    break;
                case IrFreq.FREQ_35_71:
                    helper.Set(irFreqReg, FQ_35_72);
                    break;
                case IrFreq.FREQ_34_48:
                    helper.Set(irFreqReg, FQ_34_48);
                    break;
                case IrFreq.FREQ_33_33:
                    helper.Set(irFreqReg, FQ_33_33);
                    break;
                case IrFreq.FREQ_32_26:
                    helper.Set(irFreqReg, FQ_32_25);
                    break;
                case IrFreq.FREQ_31_25:
                    helper.Set(irFreqReg, FQ_31_24);
                    break;
                // Shares the default label, so an unrecognised IrFreq is written as FQ_37_04
                // (0x1a) instead of throwing. The Vdd switch above throws in that case.
                case IrFreq.FREQ_37_04:
                default:
                    helper.Set(irFreqReg, FQ_37_04);
                    break;
            }
            helper.Set(irCarryReg, _ixbeZoVirtual.IrCarry == IrCarry.LOW ? IRCarryLow : IRCarryHigh);
            // IR enable comes from the pins, not from a mask rom switch. It is on only if some pin
            // was set to IR_TX in a pin pass. ConvertBack does not read this bit.
            helper.Set(irEnReg, hasIrOutput ? Enable : Disable);

            // PWM
            //here use new register $5F for pwm gain
            helper.Set(dacEnReg, _ixbeZoVirtual.DacEnable == OptionSwitch.DISABLE ? Disable : Enable); // Set Enable
            // The fixed level 0x8 is written while the next line clears its enable bit.
            // ConvertBack reads neither field.
            helper.Set(constCurrentReg, ConstantCurrentOpt);
            helper.Set(constCurrentEnReg, Disable); // Set Dac Sink, not constant sink current
            // An unknown PwmCurrent value becomes PwmBufferNormal through GetPwmBufferValue's
            // default.
            helper.Set(pwmBufferReg, GetPwmBufferValue(_ixbeZoVirtual.PwmCurrent));

            // CPU Clock
            helper.Set(cpuClockReg, _ixbeZoVirtual.SystemClock == SystemClock.CLOCK_1MHZ ? FQ_1M : FQ_2M);

            //pwm output quality 
            helper.Set(pwmQualityReg, _ixbeZoVirtual.PwmHighQuality == OptionSwitch.ENABLE ? HighQuality : NormalQuality);

            //Pwm Select : 0 : add pwm;  1: sdpwm
            helper.Set(pwmSelectReg, _ixbeZoVirtual.AudioOutputToBuzzer == OptionSwitch.ENABLE ? PwmSelectAddPwm : PwmSelectSdPwm);

            //high quality : $5f=8'h14;add pwm:$5C[6]=1'b0,sd pwm:$5C[6]=1'b1;
            //normal quality: $5f=8'hff;add pwm:$5C[6]=1'b0,sd pwm:$5C[6]=1'b0;

            helper.Set(pwmEnReg, Enable);
            // PWM enable is forced on and LDDA verify off, whatever the mask rom holds.
            // ConvertBack reads neither bit.
            helper.Set(lDDAVerifyEnReg, Disable);

            // set width to 12 bits
            helper.Set(pwmBitNumReg, Pwm12Bit);

            // Fixed : Compensation & Order-2
            helper.Set(compensationReg, 0x01);
            // Compensation and order are fixed at 1. For orderReg, 1 is the value of SdpwmOrder2.
            helper.Set(orderReg, 0x01);
            // Fixed : new pwm gain option
            helper.Set(dacCurrentFTReg, 0x0a);
            // The literals 0x0a and 0x06 are the values of DacCurrentFineTune and
            // DacCurrentControl, and each fits its 4-bit $5B field.
            helper.Set(dacCurrentCtrlReg, 0x06);

            // default: Ptr18Bit
            uint ptr = Ptr18Bit;
            // Pairs a minimum highest word address with a PTR code. The codes match Ptr22Bit down
            // to Ptr18Bit, so a larger ROM selects a wider PTR.
            var capacity = new Dictionary<uint, uint>
                                         {
                                             { 0x200000, 0x7 },
                                             { 0x100000, 0x6 },
                                             { 0x80000, 0x5 },
                                             { 0x40000, 0x4 },
                                             { 0x20000, 0x3 },
                                         };
            foreach (var kv in capacity)
            {
                // The loop visits the entries as listed, largest key first, and takes the first
                // key reached. For example, RomSizeInWord 0x40000 gives 0x3FFFF, which is below
                // 0x200000, 0x100000, 0x80000 and 0x40000 but reaches 0x20000, so ptr becomes 0x3.
                // A size of 0x40001 gives 0x40000 and ptr 0x4. Sizes of 0x20000 or less match no
                // entry and keep the default Ptr18Bit, which is also 0x3.
                if (_ixbeZoVirtual.RomSizeInWord - 1 >= kv.Key)
                {
                    ptr = kv.Value;
                    break;
                }
            }
            helper.Set(ptrReg, ptr);
            // These protection and clock-source bits are fixed: LVR on, LVR in halt off, and FQT
            // 0. LVP, LVN and the pre-charge width that follow are fixed as well, and ConvertBack
            // reads none of them.
            helper.Set(lvrEnReg, Enable);
            helper.Set(lvrEnInHaltReg, Disable);
            helper.Set(fqtReg, 0x0);

            // LVP
           helper.Set(lvpReg, Lvp);
            // LVN
            helper.Set(lvnReg, Lvn);
            // Prechare : $5E[7:6] 
            helper.Set(preChargePulseReg, 0x01);

            return helper.ToBytes();
        }

        /// <summary>
        /// Builds a helper over the block at index and writes decoded settings into the mask rom
        /// held since construction, then returns that object. It reads the voltage, LVD enable, IR
        /// frequency and carry, DAC enable, PWM buffer, CPU clock, PWM quality, PWM select and
        /// per-pin options. The fixed fields that Convert writes are ignored. Unknown codes fall
        /// back to defaults instead of throwing.
        /// </summary>
        public IMaskRom ConvertBack(byte[] block, int index)
        {
            var helper = new RegisterHelper(block, index, 0x1f, true);

            // Vdd
            var vdd = helper.Get(voltageReg);
            // Any code other than 0x45 becomes V3_0, so reading a block and converting it again
            // can replace an unexpected voltage byte with 0x30.
            _ixbeZoVirtual.VddVoltage = vdd == Vdd_4_5 ? VddVoltage.V4_5 : VddVoltage.V3_0;
            // LVD Enable
            var lvd = helper.Get(lvdEnReg);
            _ixbeZoVirtual.LvdEnable = lvd == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            // IR Freq
            var irFreq = helper.Get(irFreqReg);
            // Reverses Convert's IR switch, with one case for each of the 32 codes from 0x00 to
            // 0x1f. The default shares FQ_37_04's label. Its place among the cases does not change
            // which values it matches.
            switch (irFreq)
            {
                case FQ_1000:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_1000;
                    break;
                case FQ_500:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_500;
                    break;
                case FQ_333_3:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_333_33;
                    break;
                case FQ_250:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_250;
                    break;
                case FQ_200:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_200;
                    break;
                case FQ_166_7:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_166_67;
                    break;
                case FQ_142_9:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_142_86;
                    break;
                case FQ_125:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_125;
                    break;
                case FQ_111_1:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_111_11;
                    break;
                case FQ_100:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_100;
                    break;
                case FQ_90_9:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_90_91;
                    break;
                case FQ_83_33:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_83_33;
                    break;
                case FQ_76_92:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_76_92;
                    break;
                case FQ_71_43:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_71_43;
                    break;
                case FQ_66_67:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_66_67;
                    break;
                case FQ_62_5:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_62_50;
                    break;
                case FQ_58_82:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_58_82;
                    break;
                case FQ_55_56:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_55_56;
                    break;
                case FQ_52_63:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_52_63;
                    break;
                case FQ_50:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_50;
                    break;
                case FQ_47_62:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_47_62;
                    break;
                case FQ_45_46:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_45_46;
                    break;
                case FQ_43_48:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_43_48;
                    break;
                case FQ_41_67:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_41_67;
                    break;
                case FQ_40:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_40;
                    break;
                case FQ_38_46:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_38_46;
                    break;
                case FQ_37_04:
                default:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_37_04;
                    break;
                case FQ_35_72:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_35_71;
                    break;
                case FQ_34_48:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_34_48;
                    break;
                case FQ_33_33:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_33_33;
                    break;
                case FQ_32_25:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_32_26;
                    break;
                case FQ_31_24:
                    _ixbeZoVirtual.IrFrequency = IrFreq.FREQ_31_25;
                    break;
            }

            // IR Carry
            var carry = helper.Get(irCarryReg);
            _ixbeZoVirtual.IrCarry = carry == IRCarryHigh ? IrCarry.HIGH : IrCarry.LOW;

            // PWM Buffer : Dac enable / PWM current / Const Current
            var dacEnable = helper.Get(dacEnReg);
            // .. PWM Buffer
            _ixbeZoVirtual.DacEnable = dacEnable == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            // Codes other than the three buffer values, such as 0x0, are read as NORMAL.
            // Converting again then writes 0x4 instead of the original code.
            _ixbeZoVirtual.PwmCurrent = GetPwmBufferOption(helper.Get(pwmBufferReg));

            // PWM Clock
            var clock = helper.Get(cpuClockReg);
            // 0 reads as 1 MHz and any other value as 2 MHz, the reverse of Convert's write to
            // cpuClockReg.
            _ixbeZoVirtual.SystemClock = clock == FQ_1M ? SystemClock.CLOCK_1MHZ : SystemClock.CLOCK_2MHZ;

            //PWM quality
            var quality = helper.Get(pwmQualityReg);
            // Only exactly 0x14 counts as high quality. 0xff and every other byte read as DISABLE.
            _ixbeZoVirtual.PwmHighQuality = quality == HighQuality ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            //Pwm Select
            var pwmSelect = helper.Get(pwmSelectReg);
            _ixbeZoVirtual.AudioOutputToBuzzer = pwmSelect == PwmSelectAddPwm ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            // Pin Type and Option
            for (var i = 0; i < _ixbeZoVirtual.Pins.Count; i++)
            {
                // As in Convert, the cast expects IxbeZoVirtualMicronPin, and only pins whose port
                // is in the mapping are read. Pins not in the mask rom are not read at all.
                var pin = _ixbeZoVirtual.Pins[i] as IxbeZoVirtualMicronPin;
                int startAddress;
                if (_portStartAddressMapping.TryGetValue(pin.Port, out startAddress))
                {
                    foreach (var register in ioRegs)
                    {
                        // Moves the eight fields to this pin's slot before any read. The reads
                        // below depend on this step.
                        register.Address = startAddress + pin.Feet;
                    }

                    // read config from mask rom
                    var type = helper.Get(ioRegs[0]);
                    var currentSink = helper.Get(ioRegs[2]);
                    var pullHigh = helper.Get(ioRegs[1]);
                    var registerPH = helper.Get(ioRegs[5]);
                    var pullHighR = helper.Get(ioRegs[6]);
                    var slowPad = helper.Get(ioRegs[7]);
                    // Code 3 and any unmatched value become BIDIR. Code 0 gives IR_TX, 1 gives
                    // RESET and 2 gives PWM_OUTPUT.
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
                    pin.PullHigh = pullHigh == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    pin.LargeSink = currentSink == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    // Always set to DISABLE, because Convert always writes 0 to the const-current
                    // field.
                    pin.ConstantSink = OptionSwitch.DISABLE;
                    pin.RegisterPH = registerPH == Disable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                    pin.PullHighR = pullHighR == resistorWeak ? PullHighR.R100K : PullHighR.R10K;
                    // The slow-pad bit is read for every pin, although Convert writes it only for
                    // a PB foot-1 pin. For other pins the result reflects whatever that bit of the
                    // block holds.
                    pin.SlowPad = slowPad == 0x1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                    // Next pin
                    foreach (var register in ioRegs)
                    {
                        // Moves the fields one slot on. When the loop ends they point one past the
                        // last pin read.
                        register.Address++;
                    }
                }
            }

            return _ixbeZoVirtual;
        }

        /// <summary>
        /// An enum value not listed falls back to PwmBufferNormal instead of throwing.
        /// </summary>
        private uint GetPwmBufferValue(PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.NORMAL:
                    return PwmBufferNormal;
                case PwmCurrent.LARGE:
                    return PwmBufferLarger;
                case PwmCurrent.ULTRA:
                    return PwmBufferUltra;
                default:
                    return PwmBufferNormal;
            }
        }

        /// <summary>
        /// Reverses GetPwmBufferValue for the three codes. Any other 4-bit value reads as NORMAL,
        /// so converting back and forth keeps only those three codes.
        /// </summary>
        private PwmCurrent GetPwmBufferOption(uint value)
        {
            switch (value)
            {
                case PwmBufferNormal:
                    return PwmCurrent.NORMAL;
                case PwmBufferLarger:
                    return PwmCurrent.LARGE;
                case PwmBufferUltra:
                    return PwmCurrent.ULTRA;
                default:
                    return PwmCurrent.NORMAL;
            }
        }

        /// <summary>
        /// Base address of each port's pin slots, shared by every instance. A pin's fields sit at
        /// base + Feet. PA to PF are spaced 4 apart starting at 48 (0x30, the address the ioRegs
        /// entries are created with), and PG jumps to 80.
        /// </summary>
        private static Dictionary<MicronPort, int> _portStartAddressMapping =
            new Dictionary<MicronPort, int>()
                {
                    { MicronPort.PA, 48 },
                    { MicronPort.PB, 52 },
                    { MicronPort.PC, 56 },
                    { MicronPort.PD, 60 },
                    { MicronPort.PE, 64 },
                    { MicronPort.PF, 68 },
                    { MicronPort.PG, 80 },
                    { MicronPort.PH, 84 },
                };

        /// <summary>
        /// The 32 pins, feet 0 to 3 on each of the eight ports, that Convert configures on every
        /// call. Each one gets either its mask rom settings or the unused-pin defaults.
        /// </summary>
        private static List<Tuple<MicronPort, int>> _pinDefineTupleList =
            new List<Tuple<MicronPort, int>>()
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
    }
}
