/*
 * Converts between an NY5 mask ROM's option settings and a packed block of configuration
 * registers, in both directions. Convert walks the ROM's pins and gives pin i the per-pin option
 * fields at address 32 + i. It then writes values chosen by chip series and mask ID, plus the
 * ROM's voltage, IR, clock and pause settings, into fields at addresses 31 and 64 to 72, and
 * returns RegisterHelper's bytes. ConvertBack reads a block back into the same NY5MaskRom given to
 * the constructor and returns it. Both methods move the shared ioRegs Register objects by
 * rewriting their Address, so each resets those addresses to 32 before its pin loop.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Core
{
    internal class NY5ConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// The one ROM both directions work on: Convert reads its settings, and ConvertBack writes
        /// into it and returns it rather than building a new object.
        /// </summary>
        private readonly NY5MaskRom _ny5;

        /// <summary>
        /// Accepts only an NY5MaskRom. Any other IMaskRom, or null, makes the as-cast give null,
        /// and construction fails with ArgumentException.
        /// </summary>
        public NY5ConfigBlockConverter(IMaskRom body)
        {
            _ny5 = body as NY5MaskRom;
            if (_ny5 == null)
            {
                throw new ArgumentException("Ny5ConfigBlockConverter: not NY5");
            }
        }

        /// <summary>
        /// Codes for the voltage field: any value other than these two makes Convert throw, and
        /// ConvertBack treats every stored value except Vdd_4_5 as 3.0 V.
        /// </summary>
        private const UInt32 Vdd_3_0 = 0;
        private const UInt32 Vdd_4_5 = 1;

        /// <summary>
        /// Each Register's first argument is the address that RegisterHelper reads or writes.
        /// Addresses 31 and 64 to 72 hold the whole-chip fields, and the per-pin fields occupy the
        /// addresses between them.
        /// </summary>
        private Register voltageReg = new Register(31, 0, 4, "Voltage");
        private Register extOscReg = new Register(31, 4, 2, "ExtOsc");
        //===PWM===
        private Register chop1Reg = new Register(64, 0, 16, "Chop1");
        private Register chop2Reg = new Register(65, 0, 16, "Chop2");
        private Register audop1ConstReg = new Register(66, 0, 16, "AudOp1Const");
        private Register pwmCurrentReg = new Register(66, 7, 1, "PwmCurrent");
        private Register pushPullOptReg = new Register(66, 8, 2, "PushPullOpt");
        private Register audop2Reg = new Register(67, 0, 16, "AudOp2");
        //===IR===
        private Register irFreqReg = new Register(68, 0, 5, "IrFreq");
        private Register irCarryReg = new Register(68, 5, 1, "IrCarry");
        //===OTHER===
        private Register lvrReg = new Register(68, 7, 1, "Lvr");
        private Register pullHighRReg = new Register(68, 8, 1, "PullHighR");
        private Register pageReg = new Register(69, 0, 2, "Page");
        private Register sysFreqReg = new Register(69, 2, 1, "SysFreq");
        private Register constCurrentReg = new Register(69, 3, 3, "ConstCurrent");
        private Register rmopReg = new Register(70, 0, 16, "Rmop");
        private Register audop3Reg = new Register(71, 0, 16, "Audop3");
        private Register orginLvrReg = new Register(72, 0, 1, "OrginLvr");
        private Register pauseReg = new Register(72, 2, 1, "Pause");

        /// <summary>
        /// Generic single-bit values, shared by the on/off fields below and by the per-pin IoEnable
        /// and LargeSink fields.
        /// </summary>
        private const UInt32 Disable = 0;
        private const UInt32 Enable = 1;

        /// <summary>
        /// Per-pin IoOption codes, stored in a 4-bit field. Code 9 and codes 11 to 15 are never
        /// written by Convert, and ConvertBack has no case for them.
        /// </summary>
        private const UInt32 InitLowOutput = 0;
        private const UInt32 InitLowIr = 1;
        private const UInt32 InitHighOutput = 2;
        private const UInt32 InitHighIr = 3;
        private const UInt32 FloatInput = 4;
        private const UInt32 FloatReset = 5;
        private const UInt32 PullHighInput = 6;
        private const UInt32 PullHighReset = 7;
        private const UInt32 NormalPullHigh = 8;
        private const UInt32 NormalFloating = 10;

        /// <summary>
        /// The NY5AA series gets 51 and 5 for the two chop fields; every other series gets 221 for
        /// both.
        /// </summary>
        private const UInt32 Chop1Ny5A = 51;
        private const UInt32 Chop2Ny5A = 5;

        private const UInt32 Chop1 = 221;
        private const UInt32 Chop2 = 221;

        /// <summary>
        /// IR frequency codes count down from 31 for FQ_31_24 to 0 for FQ_1000 as the frequency in
        /// the name rises, so all 32 values of the 5-bit irFreqReg field have a name.
        /// </summary>
        private const UInt32 FQ_31_24 = 31;
        private const UInt32 FQ_32_25 = 30;
        private const UInt32 FQ_33_33 = 29;
        private const UInt32 FQ_34_48 = 28;
        private const UInt32 FQ_35_72 = 27;
        private const UInt32 FQ_37_04 = 26;
        private const UInt32 FQ_38_46 = 25;
        private const UInt32 FQ_40 = 24;
        private const UInt32 FQ_41_67 = 23;
        private const UInt32 FQ_43_48 = 22;
        private const UInt32 FQ_45_46 = 21;
        private const UInt32 FQ_47_62 = 20;
        private const UInt32 FQ_50 = 19;
        private const UInt32 FQ_52_63 = 18;
        private const UInt32 FQ_55_56 = 17;
        private const UInt32 FQ_58_82 = 16;
        private const UInt32 FQ_62_5 = 15;
        private const UInt32 FQ_66_67 = 14;
        private const UInt32 FQ_71_43 = 13;
        private const UInt32 FQ_76_92 = 12;
        private const UInt32 FQ_83_33 = 11;
        private const UInt32 FQ_90_9 = 10;
        private const UInt32 FQ_100 = 9;
        private const UInt32 FQ_111_1 = 8;
        private const UInt32 FQ_125 = 7;
        private const UInt32 FQ_142_9 = 6;
        private const UInt32 FQ_166_7 = 5;
        private const UInt32 FQ_200 = 4;
        private const UInt32 FQ_250 = 3;
        private const UInt32 FQ_333_3 = 2;
        private const UInt32 FQ_500 = 1;
        private const UInt32 FQ_1000 = 0;
        /// <summary>
        /// These two reuse the numbers 0 and 1 but belong to the 1-bit sysFreqReg field, not the IR
        /// field.
        /// </summary>
        private const UInt32 FQ_1M = 0;
        private const UInt32 FQ_2M = 1;

        /// <summary>
        /// Two-bit values, used for both pageReg and pushPullOptReg.
        /// </summary>
        private const UInt32 PG_1 = 0;
        private const UInt32 PG_2 = 1;
        private const UInt32 PG_3 = 2;
        private const UInt32 PG_4 = 3;

        //vv PORTA PIN0
        private Register[] ioRegs = new Register[]{
            new Register(32, 0, 4, "IoOption"),
            new Register(32, 4, 1, "LargeSink"),
            new Register(32, 5, 1, "ConstCurrent"),
            new Register(32, 6, 1, "IoEnable")
        };

        /// <summary>
        /// Builds the configuration block from the current state of _ny5. Pins are encoded first,
        /// then the fixed and series-dependent fields, then the user-selectable fields. It throws
        /// on an unknown pin type, Vdd or SystemClock.
        /// </summary>
        public byte[] Convert()
        {
            // Becomes true if any pin is an external oscillator; it is written to extOscReg after
            // the pin loop.
            Boolean hasExtOsc = false;

            // The arguments 31 and 72 match the lowest and highest register addresses declared in
            // this class, and ConvertBack also starts its helper at 31.
            RegisterHelper helper = new RegisterHelper(31, 72, 0, true);

            // Rewinds the shared per-pin registers to pin 0's address, because the previous
            // Convert or ConvertBack call left them advanced past its last pin.
            foreach (Register ioReg in ioRegs)
            {
                ioReg.Address = 32;
            }

            // The pin count comes from _ny5.Pins. Pin i is written at address 32 + i; for example,
            // the third pin (i = 2) goes to address 34.
            for (int i = 0; i < _ny5.Pins.Count; i++)
            {
                // Every entry is expected to be an NY5MicronPin. Any other entry gives null here,
                // and the next line's pin.Type throws.
                NY5MicronPin pin = _ny5.Pins[i] as NY5MicronPin;

                // An external-clock pin gets only the FloatInput option code, with no LargeSink,
                // ConstCurrent or IoEnable write. ConvertBack recognises such a pin as FloatInput
                // with IoEnable read back as Disable.
                if (pin.Type == MicronPinType.EXT_OSC)
                {
                    helper.Set(ioRegs[0], FloatInput); //EXT CLK
                    hasExtOsc = true;
                }
                else
                {
                    // Each pin type picks one of two option codes, either by its initial output
                    // level or by floating versus pull-high input. For example, a pull-high RESET
                    // pin stores PullHighReset, which is 7.
                    if (pin.Type == MicronPinType.OUTPUT)
                    {
                        helper.Set(ioRegs[0], (pin.OutputInitial == OutputInitial.LOW) ? InitLowOutput : InitHighOutput);
                    }
                    else if (pin.Type == MicronPinType.IR_TX)
                    {
                        helper.Set(ioRegs[0], (pin.OutputInitial == OutputInitial.LOW) ? InitLowIr : InitHighIr);
                    }
                    else if (pin.Type == MicronPinType.INPUT)
                    {
                        helper.Set(ioRegs[0], (pin.InputType == MicronPinInputType.FLOATING) ? FloatInput : PullHighInput);
                    }
                    else if (pin.Type == MicronPinType.RESET)
                    {
                        helper.Set(ioRegs[0], (pin.InputType == MicronPinInputType.FLOATING) ? FloatReset : PullHighReset);
                    }
                    else if (pin.Type == MicronPinType.BIDIR)
                    {
                        helper.Set(ioRegs[0], (pin.InputType == MicronPinInputType.FLOATING) ? NormalFloating : NormalPullHigh);
                    }
                    else
                    {
                        // A pin type not handled above stops the whole conversion, so no partial
                        // block is returned.
                        throw new InvalidEnumArgumentException("PinType and Options");
                    }

                    // Every non-oscillator pin writes ConstCurrent as Disable and IoEnable as
                    // Enable, whatever its type. This Enable is what keeps a floating INPUT pin
                    // from being read back as EXT_OSC.
                    helper.Set(ioRegs[1], (pin.LargeSink == OptionSwitch.ENABLE) ? Enable : Disable);

                    helper.Set(ioRegs[2], Disable);
                    helper.Set(ioRegs[3], Enable);
                }

                // Advances all four per-pin fields together, including after an oscillator pin, so
                // pin numbering stays aligned with addresses.
                foreach (Register ioReg in ioRegs)
                {
                    ioReg.Address++;
                }
            }
            //^^ PORTA PIN0

            //PWM
            helper.Set(audop1ConstReg, FQ_52_63);
            // These whole-chip values do not depend on the ROM's settings: audop1 gets 18 through
            // the FQ_52_63 constant, push-pull gets 3, LVR is enabled and the const-current field
            // gets 4.
            helper.Set(pushPullOptReg, PG_4);
            helper.Set(lvrReg, Enable);
            helper.Set(constCurrentReg, 4);

            //RMOP
            helper.Set(rmopReg, FQ_66_67);
            // The series decides the page value: NY5AA gets PG_2 (1), and every other series,
            // including unlisted ones, gets PG_4 (3).
            helper.Set(pageReg, (_ny5.Series == ChipSeries.NY5AA) ? PG_2 : PG_4);
            helper.Set(chop1Reg, (_ny5.Series == ChipSeries.NY5AA) ? Chop1Ny5A : Chop1);
            helper.Set(chop2Reg, (_ny5.Series == ChipSeries.NY5AA) ? Chop2Ny5A : Chop2);
            helper.Set(audop2Reg, 213);

            // audop3 depends on the series and, for the A and B families, also on the mask ID. For
            // example, an NY5AB part with ID NY5B025A gets 371, while other IDs in that series get
            // 367. A series with no case here leaves audop3Reg unwritten.
            switch (_ny5.Series)
            {
                case ChipSeries.NY5AA:
                case ChipSeries.NY5BA:
                case ChipSeries.NY5AB:
                case ChipSeries.NY5BB:
                case ChipSeries.NY5AC:
                case ChipSeries.NY5BC:
                    if (_ny5.Id == MaskRomId.NY5B018A || _ny5.Id == MaskRomId.NY5B025A)
                    {
                        helper.Set(audop3Reg, 371);
                    }
                    else
                    {
                        helper.Set(audop3Reg, 367);
                    }
                    break;
                case ChipSeries.NY5CA:
                case ChipSeries.NY5CB:
                case ChipSeries.NY5CC:
                    helper.Set(audop3Reg, 351);
                    break;
                case ChipSeries.NY5CA_2:
                case ChipSeries.NY5CB_2:
                    helper.Set(audop3Reg, 355);
                    break;
            }

            // Written as Enable on every conversion; ConvertBack never reads it.
            helper.Set(orginLvrReg, Enable);

            // Only the two listed voltages are encodable; any other VddVoltage value aborts
            // Convert after the pin fields were already set.
            switch (_ny5.Vdd)
            {
                case VddVoltage.V3_0:
                    helper.Set(voltageReg, Vdd_3_0);
                    break;
                case VddVoltage.V4_5:
                    helper.Set(voltageReg, Vdd_4_5);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Vdd");
            }
            // Set from the pin loop's result, so one EXT_OSC pin anywhere enables it. ConvertBack
            // never reads this field back; it rederives EXT_OSC for each pin instead.
            helper.Set(extOscReg, (hasExtOsc) ? Enable : Disable);
            // LARGE maps to 1, and every other PwmCurrent value maps to 0.
            helper.Set(pwmCurrentReg, (_ny5.PwmCurrent == PwmCurrent.LARGE) ? Enable : Disable);

            // Maps each IrFreq value to its 5-bit code. For example, FREQ_40 writes 24. Enum
            // values without a case, FREQ_37_04 among them, fall to the default.
            switch (_ny5.IrFreq)
            {
                case IrFreq.FREQ_31_25:
                    helper.Set(irFreqReg, FQ_31_24);
                    break;
                case IrFreq.FREQ_32_26:
                    helper.Set(irFreqReg, FQ_32_25);
                    break;
                case IrFreq.FREQ_33_33:
                    helper.Set(irFreqReg, FQ_33_33);
                    break;
                case IrFreq.FREQ_34_48:
                    helper.Set(irFreqReg, FQ_34_48);
                    break;
                case IrFreq.FREQ_35_71:
                    helper.Set(irFreqReg, FQ_35_72);
                    break;
                case IrFreq.FREQ_38_46:
                    helper.Set(irFreqReg, FQ_38_46);
                    break;
                case IrFreq.FREQ_40:
                    helper.Set(irFreqReg, FQ_40);
                    break;
                case IrFreq.FREQ_41_67:
                    helper.Set(irFreqReg, FQ_41_67);
                    break;
                case IrFreq.FREQ_43_48:
                    helper.Set(irFreqReg, FQ_43_48);
                    break;
                case IrFreq.FREQ_45_46:
                    helper.Set(irFreqReg, FQ_45_46);
                    break;
                case IrFreq.FREQ_47_62:
                    helper.Set(irFreqReg, FQ_47_62);
                    break;
                case IrFreq.FREQ_50:
                    helper.Set(irFreqReg, FQ_50);
                    break;
                case IrFreq.FREQ_52_63:
                    helper.Set(irFreqReg, FQ_52_63);
                    break;
                case IrFreq.FREQ_55_56:
                    helper.Set(irFreqReg, FQ_55_56);
                    break;
                case IrFreq.FREQ_58_82:
                    helper.Set(irFreqReg, FQ_58_82);
                    break;
                case IrFreq.FREQ_62_50:
                    helper.Set(irFreqReg, FQ_62_5);
                    break;
                case IrFreq.FREQ_66_67:
                    helper.Set(irFreqReg, FQ_66_67);
                    break;
                case IrFreq.FREQ_71_43:
                    helper.Set(irFreqReg, FQ_71_43);
                    break;
                case IrFreq.FREQ_76_92:
                    helper.Set(irFreqReg, FQ_76_92);
                    break;
                case IrFreq.FREQ_83_33:
                    helper.Set(irFreqReg, FQ_83_33);
                    break;
                case IrFreq.FREQ_90_91:
                    helper.Set(irFreqReg, FQ_90_9);
                    break;
                case IrFreq.FREQ_100:
                    helper.Set(irFreqReg, FQ_100);
                    break;
                case IrFreq.FREQ_111_11:
                    helper.Set(irFreqReg, FQ_111_1);
                    break;
                case IrFreq.FREQ_125:
                    helper.Set(irFreqReg, FQ_125);
                    break;
                case IrFreq.FREQ_142_86:
                    helper.Set(irFreqReg, FQ_142_9);
                    break;
                case IrFreq.FREQ_166_67:
                    helper.Set(irFreqReg, FQ_166_7);
                    break;
                case IrFreq.FREQ_200:
                    helper.Set(irFreqReg, FQ_200);
                    break;
                case IrFreq.FREQ_250:
                    helper.Set(irFreqReg, FQ_250);
                    break;
                case IrFreq.FREQ_333_33:
                    helper.Set(irFreqReg, FQ_333_3);
                    break;
                case IrFreq.FREQ_500:
                    helper.Set(irFreqReg, FQ_500);
                    break;
                case IrFreq.FREQ_1000:
                    helper.Set(irFreqReg, FQ_1000);
                    break;
                // The fallback writes 26, which ConvertBack reads as FREQ_37_04.
                default:
                    helper.Set(irFreqReg, FQ_37_04);
                    break;
            }
            // Only HIGH sets the carry bit; any other IrCarry value clears it, and ConvertBack
            // reads a clear bit as NONE.
            helper.Set(irCarryReg, (_ny5.IrCarry == IrCarry.HIGH) ? Enable : Disable);
            // The bit is inverted: NOT_AVAILABLE stores 1 and AVAILABLE stores 0. ConvertBack
            // applies the same inversion.
            helper.Set(pullHighRReg, (_ny5.PullHighR == PullHighR.NOT_AVAILABLE) ? Enable : Disable);
            switch (_ny5.SystemClock)
            {
                case SystemClock.CLOCK_1MHZ:
                    helper.Set(sysFreqReg, FQ_1M);
                    break;
                case SystemClock.CLOCK_2MHZ:
                    helper.Set(sysFreqReg, FQ_2M);
                    break;
                // A clock other than 1 MHz or 2 MHz aborts Convert, unlike the IR switch, which
                // falls back to a default.
                default:
                    throw new InvalidEnumArgumentException("SystemClock");
            }
            // The pause bit is written only when the option is enabled; Convert never writes it as
            // 0.
            if (_ny5.PauseResume == OptionSwitch.ENABLE)
            {
                helper.Set(pauseReg, Enable);
            }

            // The result holds everything set on helper since it was created in this call.
            return helper.ToBytes();
        }

        /// <summary>
        /// Decodes a block, starting at index, into the NY5MaskRom held since construction,
        /// overwriting its settings and returning that same object. Series, Id and the fixed chop,
        /// page and audop fields are not read back. The number of pins decoded comes from
        /// _ny5.Pins, not from the block.
        /// </summary>
        public IMaskRom ConvertBack(Byte[] block, int index)
        {
            // Starts at address 31, the first address Convert writes, so the same Register
            // definitions locate the same fields in both directions.
            RegisterHelper helper = new RegisterHelper(block, index, 31, true);

            //---PWM---
            uint pgNo = helper.Get(voltageReg);
            // pgNo holds the voltage field; only 1 gives 4.5 V, and any other value, including
            // codes Convert never writes, gives 3.0 V.
            if (pgNo == Vdd_4_5)
            {
                _ny5.Vdd = VddVoltage.V4_5;
            }
            else
            {
                _ny5.Vdd = VddVoltage.V3_0;
            }
            _ny5.PwmCurrent = (helper.Get(pwmCurrentReg) == Enable) ? PwmCurrent.LARGE : PwmCurrent.NORMAL;

            //---IR---
            uint irFreq = helper.Get(irFreqReg);
            // Every 5-bit code from 0 to 31 has its own case, so each IrFreq that Convert encodes
            // decodes back to the same value. The default covers any code outside the cases.
            switch (irFreq)
            {
                case FQ_1000:
                    _ny5.IrFreq = IrFreq.FREQ_1000;
                    break;
                case FQ_500:
                    _ny5.IrFreq = IrFreq.FREQ_500;
                    break;
                case FQ_333_3:
                    _ny5.IrFreq = IrFreq.FREQ_333_33;
                    break;
                case FQ_250:
                    _ny5.IrFreq = IrFreq.FREQ_250;
                    break;
                case FQ_200:
                    _ny5.IrFreq = IrFreq.FREQ_200;
                    break;
                case FQ_166_7:
                    _ny5.IrFreq = IrFreq.FREQ_166_67;
                    break;
                case FQ_142_9:
                    _ny5.IrFreq = IrFreq.FREQ_142_86;
                    break;
                case FQ_125:
                    _ny5.IrFreq = IrFreq.FREQ_125;
                    break;
                case FQ_111_1:
                    _ny5.IrFreq = IrFreq.FREQ_111_11;
                    break;
                case FQ_100:
                    _ny5.IrFreq = IrFreq.FREQ_100;
                    break;
                case FQ_90_9:
                    _ny5.IrFreq = IrFreq.FREQ_90_91;
                    break;
                case FQ_83_33:
                    _ny5.IrFreq = IrFreq.FREQ_83_33;
                    break;
                case FQ_76_92:
                    _ny5.IrFreq = IrFreq.FREQ_76_92;
                    break;
                case FQ_71_43:
                    _ny5.IrFreq = IrFreq.FREQ_71_43;
                    break;
                case FQ_66_67:
                    _ny5.IrFreq = IrFreq.FREQ_66_67;
                    break;
                case FQ_62_5:
                    _ny5.IrFreq = IrFreq.FREQ_62_50;
                    break;
                case FQ_58_82:
                    _ny5.IrFreq = IrFreq.FREQ_58_82;
                    break;
                case FQ_55_56:
                    _ny5.IrFreq = IrFreq.FREQ_55_56;
                    break;
                case FQ_52_63:
                    _ny5.IrFreq = IrFreq.FREQ_52_63;
                    break;
                case FQ_50:
                    _ny5.IrFreq = IrFreq.FREQ_50;
                    break;
                case FQ_47_62:
                    _ny5.IrFreq = IrFreq.FREQ_47_62;
                    break;
                case FQ_45_46:
                    _ny5.IrFreq = IrFreq.FREQ_45_46;
                    break;
                case FQ_43_48:
                    _ny5.IrFreq = IrFreq.FREQ_43_48;
                    break;
                case FQ_41_67:
                    _ny5.IrFreq = IrFreq.FREQ_41_67;
                    break;
                case FQ_40:
                    _ny5.IrFreq = IrFreq.FREQ_40;
                    break;
                case FQ_38_46:
                    _ny5.IrFreq = IrFreq.FREQ_38_46;
                    break;
                case FQ_37_04:
                    _ny5.IrFreq = IrFreq.FREQ_37_04;
                    break;
                case FQ_35_72:
                    _ny5.IrFreq = IrFreq.FREQ_35_71;
                    break;
                case FQ_34_48:
                    _ny5.IrFreq = IrFreq.FREQ_34_48;
                    break;
                case FQ_33_33:
                    _ny5.IrFreq = IrFreq.FREQ_33_33;
                    break;
                case FQ_32_25:
                    _ny5.IrFreq = IrFreq.FREQ_32_26;
                    break;
                case FQ_31_24:
                    _ny5.IrFreq = IrFreq.FREQ_31_25;
                    break;
                default:
                    _ny5.IrFreq = IrFreq.FREQ_37_04;
                    break;
            }

            uint irCarry = helper.Get(irCarryReg);
            // Only 1 means HIGH, and anything else becomes NONE.
            _ny5.IrCarry = (irCarry == Enable) ? IrCarry.HIGH : IrCarry.NONE;

            uint pullHighR = helper.Get(pullHighRReg);
            // Inverse of Convert's mapping: a stored 1 means the pull-high resistor is
            // NOT_AVAILABLE.
            _ny5.PullHighR = (pullHighR == Enable) ? PullHighR.NOT_AVAILABLE : PullHighR.AVAILABLE;

            uint sysFreq = helper.Get(sysFreqReg);
            switch (sysFreq)
            {
                case FQ_1M:
                    _ny5.SystemClock = SystemClock.CLOCK_1MHZ;
                    break;
                case FQ_2M:
                    _ny5.SystemClock = SystemClock.CLOCK_2MHZ;
                    break;
                // An unrecognised clock code leaves SystemClock as it was instead of throwing.
                default:
                    break;
            }

            // Compared with the literal 1, which equals Enable; 0 gives DISABLE, so a block
            // written without the pause bit decodes as DISABLE.
            uint pause = helper.Get(pauseReg);
            _ny5.PauseResume = (pause == 1) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

            //vv PORTA PIN0
            foreach (Register ioReg in ioRegs)
            {
                // The pin fields must restart at address 32 here too, because ioRegs is shared
                // with Convert and still points past the previous call's last pin.
                ioReg.Address = 32;
            }

            for (int i = 0; i < _ny5.Pins.Count; i++)
            {
                NY5MicronPin pin = _ny5.Pins[i] as NY5MicronPin;

                // Read once per pin and used both for the oscillator test and for the switch
                // below.
                uint ioOption = helper.Get(ioRegs[0]);

                // Mirrors Convert: FloatInput with IoEnable at 0 is an external clock. A floating
                // INPUT written by Convert has IoEnable at 1, so it takes the other branch. An
                // oscillator pin keeps whatever LargeSink it already had.
                if (helper.Get(ioRegs[3]) == Disable && ioOption == FloatInput)  //EXT CLK
                {
                    pin.Type = MicronPinType.EXT_OSC;
                }
                else
                {
                    // Each stored code sets the pin type and either its initial output level or
                    // its input type. Codes with no case, such as 9, change neither, but LargeSink
                    // is still read.
                    switch (ioOption)
                    {
                        case InitLowOutput:
                            pin.OutputInitial = OutputInitial.LOW;
                            pin.Type = MicronPinType.OUTPUT;
                            break;
                        case InitHighOutput:
                            pin.OutputInitial = OutputInitial.HIGH;
                            pin.Type = MicronPinType.OUTPUT;
                            break;
                        case InitLowIr:
                            pin.OutputInitial = OutputInitial.LOW;
                            pin.Type = MicronPinType.IR_TX;
                            break;
                        case InitHighIr:
                            pin.OutputInitial = OutputInitial.HIGH;
                            pin.Type = MicronPinType.IR_TX;
                            break;
                        case FloatInput:
                            pin.InputType = MicronPinInputType.FLOATING;
                            pin.Type = MicronPinType.INPUT;
                            break;
                        case PullHighInput:
                            pin.InputType = MicronPinInputType.PULL_HIGH;
                            pin.Type = MicronPinType.INPUT;
                            break;
                        case FloatReset:
                            pin.InputType = MicronPinInputType.FLOATING;
                            pin.Type = MicronPinType.RESET;
                            break;
                        case PullHighReset:
                            pin.InputType = MicronPinInputType.PULL_HIGH;
                            pin.Type = MicronPinType.RESET;
                            break;
                        case NormalFloating:
                            pin.InputType = MicronPinInputType.FLOATING;
                            pin.Type = MicronPinType.BIDIR;
                            break;
                        case NormalPullHigh:
                            pin.InputType = MicronPinInputType.PULL_HIGH;
                            pin.Type = MicronPinType.BIDIR;
                            break;
                    }

                    // Only 1 means ENABLE, and any other value gives DISABLE.
                    uint largeSink = helper.Get(ioRegs[1]);
                    pin.LargeSink = (largeSink == Enable) ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                }

                // Keeps pin i at address 32 + i, in step with Convert, whichever branch the pin
                // took.
                foreach (Register ioReg in ioRegs)
                {
                    ioReg.Address++;
                }
            }
            //^^ PORTA PIN0

            return _ny5;
        }
    }
}
