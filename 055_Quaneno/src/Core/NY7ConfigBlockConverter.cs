/*
 * Translates an NY7MaskRom's option settings into a block of configuration words, and parses such
 * a block back into the same object. Convert writes each option into a Register field (word
 * address, bit offset, bit width) through a RegisterHelper and returns its bytes. ConvertBack
 * reads a subset of those fields from a byte array and assigns them to the mask-ROM object held
 * since construction. The six per-pin Registers in ioRegs are shared fields. Both methods reset
 * their Address to 32 and then advance it by one per pin, so pin i lives in word 32 + i. Several
 * fields that Convert writes are not read back: IR enable, pointer, page, LVR enable, sink enable,
 * the fixed operation words and the fill words 72 to 78.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Maps VALRATRA mask-ROM options to and from the configuration words 31 to 80; each Register names
    /// a word address, bit offset and bit width.
    /// </summary>
    internal class NY7ConfigBlockConverter : IConfigBlockConverter
    {
        #region config body

        /// <summary>
        /// Vdd is a one-bit field in word 31, 0 for 3.0 V and 1 for 4.5 V; Convert writes only the
        /// 4.5 V case.
        /// </summary>
        const uint VDD_3_0 = (uint)0x0;
        const uint VDD_4_5 = (uint)0x1;

        /// <summary>
        /// These generic one-bit values serve every single-bit flag register below, in both
        /// directions.
        /// </summary>
        const uint Disable = (uint)0x0;
        const uint Enable = (uint)0x1;

        /// <summary>
        /// These two-bit function codes go into each pin's Func field; ConvertBack treats 2, and 3
        /// which has no constant, as a plain I/O pin.
        /// </summary>
        const uint Func_IR = (uint)0x0; // IR_T
        const uint Func_Reset = (uint)0x1;
        const uint Func_IO = (uint)0x2;

        /// <summary>
        /// The five-bit IR carrier codes run in descending order: the highest listed rate takes
        /// 0x00 and the lowest 0x1F, so all 32 values of the field are used. For example, FQ_40 is
        /// 0x18 = 24.
        /// </summary>
        const uint FQ_31_24 = 0x1F;
        const uint FQ_32_25 = 0x1E;
        const uint FQ_33_33 = 0x1D;
        const uint FQ_34_48 = 0x1C;
        const uint FQ_35_72 = 0x1B;
        const uint FQ_37_04 = 0x1A;
        const uint FQ_38_46 = 0x19;
        const uint FQ_40 = 0x18;
        const uint FQ_41_67 = 0x17;
        const uint FQ_43_48 = 0x16;
        const uint FQ_45_46 = 0x15;
        const uint FQ_47_62 = 0x14;
        const uint FQ_50 = 0x13;
        const uint FQ_52_63 = 0x12;
        const uint FQ_55_56 = 0x11;
        const uint FQ_58_82 = 0x10;
        const uint FQ_62_5 = 0x0F;
        const uint FQ_66_67 = 0x0E;
        const uint FQ_71_43 = 0x0D;
        const uint FQ_76_92 = 0x0C;
        const uint FQ_83_33 = 0x0B;
        const uint FQ_90_9 = 0x0A;
        const uint FQ_100 = 0x09;
        const uint FQ_111_1 = 0x08;
        const uint FQ_125 = 0x07;
        const uint FQ_142_9 = 0x06;
        const uint FQ_166_7 = 0x05;
        const uint FQ_200 = 0x04;
        const uint FQ_250 = 0x03;
        const uint FQ_333_3 = 0x02;
        const uint FQ_500 = 0x01;
        const uint FQ_1000 = 0x00;

        /// <summary>
        /// These are three-bit values for the Ptr field of word 65; Convert uses only PTR_18,
        /// PTR_20 and PTR_21.
        /// </summary>
        const uint PTR_15 = 0x00;
        const uint PTR_16 = 0x01;
        const uint PTR_17 = 0x02;
        const uint PTR_18 = 0x03;
        const uint PTR_19 = 0x04;
        const uint PTR_20 = 0x05;
        const uint PTR_21 = 0x06;
        const uint PTR_22 = 0x07;

        /// <summary>
        /// These are two-bit system clock codes; code 3 has no constant, and ConvertBack leaves
        /// SystemClock unchanged when it reads that code.
        /// </summary>
        const uint FQ_1M = 0x00;
        const uint FQ_2M = 0x01;
        const uint FQ_4M = 0x02;

        /// <summary>
        /// Convert sets the page bit to this value unconditionally.
        /// </summary>
        const uint PG_2 = 0x01;

        /// <summary>
        /// These whole 16-bit words are written unchanged into words 67 to 71 and none is read
        /// back. 696 is 0b1010111000, with its three low bits clear, which leaves bits 0 to 2 of
        /// word 67 to the series flags.
        /// </summary>
        const uint AUDOP1 = (uint)696;
        const uint AUDOP2 = (uint)920;
        const uint AUDOP3 = (uint)857;
        const uint LVROP = (uint)98;
        const uint RMOP = (uint)990;

        /// <summary>
        /// The gain patterns have bits 2 to 11 set and differ only in the two low bits: 00, 01, 10
        /// and 11. ConvertBack maps any other value to GAIN_MAX.
        /// </summary>
        const uint Gain_50 = (uint)0b111111111100;
        const uint Gain_66 = (uint)0b111111111101;
        const uint Gain_83 = (uint)0b111111111110;
        const uint Gain_100 = (uint)0b111111111111;

        Register vddReg = new Register(31, 0, 1, "Vdd");

        /// <summary>
        /// These are template registers for one pin, all in the same word: Func takes bits 0 and 1,
        /// and each flag takes one bit from 2 to 6. Their Address is overwritten during conversion,
        /// so the 32 here is only a starting point.
        /// </summary>
        Register[] ioRegs = new Register[] {
              new Register(32,0,2,"Func")
            , new Register(32,2,1,"PullHigh")
            , new Register(32,3,1,"LargeSink")
            , new Register(32,4,1,"ConstSink")
            , new Register(32,5,1,"IoEnable")
            , new Register(32,6,1,"RegisterPH")
        };

        /// <summary>
        /// Word 64 packs the IR carrier code in bits 0 to 4, the carrier level bit and the IR
        /// enable bit.
        /// </summary>
        Register irFreqReg = new Register(64, 0, 5, "IrFreq");
        Register irCarryReg = new Register(64, 5, 1, "IrCarry");
        Register irEnableReg = new Register(64, 6, 1, "IrEnable");

        /// <summary>
        /// Word 65 packs the pointer in bits 0 to 2, the clock in bits 3 and 4, the page in bit 5
        /// and the LVR enable in bit 6.
        /// </summary>
        Register ptrReg = new Register(65, 0, 3, "Ptr");
        Register sysFreqReg = new Register(65, 3, 2, "SysFreq");
        Register pageReg = new Register(65, 5, 1, "Page");
        Register lvrEnReg = new Register(65, 6, 1, "LvrEn");


        /// <summary>
        /// Bits 4 and 5 of word 66 hold a chip-wide sink enable, derived from the pins, and the
        /// pull-high resistor option.
        /// </summary>
        Register SinkEnReg = new Register(66, 4, 1, "SinkEn");
        Register pullHReg = new Register(66, 5, 1, "PullHigh");

        /// <summary>
        /// audop1Reg covers all of word 67, overlapping the three one-bit enables at bits 0 to 2;
        /// Convert writes audop1Reg before them.
        /// </summary>
        Register audop1Reg = new Register(67, 0, 16, "Audop1");
        Register ppEnReg = new Register(67, 0, 1, "PpEn");
        Register dacEnReg = new Register(67, 1, 1, "DacEn");
        Register pwmEnReg = new Register(67, 2, 1, "PwmEn");

        Register audop2Reg = new Register(68, 0, 16, "Audop2");

        Register audop3Reg = new Register(69, 0, 16, "Audop3");

        Register lvropReg = new Register(70, 0, 16, "LvrOp");

        Register rmopReg = new Register(71, 0, 16, "Rmop");

        /// <summary>
        /// The PWM current mode sits in bit 0 of word 79, while the gain fills word 80.
        /// </summary>
        Register pwmCurrentReg = new Register(79, 0, 1, "PwmCurrent");

        Register gainReg = new Register(80, 0, 16, "Gain");
        #endregion

        // config body
        readonly NY7MaskRom _valratra;

        // contructor
        public NY7ConfigBlockConverter(IMaskRom body)
        {
            // Only an NY7MaskRom is accepted, so both methods can reach its NY7-specific
            // properties; ConvertBack writes into this same instance.
            _valratra = body as NY7MaskRom;
            if (_valratra == null)
            {
                throw new ArgumentException("Ny7ConfigBlockConverter: not VALRATRA");
            }
        }

        // IConfigBlockConverter interface #1
        public byte[] Convert()
        {
            RegisterHelper reg = new RegisterHelper(31, 80, 0, true);

            // These flags collect per-pin facts that drive chip-wide bits after the loop: IrEnable
            // in word 64 and SinkEn in word 66.
            bool ir = false;
            bool constSink = false;

            if (_valratra.VDD == VddVoltage.V4_5)
            {
                reg.Set(vddReg, VDD_4_5);
            }

            // The ioRegs fields keep the Address left by the previous call, so they are reset to
            // word 32 before the pin loop.
            foreach (Register val in ioRegs)
            {
                val.Address = 32;
            }

            // set Ios
            for (int i = 0; i < _valratra.Pins.Count; i++)
            {
                // Pin index i is written through registers addressing word 32 + i, so the third
                // pin (i = 2) fills word 34.
                var pin = _valratra.Pins[i] as NY7MicronPin;

                // The pin type picks the function code. A pin set to IR_TX or RESET that lacks
                // that function falls back to Func_IO, and any other type throws
                // InvalidEnumArgumentException and stops the conversion.
                switch (pin.Type)
                {
                    case MicronPinType.BIDIR:
                        reg.Set(ioRegs[0], Func_IO);
                        break;

                    case MicronPinType.IR_TX:
                        if (pin.Supports(MicronPinFunction.IR_TX))
                        {
                            // Func_IR is 0, so this case writes zero bits; only the ir flag
                            // records that an IR pin was found.
                            reg.Set(ioRegs[0], Func_IR);
                            ir = true;
                        }
                        else
                        {
                            reg.Set(ioRegs[0], Func_IO);
                        }
                        break;

                    case MicronPinType.RESET:
                        if (pin.Supports(MicronPinFunction.RESET))
                        {
                            reg.Set(ioRegs[0], Func_Reset);
                        }
                        else
                        {
                            reg.Set(ioRegs[0], Func_IO);
                        }
                        break;

                    default:
                        throw new InvalidEnumArgumentException("PinType");
                }

                if (pin.PullHigh == OptionSwitch.ENABLE)
                {
                    reg.Set(ioRegs[1], Enable);
                }

                if (pin.LargeSink == OptionSwitch.ENABLE)
                {
                    reg.Set(ioRegs[2], Enable);
                }


                // A single pin with constant sink is enough to turn on the shared SinkEn bit after
                // the loop.
                if (pin.ConstantSink == OptionSwitch.ENABLE)
                {
                    reg.Set(ioRegs[3], Enable);
                    constSink = true;
                }

                // IoEnable is set for every pin regardless of its options, and ConvertBack never
                // reads it.
                reg.Set(ioRegs[4], Enable);

                if (pin.RegisterPH == OptionSwitch.ENABLE)
                {
                    reg.Set(ioRegs[5], Enable);
                }

                // Moving all six registers on by one word points them at the next pin; after the
                // first pin they address word 33.
                foreach (Register val in ioRegs)
                {
                    val.Address += 1;
                }
            }

            // set IrCarry
            if (_valratra.IrCarry == IrCarry.HIGH)
            {
                reg.Set(irCarryReg, Enable);
            }

            // set IrEnable
            if (ir)
            {
                // IrEnable depends only on whether some pin was given Func_IR, not on the chosen
                // IrFrequency.
                reg.Set(irEnableReg, Enable);
            }

            // set IrFreqency
            switch (_valratra.IrFrequency)
            {
                // Each enum value maps to the code of the matching rate in the constant table; for
                // example, FREQ_40 writes 0x18. An unlisted value throws
                // InvalidEnumArgumentException.
                case IrFreq.FREQ_31_25: reg.Set(irFreqReg, FQ_31_24); break;
                case IrFreq.FREQ_32_26: reg.Set(irFreqReg, FQ_32_25); break;
                case IrFreq.FREQ_33_33: reg.Set(irFreqReg, FQ_33_33); break;
                case IrFreq.FREQ_34_48: reg.Set(irFreqReg, FQ_34_48); break;
                case IrFreq.FREQ_35_71: reg.Set(irFreqReg, FQ_35_72); break;
                case IrFreq.FREQ_37_04: reg.Set(irFreqReg, FQ_37_04); break;
                case IrFreq.FREQ_38_46: reg.Set(irFreqReg, FQ_38_46); break;
                case IrFreq.FREQ_40: reg.Set(irFreqReg, FQ_40); break;
                case IrFreq.FREQ_41_67: reg.Set(irFreqReg, FQ_41_67); break;
                case IrFreq.FREQ_43_48: reg.Set(irFreqReg, FQ_43_48); break;
                case IrFreq.FREQ_45_46: reg.Set(irFreqReg, FQ_45_46); break;
                case IrFreq.FREQ_47_62: reg.Set(irFreqReg, FQ_47_62); break;
                case IrFreq.FREQ_50: reg.Set(irFreqReg, FQ_50); break;
                case IrFreq.FREQ_52_63: reg.Set(irFreqReg, FQ_52_63); break;
                case IrFreq.FREQ_55_56: reg.Set(irFreqReg, FQ_55_56); break;
                case IrFreq.FREQ_58_82: reg.Set(irFreqReg, FQ_58_82); break;
                case IrFreq.FREQ_62_50: reg.Set(irFreqReg, FQ_62_5); break;
                case IrFreq.FREQ_66_67: reg.Set(irFreqReg, FQ_66_67); break;
                case IrFreq.FREQ_71_43: reg.Set(irFreqReg, FQ_71_43); break;
                case IrFreq.FREQ_76_92: reg.Set(irFreqReg, FQ_76_92); break;
                case IrFreq.FREQ_83_33: reg.Set(irFreqReg, FQ_83_33); break;
                case IrFreq.FREQ_90_91: reg.Set(irFreqReg, FQ_90_9); break;
                case IrFreq.FREQ_100: reg.Set(irFreqReg, FQ_100); break;
                case IrFreq.FREQ_111_11: reg.Set(irFreqReg, FQ_111_1); break;
                case IrFreq.FREQ_125: reg.Set(irFreqReg, FQ_125); break;
                case IrFreq.FREQ_142_86: reg.Set(irFreqReg, FQ_142_9); break;
                case IrFreq.FREQ_166_67: reg.Set(irFreqReg, FQ_166_7); break;
                case IrFreq.FREQ_200: reg.Set(irFreqReg, FQ_200); break;
                case IrFreq.FREQ_250: reg.Set(irFreqReg, FQ_250); break;
                case IrFreq.FREQ_333_33: reg.Set(irFreqReg, FQ_333_3); break;
                case IrFreq.FREQ_500: reg.Set(irFreqReg, FQ_500); break;
                case IrFreq.FREQ_1000: reg.Set(irFreqReg, FQ_1000); break;

                default:
                    throw new InvalidEnumArgumentException("IrFreq");
            }

            // set PageMode, lvrEn
            switch (_valratra.Series)
            {
                // The pointer depends on the series and, for NY7CA, on the mask ROM id. NY7CA_TGP
                // writes PTR_21 (6), while TGS, TGW and any other id write PTR_20 (5). A series
                // not listed here, such as NY7AA, leaves Ptr unset.
                case ChipSeries.NY7BB:
                case ChipSeries.NY7BA:
                    reg.Set(ptrReg, PTR_18);
                    break;
                case ChipSeries.NY7CA:
                    switch (_valratra.Id)
                    {
                        case MaskRomId.NY7CA_TGP:
                        case MaskRomId.NY7CA_TGK:
                        case MaskRomId.NY7CA_TGL:
                        case MaskRomId.NY7CA_TGO:
                        case MaskRomId.NY7CA_TGQ:
                        case MaskRomId.NY7CA_TGY:
                            reg.Set(ptrReg, PTR_21);
                            break;
                        case MaskRomId.NY7CA_TGS:
                        case MaskRomId.NY7CA_TGW:
                        default:
                            reg.Set(ptrReg, PTR_20);
                            break;
                    }
                    break;
            }

            // set system clock
            uint sysclk;
            // An unknown clock throws ArgumentOutOfRangeException before the clock field is
            // written.
            switch (_valratra.SystemClock)
            {
                case SystemClock.CLOCK_1MHZ:
                    sysclk = FQ_1M;
                    break;
                case SystemClock.CLOCK_2MHZ:
                    sysclk = FQ_2M;
                    break;
                case SystemClock.CLOCK_4MHZ:
                    sysclk = FQ_4M;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            reg.Set(sysFreqReg, sysclk);
            // Page and LVR enable are written whatever the series or other options.
            reg.Set(pageReg, PG_2);
            reg.Set(lvrEnReg, Enable);


            // set SinkEn
            if (constSink)
            {
                reg.Set(SinkEnReg, Enable);
            }

            // PullHighR
            if (_valratra.PullHighR == PullHighR.Enable)
            {
                reg.Set(pullHReg, Enable);
            }

            // AUDOP1 is written before the series enables, which share bits 0 to 2 of word 67, so
            // that those one-bit flags land on top of it.
            reg.Set(audop1Reg, AUDOP1);

            // NY7AA gets the PWM and DAC enables, and NY7BA and NY7BB get DAC and push-pull. Any
            // other series, NY7CA included, keeps only the AUDOP1 bits, whose low three are zero.
            switch (_valratra.Series)
            {
                case ChipSeries.NY7AA:
                    reg.Set(pwmEnReg, Enable);
                    reg.Set(dacEnReg, Enable);
                    break;
                case ChipSeries.NY7BA:
                case ChipSeries.NY7BB:
                    reg.Set(dacEnReg, Enable);
                    reg.Set(ppEnReg, Enable);
                    break;
            }
            reg.Set(audop2Reg, AUDOP2);
            reg.Set(audop3Reg, AUDOP3);
            reg.Set(lvropReg, LVROP);
            reg.Set(rmopReg, RMOP);

            // PWMCurrent
            if (_valratra.PwmCurrent == PwmCurrent.ULTRA)
            {
                // The literal 1 here is the same value as Enable.
                reg.Set(pwmCurrentReg, 1);
            }

            // PGain
            uint gain;
            // An unknown gain falls back to Gain_100 rather than throwing, the same default
            // ConvertBack uses when reading.
            switch (_valratra.Gain)
            {
                case PushPullGain.GAIN_MAX: gain = Gain_100; break;
                case PushPullGain.GAIN_83: gain = Gain_83; break;
                case PushPullGain.GAIN_66: gain = Gain_66; break;
                case PushPullGain.GAIN_MIN: gain = Gain_50; break;
                default: gain = Gain_100; break;
            }
            reg.Set(gainReg, gain);


            // One register is reused for words 72 to 78 by moving its Address; its name is null
            // because it only fills space.
            var undefined = new Register(72, 0, 16, null);
            uint defaultWord = (uint)_valratra.DefaultWord;

            // set undefined area
            for (int i = 72; i < 79; i++)
            {
                // The loop stops before 79 because words 79 and 80 were already set above, so
                // seven words receive the default word.
                undefined.Address = i;
                reg.Set(undefined, defaultWord);
            }



            // The helper's bytes hold every field set above; fields left unset in this run, such
            // as Ptr for a series not listed, are not written.
            return reg.ToBytes();
        }

        /**
        * convert field to IMaskRom object
        */
        public IMaskRom ConvertBack(byte[] block, int index)
        {
            // Fields are read with the same Register definitions that Convert writes, so a change
            // to one method's layout must be made in the other.
            var reg = new RegisterHelper(block, index, 31, true);

            // set VDD
            if (reg.Get(vddReg) == VDD_4_5)
            {
                // Any value other than 1 reads back as 3.0 V.
                _valratra.VDD = VddVoltage.V4_5;
            }
            else
            {
                _valratra.VDD = VddVoltage.V3_0;
            }

            // IrFreq
            var irfq = reg.Get(irFreqReg);
            // The five-bit field has a case for every code from 0x00 to 0x1F, so no default is
            // needed; for example, 0x18 yields FREQ_40.
            switch (irfq)
            {
                case FQ_31_24: _valratra.IrFrequency = IrFreq.FREQ_31_25; break;
                case FQ_32_25: _valratra.IrFrequency = IrFreq.FREQ_32_26; break;
                case FQ_33_33: _valratra.IrFrequency = IrFreq.FREQ_33_33; break;
                case FQ_34_48: _valratra.IrFrequency = IrFreq.FREQ_34_48; break;
                case FQ_35_72: _valratra.IrFrequency = IrFreq.FREQ_35_71; break;
                case FQ_37_04: _valratra.IrFrequency = IrFreq.FREQ_37_04; break;
                case FQ_38_46: _valratra.IrFrequency = IrFreq.FREQ_38_46; break;
                case FQ_40: _valratra.IrFrequency = IrFreq.FREQ_40; break;
                case FQ_41_67: _valratra.IrFrequency = IrFreq.FREQ_41_67; break;
                case FQ_43_48: _valratra.IrFrequency = IrFreq.FREQ_43_48; break;
                case FQ_45_46: _valratra.IrFrequency = IrFreq.FREQ_45_46; break;
                case FQ_47_62: _valratra.IrFrequency = IrFreq.FREQ_47_62; break;
                case FQ_50: _valratra.IrFrequency = IrFreq.FREQ_50; break;
                case FQ_52_63: _valratra.IrFrequency = IrFreq.FREQ_52_63; break;
                case FQ_55_56: _valratra.IrFrequency = IrFreq.FREQ_55_56; break;
                case FQ_58_82: _valratra.IrFrequency = IrFreq.FREQ_58_82; break;
                case FQ_62_5: _valratra.IrFrequency = IrFreq.FREQ_62_50; break;
                case FQ_66_67: _valratra.IrFrequency = IrFreq.FREQ_66_67; break;
                case FQ_71_43: _valratra.IrFrequency = IrFreq.FREQ_71_43; break;
                case FQ_76_92: _valratra.IrFrequency = IrFreq.FREQ_76_92; break;
                case FQ_83_33: _valratra.IrFrequency = IrFreq.FREQ_83_33; break;
                case FQ_90_9: _valratra.IrFrequency = IrFreq.FREQ_90_91; break;
                case FQ_100: _valratra.IrFrequency = IrFreq.FREQ_100; break;
                case FQ_111_1: _valratra.IrFrequency = IrFreq.FREQ_111_11; break;
                case FQ_125: _valratra.IrFrequency = IrFreq.FREQ_125; break;
                case FQ_142_9: _valratra.IrFrequency = IrFreq.FREQ_142_86; break;
                case FQ_166_7: _valratra.IrFrequency = IrFreq.FREQ_166_67; break;
                case FQ_200: _valratra.IrFrequency = IrFreq.FREQ_200; break;
                case FQ_250: _valratra.IrFrequency = IrFreq.FREQ_250; break;
                case FQ_333_3: _valratra.IrFrequency = IrFreq.FREQ_333_33; break;
                case FQ_500: _valratra.IrFrequency = IrFreq.FREQ_500; break;
                case FQ_1000: _valratra.IrFrequency = IrFreq.FREQ_1000; break;
            }

            // IrCarry
            var irCarry = reg.Get(irCarryReg);
            // Only a 1 gives HIGH; the IrEnable bit beside it in word 64 is not read.
            _valratra.IrCarry = irCarry == Enable ? IrCarry.HIGH : IrCarry.LOW;

            // SystemClock
            var sysClock = reg.Get(sysFreqReg);
            // Code 3 matches no case and leaves the previous SystemClock in place.
            switch (sysClock)
            {
                case FQ_1M: _valratra.SystemClock = SystemClock.CLOCK_1MHZ; break;
                case FQ_2M: _valratra.SystemClock = SystemClock.CLOCK_2MHZ; break;
                case FQ_4M: _valratra.SystemClock = SystemClock.CLOCK_4MHZ; break;
            }

            // PullHigh
            var pullHigh = reg.Get(pullHReg);
            _valratra.PullHighR = pullHigh == Enable ? PullHighR.Enable : PullHighR.Disable;

            // PWM
            _valratra.PwmCurrent = reg.Get(pwmCurrentReg) == Enable ? PwmCurrent.ULTRA : PwmCurrent.NORMAL;

            // PushPull
            PushPullGain val;
            uint pushpull = reg.Get(gainReg);
            // These are the same four patterns as in Convert; any other word, all zeros included,
            // becomes GAIN_MAX.
            switch (pushpull)
            {
                case Gain_100: val = PushPullGain.GAIN_MAX; break;
                case Gain_83: val = PushPullGain.GAIN_83; break;
                case Gain_66: val = PushPullGain.GAIN_66; break;
                case Gain_50: val = PushPullGain.GAIN_MIN; break;
                default: val = PushPullGain.GAIN_MAX; break;
            }
            _valratra.Gain = val;

            // The reset is needed for the same reason as in Convert, since the Address fields
            // carry over from the last call.
            foreach (Register ioReg in ioRegs)
            {
                ioReg.Address = 32;
            }

            // set Ios
            for (int i = 0; i < _valratra.Pins.Count; i++)
            {
                // The pin count comes from the existing object, not from the block, so words 32 up
                // to 32 + count - 1 are read.
                var pin = _valratra.Pins[i] as NY7MicronPin;
                var func = reg.Get(ioRegs[0]);
                // Func 0 or 1 becomes IR_TX or RESET only if the pin supports that function; 2, 3
                // and unsupported cases become BIDIR. A zeroed word therefore reads as IR_TX on a
                // pin that supports it.
                switch (func)
                {
                    case Func_IR:
                        if (pin.Supports(MicronPinFunction.IR_TX))
                        {
                            pin.Type = MicronPinType.IR_TX;
                        }
                        else
                        {
                            pin.Type = MicronPinType.BIDIR;
                        }
                        break;

                    case Func_Reset:
                        if (pin.Supports(MicronPinFunction.RESET))
                        {
                            pin.Type = MicronPinType.RESET;
                        }
                        else
                        {
                            pin.Type = MicronPinType.BIDIR;
                        }
                        break;

                    default:
                        pin.Type = MicronPinType.BIDIR;
                        break;
                }

                var pullHigh1 = reg.Get(ioRegs[1]);
                pin.PullHigh = pullHigh1 == Enable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                var largeSink = reg.Get(ioRegs[2]);
                pin.LargeSink = largeSink == Enable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                var constSink = reg.Get(ioRegs[3]);
                pin.ConstantSink = constSink == Enable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;

                // ioRegs[4], the IoEnable bit, is skipped when reading.
                var regPH = reg.Get(ioRegs[5]);
                pin.RegisterPH = regPH == Enable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;


                foreach (Register ioReg in ioRegs)
                {
                    ioReg.Address += 1;
                }
            }

            // The method returns the instance given to the constructor, now updated; properties
            // not read above keep their earlier values.
            return _valratra;
        }
    }
}
