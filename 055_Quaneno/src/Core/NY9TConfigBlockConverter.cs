/*
 * Turns the option settings of an NY9T mask ROM and its pins into a packed configuration block,
 * and reads such a block back into the same mask ROM object. Convert walks the pins twice: first
 * the non-touch pins into per-key fields starting at address 32, then the touch-capable pins into
 * per-key fields starting at address 63, marking each unused key slot pad-off. It then writes the
 * chip-wide communication and touch options and serializes the helper's contents. ConvertBack
 * decodes the same fields in the other direction into the body held since construction, so both
 * methods rely on the pins keeping the same order. The per-key register arrays are static and
 * shared, and each walk moves their Address forward one slot per key, so every walk first resets
 * Address to its base.
 */
using System;

namespace Quaneno.Core
{
    /// <summary>
    /// Holds no state across calls apart from the mask ROM, the extra-bit switch and the Address
    /// values of the static register templates. Those templates are rewritten at the start of each
    /// pin walk.
    /// </summary>
    internal class NY9TConfigBlockConverter : IConfigBlockConverter
    {
        /* NY Communication Module */
        static readonly Register Vdd = new Register(31, 0, 3, "VDD");
        static readonly Register Opccb = new Register(48, 0, 1, "OPCCB");
        static readonly Register Bt1S = new Register(48, 1, 1, "BT1S");
        static readonly Register Bt2S = new Register(48, 2, 1, "BT2S");
        static readonly Register SysClock = new Register(48, 3, 1, "System Clock");
        static readonly Register OmpgSel = new Register(49, 0, 1, "OMPGSEL");
        static readonly Register LvrEnable = new Register(49, 1, 1, "LVR Enable");
        static readonly Register Roms = new Register(49, 6, 3, "ROMS");
        static readonly Register Lvr = new Register(50, 0, 8, "LVR");

        /* NY Memory Module */
        static readonly Register Kfs = new Register(80, 2, 2, "KFS");
        /// <summary>
        /// The flag written here is set to 1 only for NY9T004A and to 0 only for NY9T004B. For
        /// other chip ids it is not touched.
        /// </summary>
        static readonly Register NY9T004 = new Register(80, 5, 1, "NY9T004");
        /* NY Touch Module */
        static readonly Register[] NormalIoRegisters =
        {
            new Register(32, 0, 2, "IO Option"),            // DIN/DOUT1
            new Register(32, 2, 2, "Pull-low resistor"),    // DIN2
            new Register(32, 4, 1, "Output Type"),          // DOUT2
            new Register(32, 5, 1, "Sink Type"),            // DSCN2
            new Register(32, 6, 2, "Sink Current"),         // DSEL
            new Register(32, 8, 1, "PWM Sink/Drive"),       // SDRV
            new Register(32, 9, 1, "PAD ON/OFF"),           // PADEN
            new Register(32, 10, 1, "Normal Sink Flag")
        };

        /// <summary>
        /// These codes are the raw field values written by Convert and matched by ConvertBack.
        /// ResetIo and TouchIo share the value 1, which causes no clash because they go into
        /// different registers: the normal-pin IO option and the touch-pin IO option.
        /// </summary>
        private const uint BiDirectionIo = 0;
        private const uint TouchIo = 1;
        private const uint ResetIo = 1;
        private const uint PwmIo = 3;

        private const uint PadOn = 1;
        private const uint PadOff = 0;

        /// <summary>
        /// Code 2 of the pull-low field has no name. Convert never writes it, and ConvertBack
        /// throws on it.
        /// </summary>
        private const uint WeakResistor = 0;
        private const uint StrongResistor = 1;
        private const uint Floating = 3;

        private const uint OpenDrain = 0;
        private const uint Cmos = 1;

        private const uint ConstantSink = 0;
        private const uint LargeSink = 1;

        /// <summary>
        /// The plain CONST_SINK and LARGE_SINK output types use code 3 (SinkCurrent100). The
        /// suffixed types use codes 0 to 2.
        /// </summary>
        private const uint SinkCurrent33 = 0;
        private const uint SinkCurrent50 = 1;
        private const uint SinkCurrent83 = 2;
        private const uint SinkCurrent100 = 3;

        private const uint PwmSink = 0;
        private const uint PwmDrive = 1;

        private const uint Vdd30 = 0;
        private const uint Vdd45 = 1;

        private const uint SysClock200K = 0;
        private const uint SysClock400K = 1;

        private const uint SampleTime1Ms = 0;
        private const uint SampleTime2Ms = 1;

        private const uint FrameRate16Ms = 0;
        private const uint FrameRate32Ms = 1;

        private const uint WakeupPa0 = 0;
        private const uint WakeupAnyKey = 1;

        /// <summary>
        /// The encoding is inverted relative to the order of the names: single-key detection is 1
        /// and multi-key detection is 0.
        /// </summary>
        private const uint DetectionSingleKey = 1;
        private const uint DetectionMultiKey = 0;

        private const uint Debounce2Frame = 0;
        private const uint Debounce4Frame = 1;
        private const uint Debounce1Frame = 2;
        private const uint Debounce6Frame = 3;

        private const uint Custom = 0;
        private const uint Preset = 1;

        /// <summary>
        /// The BigC field uses 3 for "none", so a zero-filled field decodes as BigC and not as
        /// NoBigC.
        /// </summary>
        private const uint NoBigC = 3;
        private const uint BigC = 0;
        private const uint GroupBigC = 1;

        private const uint InputFloating = 1;
        private const uint OutputLow = 0;

        private const uint Disable = 0;
        private const uint Enable = 1;

        private const uint BaseTimeShort = 0;
        private const uint BaseTimeLong = 1;

        private const uint UsingCc = 0;
        private const uint UsingNormal = 1;

        private const uint OnePage = 0;
        private const uint TwoPage = 1;

        /// <summary>
        /// ConvertBack uses Size4K and Size8K only as the numbers 0 and 1 when matching the
        /// debounce field, not as ROM sizes.
        /// </summary>
        private const uint Size4K = 0;
        private const uint Size8K = 1;
        private const uint Size12K = 2;
        private const uint Size16K = 3;
        private const uint Size32K = 7;

        private const uint Key1 = 0;
        private const uint Key4 = 1;
        private const uint Key8 = 2;
        private const uint Key16 = 3;

        /// <summary>
        /// Like NormalIoRegisters, this array is a template for one key slot, and every entry moves
        /// together. Touch slots run from 63 up, one address per key, so the 16 slots fill 63 to
        /// 78, just below the touch-module fields at 79.
        /// </summary>
        static readonly Register[] TouchIoRegisters =
{
            new Register(63, 0, 1, "IO Option"),            // DIN/DOUT1
            new Register(63, 1, 1, "Output Type"),          // DOUT2
            new Register(63, 2, 1, "PAD ON/OFF"),           // PADEN
            new Register(63, 3, 2, "Pull-low resistor"),    // DIN2
            new Register(63, 5, 2, "Enlarge Mode")        //PE0_SCTm                       

        };

        /// <summary>
        /// The touch-module options live at 79 and 80, right after the last touch slot. Sample Time
        /// shares address 80 with Debounce, KFS and the NY9T004 flag.
        /// </summary>
        static readonly Register TpSampleTime = new Register(80, 4, 1, "Sample Time");
        static readonly Register TpFrameRate = new Register(79, 0, 1, "Frame Rate");
        static readonly Register TpSlowGreenMode = new Register(79, 1, 1, "Group Mode");
        static readonly Register TpWakeup = new Register(79, 2, 1, "Wakeup");
        static readonly Register TpDetection = new Register(79, 4, 1, "Detection");
        static readonly Register TpDebounce = new Register(80, 0, 2, "Debounce");
        static readonly Register TpSensitivityMode = new Register(81, 0, 1, "Sensitivity Mode");
        /// <summary>
        /// The hex addresses are 0x51 = 81, 0x53 = 83 and 0x54 = 84. GPROPT and BigC Mode therefore
        /// share address 81 with Sensitivity Mode.
        /// </summary>
        static readonly Register GrpOptRegister = new Register(0x51, 1, 1, "GPROPT"); 
        static readonly Register BigCRegister = new Register(0x51, 2, 2, "BigC Mode");
        static readonly Register TpNoScanOption = new Register(0x53, 1, 1, "TpNoScan"); 
        static readonly Register D1310VerRegister = new Register(0x53, 2, 1, "D1310VER"); 
        static readonly Register CalTimesSelRegister = new Register(0x54, 0, 1, "CAL_TIMES_SEL");  
        static readonly Register CalaFixTimesRegister = new Register(0x54, 1, 1, "CAL_FIX_TIMES"); 
        static readonly Register TouchHysteresisEnableRegister = new Register(0x54, 2, 1, "Touch Hysteresis Enable"); 
        static readonly Register TouchHysteresisModeRegister = new Register(0x54, 3, 1, "Touch Hysteresis Mode"); 
        /// <summary>
        /// PE[0~3] Drive holds one bit per PE line. Convert sets bit i when line i is not
        /// constant-drive, and ConvertBack reads a clear bit as constant-drive.
        /// </summary>
        static readonly Register PeDriveRegister = new Register(0x54, 4, 4, "PE[0~3] Drive");
        static readonly Register PwmFrameRateRegister = new Register(0x54, 8, 1, "PWM I/O Frame Rate"); 
        static readonly Register LedFanSelectRegister = new Register(0x54, 9, 1, "LED FAN Select");




        private const uint VerA = 1;
        private const uint VerB = 0;

        /// <summary>
        /// Used in ConvertBack only as the value 0 when decoding the LVR enable bit.
        /// </summary>
        private const uint VersionD = 0;

        /// <summary>
        /// Convert always writes this value (0) to CAL_TIMES_SEL.
        /// </summary>
        private const uint FollowTimesOption = 0; 

        private const uint Ms1 = 0; 

        /// <summary>
        /// The hysteresis enable bit is inverted: 0 means enabled and 1 means disabled.
        /// </summary>
        private const uint HysteresisEnable = 0; 
        private const uint HysteresisDisable = 1; 

        private const uint HysteresisSmall = 1; 
        private const uint HysteresisLarge = 0; 

        /// <summary>
        /// For chips other than NY9T001A, the PWM frame-rate field is 0 for 4096 Hz and 1 for 128
        /// Hz.
        /// </summary>
        private const uint Hz128 = 1; 
        private const uint Hz4096 = 0; 

        private const uint Led = 1; 
        private const uint Fan = 0; 

        /// <summary>
        /// These codes match the literal values used for the touch Enlarge Mode field: 3 for one
        /// time, 2 for two times and 0 for four times.
        /// </summary>
        private const uint Times1 = 3;
        private const uint Times2 = 2;
        private const uint Times4 = 0;

        /// <summary>
        /// The same object is read by Convert and overwritten in place by ConvertBack. ConvertBack
        /// returns this object rather than a new one.
        /// </summary>
        private readonly NY9TMaskRom _body;

        /// <summary>
        /// When true, Convert also writes the Normal Sink Flag of each normal pin. ConvertBack
        /// reads that flag whatever this switch says.
        /// </summary>
        private readonly bool _saveExtraBit;

        /// <summary>
        /// The number of touch key slots reserved from address 63. Unused slots are padded with
        /// PadOff.
        /// </summary>
        private const int MaxTouchKeyCount = 16;

        /// <summary>
        /// The number of normal key slots reserved from address 32, occupying addresses 32 to 39.
        /// </summary>
        private const int MaxNormalKeyCount = 8;

        /// <summary>
        /// Accepts the interface type but works only with an NY9TMaskRom. Any other implementation,
        /// or null, fails the "as" cast and throws ArgumentException here, so a bad body never
        /// reaches Convert.
        /// </summary>
        public NY9TConfigBlockConverter(IMicronMaskRom body, bool saveExtraBit = false)
        {
            _saveExtraBit = saveExtraBit;
            _body = body as NY9TMaskRom;
            if (_body is null)
            {
                throw new ArgumentException("NY9TConfigBlockConvert: not NY9T");
            }
        }

        /// <summary>
        /// Builds the block in this order: normal key slots, touch key slots, communication
        /// options, touch options, and finally OPCCB. OPCCB comes last because it depends on facts
        /// gathered from both the pin walk and the PE drive loop.
        /// </summary>
        public byte[] Convert()
        {
            // config collects every field set below, and its ToBytes call at the end produces the
            // returned block.
            var config = new RegisterHelper(31, 94, 1023, true);
            // Becomes true when any normal pin uses a constant-sink output type or any PE line is
            // constant-drive. It decides the OPCCB value at the end.
            bool isUsingCcrbg = false;

            // The registers are static, so a previous Convert or ConvertBack call may have left
            // Address anywhere. Resetting it to 32 makes the first normal pin land in slot 32.
            foreach (var item in NormalIoRegisters)
            {
                item.Address = 32;
            }

            int regularKeyCount = 0;

            // Pins are placed in slots in list order, skipping touch-capable ones. The third
            // non-touch pin in the list therefore always lands at address 34, no matter where it
            // sits among the touch pins.
            for (int i = 0; i < _body.Pins.Count; i++)
            {
                if (_body.Pins[i] is NY9TMicronPin pin
                    && !pin.Supports(MicronPinFunction.TOUCH_INPUT))
                {
                    // This counts the normal slots used, so the padding loop below knows where to
                    // continue.
                    regularKeyCount++;

                    switch (pin.PinType)
                    {
                        case MicronPinType.RESET:
                            config.Set(NormalIoRegisters[0], ResetIo);
                            break;

                        case MicronPinType.PWM_OUTPUT:
                            config.Set(NormalIoRegisters[0], PwmIo);
                            break;

                        default:
                            config.Set(NormalIoRegisters[0], BiDirectionIo);
                            break;
                    }

                    switch (pin.InputType)
                    {
                        case MicronPinInputType.PULL_DOWN_WEAK:
                            config.Set(NormalIoRegisters[1], WeakResistor);
                            break;

                        case MicronPinInputType.PULL_DOWN_STRONG:
                            config.Set(NormalIoRegisters[1], StrongResistor);
                            break;

                        default:
                            config.Set(NormalIoRegisters[1], Floating);
                            break;
                    }

                    if (pin.OutputMode == MicronPinOutputMode.OPEN_DRAIN)
                    {
                        config.Set(NormalIoRegisters[2], OpenDrain);
                    }
                    else
                    {
                        config.Set(NormalIoRegisters[2], Cmos);
                    }

                    switch (pin.OutputType)
                    {
                        case MicronPinOutputType.CONST_SINK:
                        case MicronPinOutputType.CONST_SINK_33:
                        case MicronPinOutputType.CONST_SINK_50:
                        case MicronPinOutputType.CONST_SINK_83:
                            config.Set(NormalIoRegisters[3], ConstantSink);
                            // Inside the constant-sink branch, the current code follows the
                            // suffix: _33 gives 0, _50 gives 1, _83 gives 2, and the plain
                            // CONST_SINK falls through to 3.
                            if (pin.OutputType == MicronPinOutputType.CONST_SINK_33)
                            {
                                config.Set(NormalIoRegisters[4], SinkCurrent33);
                            }
                            else if (pin.OutputType == MicronPinOutputType.CONST_SINK_50)
                            {
                                config.Set(NormalIoRegisters[4], SinkCurrent50);
                            }
                            else if (pin.OutputType == MicronPinOutputType.CONST_SINK_83)
                            {
                                config.Set(NormalIoRegisters[4], SinkCurrent83);
                            }
                            else
                            {
                                config.Set(NormalIoRegisters[4], SinkCurrent100);
                            }
                            // Any constant-sink pin makes OPCCB select the UsingCc code (0) at the
                            // end of Convert.
                            isUsingCcrbg = true;
                            break;

                        case MicronPinOutputType.LARGE_SINK:
                        case MicronPinOutputType.LARGE_SINK_50:
                        case MicronPinOutputType.LARGE_SINK_83:
                            config.Set(NormalIoRegisters[3], LargeSink);
                            if (pin.OutputType == MicronPinOutputType.LARGE_SINK_50)
                            {
                                config.Set(NormalIoRegisters[4], SinkCurrent50);
                            }
                            else if (pin.OutputType == MicronPinOutputType.LARGE_SINK_83)
                            {
                                config.Set(NormalIoRegisters[4], SinkCurrent83);
                            }
                            else
                            {
                                config.Set(NormalIoRegisters[4], SinkCurrent100);
                            }
                            break;

                        // A pin with any other output type is stored as LargeSink with current
                        // code 0. ConvertBack decodes that pair as LARGE_SINK_33.
                        default:
                            config.Set(NormalIoRegisters[3], LargeSink);
                            config.Set(NormalIoRegisters[4], SinkCurrent33);
                            break;
                    }

                    if (pin.ConnectType == PinConnectType.SINK)
                    {
                        config.Set(NormalIoRegisters[5], PwmSink);
                    }
                    else
                    {
                        config.Set(NormalIoRegisters[5], PwmDrive);
                    }
                    // Every used normal slot is switched on. Only the padding loop writes PadOff.
                    config.Set(NormalIoRegisters[6], PadOn);

                    // Without this switch, the Normal Sink Flag field is left as the helper
                    // already holds it.
                    if (_saveExtraBit)
                    {
                        config.Set(NormalIoRegisters[7], pin.IsNormalSink ? 1u : 0u); 
                    }

                    // Moving every field of the template together keeps all eight of them on the
                    // same slot address for the next pin.
                    foreach (var item in NormalIoRegisters)
                    {
                        item.Address += 1;
                    }
                }
            }

            // This fills the remaining slots with pad-off. For example, with 3 normal pins the
            // slots 32 to 34 are used, this loop marks 35 to 39 PadOff, and Address ends at 40.
            // The loop body does not run when eight or more were already written.
            for (int i = regularKeyCount; i < MaxNormalKeyCount; i++)
            {
                config.Set(NormalIoRegisters[6], PadOff);
                foreach (var item in NormalIoRegisters)
                {
                    item.Address += 1;
                }
            }

            // The touch template is reset to 63 for the same reason the normal template was reset
            // to 32.
            foreach (var item in TouchIoRegisters)
            {
                item.Address = 63;
            }
            int touchKeyCount = 0;
            for (int i = 0; i < _body.Pins.Count; i++)
            {
                if (_body.Pins[i] is NY9TMicronPin pin
                    && pin.Supports(MicronPinFunction.TOUCH_INPUT))
                {
                    touchKeyCount++;

                    // A touch-capable pin configured as TOUCH_INPUT gets code 1. Every other pin
                    // type on such a pin is stored as bidirectional (0).
                    config.Set(TouchIoRegisters[0], pin.PinType == MicronPinType.TOUCH_INPUT ? TouchIo : BiDirectionIo);

                    if (pin.OutputMode == MicronPinOutputMode.OPEN_DRAIN)
                    {
                        config.Set(TouchIoRegisters[1], OpenDrain);
                    }
                    else
                    {
                        config.Set(TouchIoRegisters[1], Cmos);
                    }

                    config.Set(TouchIoRegisters[2], PadOn);

                    switch (pin.InputType)
                    {
                        case MicronPinInputType.PULL_DOWN_WEAK:
                            config.Set(TouchIoRegisters[3], WeakResistor);
                            break;

                        case MicronPinInputType.PULL_DOWN_STRONG:
                            config.Set(TouchIoRegisters[3], StrongResistor);
                            break;

                        default:
                            config.Set(TouchIoRegisters[3], Floating);
                            break;
                    }
                    // Enlarge Mode codes are 2 for two times and 0 for four times. Times1 and any
                    // other factor become 3.
                    switch (pin.EnlargeMode)
                    {
                        case TouchKeyScanTimeFactor.Times2:
                            config.Set(TouchIoRegisters[4], 2);//if_2Time_On
                            break;
                        case TouchKeyScanTimeFactor.Times4:
                            config.Set(TouchIoRegisters[4], 0);//if_4Time_On
                            break;
                        default:
                            config.Set(TouchIoRegisters[4], 3);//if_1Time_On
                            break;
                    }

                    foreach (var item in TouchIoRegisters)
                    {
                        item.Address += 1;
                    }
                }
            }

            // Same padding as for normal keys. With 10 touch pins, slots 63 to 72 are used and 73
            // to 78 get PadOff, leaving Address at 79.
            for (int i = touchKeyCount; i < MaxTouchKeyCount; i++)
            {
                config.Set(TouchIoRegisters[2], PadOff);
                foreach (var item in TouchIoRegisters)
                {
                    item.Address += 1;
                }
            }

            /* NY Communication Module */
            config.Set(Vdd, _body.VDD == VddVoltage.V4_5 ? 1u : 0u);
            // BT1S is 0 only for a 1 ms base time and 1 otherwise. BT2S is 0 only for 500 ms and 1
            // otherwise.
            config.Set(Bt1S, _body.BaseTime1 == TimeBase.Ms1 ? 0u : 1u);
            config.Set(Bt2S, _body.BaseTime2 == TimeBase.Ms500 ? 0u : 1u);
            config.Set(SysClock, _body.Clock == SystemClock.CLOCK_200KHZ ? 0u : 1u);
            config.Set(LvrEnable, _body.LVR == OptionSwitch.ENABLE ? 1u : 0u);
            // ROMS, KFS and OMPGSEL are set here only for the five listed ids. Any other id leaves
            // them, and the NY9T004 flag, as the helper already holds them.
            switch (_body.Id)
            {
                case MaskRomId.NY9T001A:
                    config.Set(Roms, 0); // 128*1
                    config.Set(Kfs, 0); // 0.5K words
                    config.Set(OmpgSel, 0);
                    break;

                case MaskRomId.NY9T004A:
                    config.Set(Roms, 1); // 512*2
                    config.Set(Kfs, 1); // 2K words
                    config.Set(OmpgSel, 0);
                    config.Set(NY9T004, 1); // FLAG
                    break;

                case MaskRomId.NY9T004B:
                    config.Set(Roms, 1); // 512*2
                    config.Set(Kfs, 1); // 2K words
                    config.Set(OmpgSel, 0);
                    config.Set(NY9T004, 0); // real NY9T004
                    break;

                case MaskRomId.NY9T008A:
                    config.Set(Roms, 2); // 512*4
                    config.Set(Kfs, 2); // 4K words
                    config.Set(OmpgSel, 1);
                    break;

                case MaskRomId.NY9T016A:
                    config.Set(Roms, 3); // 512*8
                    config.Set(Kfs, 3); // 8K words
                    config.Set(OmpgSel, 1);
                    break;
            }
            // LVR always gets the value 15, whatever the body holds. Only the enable bit above
            // follows the body's LVR setting.
            config.Set(Lvr, 15);

            /* NY Memory Module (not needed) */
            /* KFS and RMOS are configured in NY Coomunication Module */

            /* NY Touch Module (Not all needed) */
            config.Set(TpSampleTime, _body.ScanDuty == 1 ? 0u : 1u);
            // The frame-rate bit is 0 only for the 16 ms frame size and 1 for anything else.
            config.Set(TpFrameRate, _body.FrameRate == TouchFrameRate.FRAME_SIZE_16MS ? 0u : 1u);
            // The debounce code does not follow the frame count in order: 1 frame gives 2, 2
            // frames give 0, 4 frames give 1 and 6 frames give 3. Any other FrameSize writes
            // nothing to this field.
            switch (_body.FrameSize)
            {
                case 1:
                    config.Set(TpDebounce, 2); // +VDD noise protection
                    break;

                case 2:
                    config.Set(TpDebounce, 0);
                    break;

                case 4:
                    config.Set(TpDebounce, 1);
                    break;

                case 6:
                    config.Set(TpDebounce, 3); // +VSS noise protection
                    break;
            }
            config.Set(TpSlowGreenMode, _body.SlowGreenMode == OptionSwitch.ENABLE ? 1u : 0u);
            // Multi-key detection writes 0 and every other scan mode writes 1. Single-key wakeup
            // writes 0 and any other wakeup mode writes 1.
            config.Set(TpDetection, _body.ScanMode == TouchDetectMode.MULTIPLE_KEY ? 0u : 1u);
            config.Set(TpWakeup, _body.WakeUpMode == TouchWakeUpMode.SINGLE ? 0u : 1u);
            // Sensitivity mode is 0 for BY_SENSITIVITY and 1 for any other PAL type.
            config.Set(TpSensitivityMode, _body.PalType == TouchPalType.BY_SENSITIVITY ? 0u : 1u);


            // GPROPT, D1310VER, CAL_TIMES_SEL and CAL_FIX_TIMES are always written as 0 and do not
            // depend on the body.
            config.Set(GrpOptRegister, 0);

            // Starts at the NoBigC code 3. Only the BigC and GroupBigC options replace it, with 0
            // and 1.
            uint bigCValue = 3;
            if (_body.BigCOption == BigCOption.BigC)
            {
                bigCValue = 0;
            }

            if (_body.BigCOption == BigCOption.GroupBigC)
            {
                bigCValue = 1;
            }
            config.Set(BigCRegister, bigCValue);

            // The field is inverted: an enabled TpNoScan option writes 0.
            config.Set(TpNoScanOption, _body.TpNoScanOption == OptionSwitch.ENABLE ? 0u : 1u); 

            config.Set(D1310VerRegister, 0);

            config.Set(CalTimesSelRegister, FollowTimesOption);

            config.Set(CalaFixTimesRegister, 0);

            // Because of the inverted encoding, ENABLE writes 0 and any other setting writes 1.
            config.Set(TouchHysteresisEnableRegister, _body.TouchHysteresisEnable == OptionSwitch.ENABLE ? HysteresisEnable : HysteresisDisable);


            // Large hysteresis writes 0, and any other mode writes 1.
            config.Set(TouchHysteresisModeRegister, _body.TouchHysteresisMode == TouchHysteresisMode.Large ? HysteresisLarge : HysteresisSmall);

            // Each false entry sets its bit, and each true entry marks the chip as using constant
            // current. For example, {true, false, true, false} gives bits 1 and 3, i.e. 0b1010 =
            // 10, with isUsingCcrbg true. A null array writes 0xF, meaning no line is
            // constant-drive.
            if (_body.IsPexConstDrive != null)
            {
                uint peDrive = 0;
                for (int i = 0; i < _body.IsPexConstDrive.Length; i++)
                {
                    if (!_body.IsPexConstDrive[i])
                    {
                        peDrive |= (uint)(1 << i);
                    }
                    else
                    {
                        isUsingCcrbg = true;
                    }
                }
                config.Set(PeDriveRegister, peDrive);
            }
            else
            {
                config.Set(PeDriveRegister, 0xF);
            }
           

            // NY9T001A keeps the frame-rate field at 0 and encodes its choice in the LED/FAN bit:
            // KHz66 gives Fan (0) and anything else gives Led (1). Other chips choose 4096 Hz (0)
            // or 128 Hz (1), and their LED/FAN bit is always 1.
            if (_body.Id == MaskRomId.NY9T001A)
            {
                config.Set(PwmFrameRateRegister, 0);
                config.Set(LedFanSelectRegister, _body.PwmIoFrameRate == PwmIoFrameRate.KHz66 ? Fan : Led);
            }
            else
            {
                config.Set(PwmFrameRateRegister, _body.PwmIoFrameRate == PwmIoFrameRate.Hz4096 ? Hz4096 : Hz128);
                // reset bit value for other IC
                config.Set(LedFanSelectRegister, 0x1);
            }
            // This must follow both the pin walk and the PE loop, since either can set
            // isUsingCcrbg. Using constant current writes 0, otherwise 1.
            config.Set(Opccb, isUsingCcrbg ? UsingCc : UsingNormal);
            return config.ToBytes();
        }

        


        /// <summary>
        /// Decodes the block into _body, overwriting its options and pin settings, and throws
        /// ArgumentException naming the field when a value has no mapping. ROMS, KFS, OMPGSEL, LVR
        /// level and the fixed-zero fields are not read. The chip id, and the pin list with its
        /// order, must already match the block, because slots are assigned by walking _body.Pins
        /// just as Convert did.
        /// </summary>
        public IMaskRom ConvertBack(byte[] block, int index)
        {
            // config reads fields from block starting at index, and every Get below goes through
            // it.
            var config = new RegisterHelper(block, index, 31, true);

            /* NY Communication Module */
            switch (config.Get(Vdd))
            {
                case Vdd30:
                    _body.VDD = VddVoltage.V3_0;
                    break;

                case Vdd45:
                    _body.VDD = VddVoltage.V4_5;
                    break;

                default:
                    throw new ArgumentException("VDD");
            }
            // OnePage and TwoPage are used here only as the values 0 and 1. For BT1S, 0 means 1 ms
            // and 1 means 4 ms; for BT2S, 0 means 500 ms and 1 means 4 s.
            switch (config.Get(Bt1S))
            {
                case OnePage:
                    _body.BaseTime1 = TimeBase.Ms1;
                    break;

                case TwoPage:
                    _body.BaseTime1 = TimeBase.Ms4;
                    break;

                default:
                    throw new ArgumentException("Base Time 1");
            }

            switch (config.Get(Bt2S))
            {
                case OnePage:
                    _body.BaseTime2 = TimeBase.Ms500;
                    break;

                case TwoPage:
                    _body.BaseTime2 = TimeBase.S4;
                    break;

                default:
                    throw new ArgumentException("Base Time 2");
            }

            switch (config.Get(SysClock))
            {
                case SysClock200K:
                    _body.Clock = SystemClock.CLOCK_200KHZ;
                    break;

                case SysClock400K:
                    _body.Clock = SystemClock.CLOCK_400KHZ;
                    break;

                default:
                    throw new ArgumentException("System Clock");
            }

            // VersionD and UsingNormal serve as the values 0 and 1: 0 disables LVR and 1 enables
            // it.
            switch (config.Get(LvrEnable))
            {
                case VersionD:
                    _body.LVR = OptionSwitch.DISABLE;
                    break;

                case UsingNormal:
                    _body.LVR = OptionSwitch.ENABLE;
                    break;

                default:
                    throw new ArgumentException("LVR");
            }


            // Times4 is 0, so a 0 bit gives ScanDuty 1 and a 1 bit gives 2. Convert wrote 0 only
            // for ScanDuty 1, so a ScanDuty of 3 would come back as 2.
            _body.ScanDuty = config.Get(TpSampleTime) == Times4 ? 1 : 2;

            switch (config.Get(TpFrameRate))
            {
                case 0:
                    _body.FrameRate = TouchFrameRate.FRAME_SIZE_16MS;
                    break;

                case 1:
                    _body.FrameRate = TouchFrameRate.FRAME_SIZE_32MS;
                    break;

                default:
                    throw new ArgumentException("Touch Frame Rate");
            }

            // This reverses the debounce table in Convert: 2 gives one frame, 0 (Size4K) two
            // frames, 1 (Size8K) four frames and 3 six frames.
            switch (config.Get(TpDebounce))
            {
                case 2:
                    _body.FrameSize = 1;
                    break;

                
                case Size4K: 
                    _body.FrameSize = 2;
                    break;

                case Size8K: 
                    _body.FrameSize = 4;
                    break;
                  
                case Debounce6Frame:
                    _body.FrameSize = 6;
                    break;

                default:
                    throw new ArgumentException("Touch Debounce");
            }

            switch (config.Get(TpSlowGreenMode))
            {
                case Enable:
                    _body.SlowGreenMode = OptionSwitch.ENABLE;
                    break;

                case Disable:
                    _body.SlowGreenMode = OptionSwitch.DISABLE;
                    break;

                default:
                    throw new ArgumentException("Touch Slow-Green Mode");
            }

            switch (config.Get(TpDetection))
            {
                case DetectionMultiKey:
                    _body.ScanMode = TouchDetectMode.MULTIPLE_KEY;
                    break;

                case DetectionSingleKey:
                    _body.ScanMode = TouchDetectMode.SINGLE_KEY;
                    break;

                default:
                    throw new ArgumentException("Touch Detection");
            }

            switch (config.Get(TpWakeup))
            {
                case WakeupPa0:
                    _body.WakeUpMode = TouchWakeUpMode.SINGLE;
                    break;

                case WakeupAnyKey:
                    _body.WakeUpMode = TouchWakeUpMode.ANY;
                    break;

                default:
                    throw new ArgumentException("Touch Wakeup");
            }

            switch (config.Get(TpSensitivityMode))
            {
                case 0:
                    _body.PalType = TouchPalType.BY_SENSITIVITY;
                    break;

                case 1:
                    _body.PalType = TouchPalType.BY_REFERENCE;
                    break;

                default:
                    throw new ArgumentException("Touch Sensitivity Mode");
            }

            // The codes follow Convert's choice: 3 is none, 0 is BigC and 1 is group BigC. Code 2
            // throws.
            switch (config.Get(BigCRegister))
            {
                case NoBigC:
                    _body.BigCOption = BigCOption.NoBigC;
                    break;

                case BigC:
                    _body.BigCOption = BigCOption.BigC;
                    break;

                case GroupBigC:
                    _body.BigCOption = BigCOption.GroupBigC;
                    break;

                default:
                    throw new System.ArgumentException("Big C Option");
            }

            switch (config.Get(TpNoScanOption))
            {
                case 0:
                    _body.TpNoScanOption = OptionSwitch.ENABLE;
                    break;

                case 1:
                    _body.TpNoScanOption = OptionSwitch.DISABLE;
                    break;

                default:
                    throw new ArgumentException("Touch TpNoScan");
            }


            // Only the value 1 means disabled. Any other value is taken as enabled.
            var hysteresisEnable = config.Get(TouchHysteresisEnableRegister);
            _body.TouchHysteresisEnable = hysteresisEnable == HysteresisDisable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;

            var hysteresisMode = config.Get(TouchHysteresisModeRegister);
            _body.TouchHysteresisMode = hysteresisMode == HysteresisLarge ? TouchHysteresisMode.Large : TouchHysteresisMode.Small;

            // A clear bit i means line i is constant-drive. For example, a field of 10 (0b1010)
            // gives {true, false, true, false}. Exactly four entries are always produced, whatever
            // length the body's array had before.
            var peDrive = config.Get(PeDriveRegister);
            bool[] isPeConstDrive = new bool[4];
            for (int i = 0; i < 4; i++)
            {
                var value = peDrive & (1 << i);
                isPeConstDrive[i] = value != (1 << i);
            }
            _body.IsPexConstDrive = isPeConstDrive;

            // For NY9T001A only the LED/FAN bit is read: Fan (0) gives KHz66 and any other value
            // gives Hz4096. Other chips read the frame-rate bit, where 0 gives Hz4096.
            if (_body.Id == MaskRomId.NY9T001A)
            {
                var ledSelect = config.Get(LedFanSelectRegister);
                _body.PwmIoFrameRate = ledSelect == Fan ? PwmIoFrameRate.KHz66 : PwmIoFrameRate.Hz4096;
            }
            else
            {
                var pwmFrameRate = config.Get(PwmFrameRateRegister);
                _body.PwmIoFrameRate = pwmFrameRate == Hz4096 ? PwmIoFrameRate.Hz4096 : PwmIoFrameRate.Hz128;
            }
          
            // The normal template is reset to 32 so that the first non-touch pin reads slot 32,
            // mirroring Convert. Padded slots are never read.
            foreach (var item in NormalIoRegisters)
            {
                item.Address = 32;
            }

            for (int i = 0; i < _body.Pins.Count; i++)
            {
                if (_body.Pins[i] is NY9TMicronPin pin
                    && !pin.Supports(MicronPinFunction.TOUCH_INPUT))
                {
                    switch (config.Get(NormalIoRegisters[0]))
                    {
                        case BiDirectionIo:
                            pin.PinType = MicronPinType.BIDIR;
                            break;

                        case ResetIo:
                            pin.PinType = MicronPinType.RESET;
                            break;

                        case PwmIo:
                            pin.PinType = MicronPinType.PWM_OUTPUT;
                            break;

                        default:
                            throw new ArgumentException("IO Option");
                    }

                    switch (config.Get(NormalIoRegisters[1]))
                    {
                        case WeakResistor:
                            pin.InputType = MicronPinInputType.PULL_DOWN_WEAK;
                            break;

                        case StrongResistor:
                            pin.InputType = MicronPinInputType.PULL_DOWN_STRONG;
                            break;

                        case Floating:
                            pin.InputType = MicronPinInputType.FLOATING;
                            break;

                        default:
                            throw new ArgumentException("Pull-Low Resistor");
                    }

                    switch (config.Get(NormalIoRegisters[2]))
                    {
                        case OpenDrain:
                            pin.OutputMode = MicronPinOutputMode.OPEN_DRAIN;
                            break;

                        case Cmos:
                            pin.OutputMode = MicronPinOutputMode.CMOS;
                            break;

                        default:
                            throw new ArgumentException("Output Type");
                    }

                    // c picks the sink family and ma the current code, and 3 maps to the
                    // unsuffixed type. For example, c = 1 and ma = 2 give LARGE_SINK_83. A c of
                    // neither 0 nor 1 gives NORMAL.
                    var c = config.Get(NormalIoRegisters[3]);
                    var ma = config.Get(NormalIoRegisters[4]);
                    if (c == ConstantSink)
                    {
                        if (ma == 3)
                        {
                            pin.OutputType = MicronPinOutputType.CONST_SINK;
                        }
                        else if (ma == 2)
                        {
                            pin.OutputType = MicronPinOutputType.CONST_SINK_83;
                        }
                        else if (ma == 1)
                        {
                            pin.OutputType = MicronPinOutputType.CONST_SINK_50;
                        }
                        else if (ma == 0)
                        {
                            pin.OutputType = MicronPinOutputType.CONST_SINK_33;
                        }
                        else
                        {
                            throw new ArgumentException("Sink Type");
                        }
                    }
                    else if (c == LargeSink)
                    {
                        if (ma == 3)
                        {
                            pin.OutputType = MicronPinOutputType.LARGE_SINK;
                        }
                        else if (ma == 2)
                        {
                            pin.OutputType = MicronPinOutputType.LARGE_SINK_83;
                        }
                        else if (ma == 1)
                        {
                            pin.OutputType = MicronPinOutputType.LARGE_SINK_50;
                        }
                        else if (ma == 0)
                        {
                            pin.OutputType = MicronPinOutputType.LARGE_SINK_33;
                        }
                        else
                        {
                            throw new ArgumentException("Sink Type");
                        }
                    }
                    else
                    {
                        pin.OutputType = MicronPinOutputType.NORMAL;
                    }


                    switch (config.Get(NormalIoRegisters[5]))
                    {
                        case PwmSink:
                            pin.ConnectType = PinConnectType.SINK;
                            break;

                        case PwmDrive:
                            pin.ConnectType = PinConnectType.DRIVE;
                            break;

                        default:
                            throw new ArgumentException("PWM Sink/Drive");
                    }
                    // The Normal Sink Flag is read whether or not Convert wrote it. Only the value
                    // 1 sets IsNormalSink.
                    var extFlag = config.Get(NormalIoRegisters[7]);
                    pin.IsNormalSink = extFlag == 1;


                    // The template advances one slot per decoded pin, exactly as in Convert, so
                    // the pin order must match.
                    foreach (var item in NormalIoRegisters)
                    {
                        item.Address += 1;
                    }
                }
            }

            // The touch template restarts at 63, so the touch pins are decoded in list order from
            // the first touch slot.
            foreach (var item in TouchIoRegisters)
            {
                item.Address = 63;
            }
            for (int i = 0; i < _body.Pins.Count; i++)
            {
                if (_body.Pins[i] is NY9TMicronPin pin
                    && pin.Supports(MicronPinFunction.TOUCH_INPUT))
                {
                    // Code 1 means touch input, and any other code means bidirectional.
                    if (config.Get(TouchIoRegisters[0]) == TouchIo)
                    {
                        pin.PinType = MicronPinType.TOUCH_INPUT;
                    }
                    else
                    {
                        pin.PinType = MicronPinType.BIDIR;
                    }

                    // The PAD ON/OFF field (index 2) is not read back. Only the IO option, output
                    // type, pull-low and enlarge fields are.
                    switch (config.Get(TouchIoRegisters[1]))
                    {
                        case OpenDrain:
                            pin.OutputMode = MicronPinOutputMode.OPEN_DRAIN;
                            break;

                        case Cmos:
                            pin.OutputMode = MicronPinOutputMode.CMOS;
                            break;

                        default:
                            throw new ArgumentException("Output Type");
                    }

                    switch (config.Get(TouchIoRegisters[3]))
                    {
                        case WeakResistor:
                            pin.InputType = MicronPinInputType.PULL_DOWN_WEAK;
                            break;

                        case StrongResistor:
                            pin.InputType = MicronPinInputType.PULL_DOWN_STRONG;
                            break;

                        case Floating:
                            pin.InputType = MicronPinInputType.FLOATING;
                            break;

                        default:
                            throw new ArgumentException("Pull-Low Resistor");
                    }

                    // This is the inverse of the enlarge mapping in Convert. Code 1 has no factor
                    // and throws.
                    switch (config.Get(TouchIoRegisters[4]))
                    {
                       
                        case 3:
                            pin.EnlargeMode = TouchKeyScanTimeFactor.Times1;
                            break;

                        case 2:
                            pin.EnlargeMode = TouchKeyScanTimeFactor.Times2;
                            break;

                        case 0:
                            pin.EnlargeMode = TouchKeyScanTimeFactor.Times4;
                            break;

                        default:
                            throw new ArgumentException("Enlarge Mode");
                    }
                    foreach (var item in TouchIoRegisters)
                    {
                        item.Address += 1;
                    }
                }
            }


            // This is the same object given to the constructor, now holding the decoded options
            // and pins.
            return _body;
        }

       

        

    }
}
