/*
 * Translates a TELTENIXMaskRom's pin list and option properties to and from a packed configuration
 * image. Convert walks the pins twice. The first pass builds per-port enable masks, half-port
 * pull-low bits and a buzzer flag. The last pass builds per-pin PA pull-low strength and the PB
 * and PC io-or-segment bits, and between the two every other field is written through one
 * RegisterHelper, many values coming from small per-part helpers keyed on Id. ConvertBack reads
 * many of the same fields from a byte array into the instance given to the constructor and returns
 * it, and Convert itself changes that instance for NY8LP11A by forcing its fast clock to 4 MHz.
 */
using System;
using System.ComponentModel;
using System.Linq;

// ReSharper disable InconsistentNaming

namespace Quaneno.Core
{
    /// <summary>
    /// Maps the option settings held by one TELTENIXMaskRom to the configuration block at addresses 768
    /// to 811, and reads such a block back into that same instance. Several registers share a byte
    /// and even overlap in bits, so the order of the Set calls in Convert matters.
    /// </summary>
    internal class TELTENIXConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// The one instance both directions use: Convert reads it, and ConvertBack overwrites its
        /// properties in place and returns it.
        /// </summary>
        private readonly TELTENIXMaskRom _telteNixMask;
        private const uint Enable = 1;
        private const uint Disable = 0;
        /// <summary>
        /// The NFC bit is active low: 0 enables NFC and 1 disables it, the reverse of Enable and
        /// Disable above.
        /// </summary>
        private const uint NFCEnable = 0;
        private const uint NFCDisable = 1;
        private const uint FourBitControl = 1;
        private const uint TwoBitControl = 2;
        private const uint PortWakeupEnable = 3;
        /// <summary>
        /// One bit per half-port in byte 773 and one per pin in the PA strength byte: 1 for strong
        /// pull-low, 0 for weak.
        /// </summary>
        private const uint PullLowStrong = 1;
        private const uint PullLowWeak = 0;


        /// <summary>
        /// Codes for the five-bit IR TM field in byte 774, written when the fast clock is not 500
        /// kHz; ConvertBack maps each code back to its frequency.
        /// </summary>
        private const uint FQ_32_26 = 30;
        private const uint FQ_35_71 = 27;
        private const uint FQ_37_04 = 26;
        private const uint FQ_38_46 = 25;
        private const uint FQ_40 = 24;
        private const uint FQ_41_67 = 23;
        private const uint FQ_43_48 = 22;
        private const uint FQ_45_46 = 21;
        private const uint FQ_55_56 = 17;
        private const uint FQ_125 = 7;

        /// <summary>
        /// Codes used instead of the set above when the fast clock is 500 kHz. FQ_31_25_500K has
        /// the same value, 7, as FQ_125, so ConvertBack tells the two apart by the fast clock it
        /// has already decoded.
        /// </summary>
        private const uint FQ_31_25_500K = 7;
        private const uint FQ_35_71_500K = 6;
        private const uint FQ_41_67_500K = 5;
        private const uint FQ_125_500K = 1;

        /// <summary>
        /// IR carrier level bit at 774 bit 5; ConvertBack treats 0 as LOW and anything else as
        /// HIGH.
        /// </summary>
        private const uint IrCarrierHigh = 1;
        private const uint IrCarrierLow = 0;
        /// <summary>
        /// External interrupt and reset input codes for the two-bit fields in 775; the disabled
        /// code is Disable (0), so the four codes fill 0 to 3.
        /// </summary>
        private const uint FloatingInput = 1;
        private const uint WeakPullLowInput = 2;
        private const uint StrongPullLowInput = 3;
        /// <summary>
        /// Key strobe input port codes 4 to 7 for PA to PD; any other value, including 0, reads
        /// back as no port.
        /// </summary>
        private const uint KeyStrobePortA = 4;
        private const uint KeyStrobePortB = 5;
        private const uint KeyStrobePortC = 6;
        private const uint KeyStrobePortD = 7;
        /// <summary>
        /// Per-entry bit in the key strobe byte at 776: 1 for an entry of type Pin, 0 otherwise.
        /// </summary>
        private const uint KeyStrobeInputKey = 0;
        private const uint KeyStrobeInputPin = 1;

        /// <summary>
        /// Written to reserved or cleared fields.
        /// </summary>
        private const uint Zero = 0;
        /// <summary>
        /// GetBuzzerToneMixingRate returns BuzzerToneMixingRateOsc (1) for the two-bit field at 778
        /// bit 4.
        /// </summary>
        private const uint BuzzerToneMixingRateBt7 = 0;
        private const uint BuzzerToneMixingRateOsc = 1;
        private const uint BuzzerToneMixingRateBt8 = 3;
        /// <summary>
        /// The first three constants share numbers with the ones after them; Convert writes the
        /// less-than-32K field with the literals 1 to 3 and the main ROM size field only with Zero
        /// or RomSize128K.
        /// </summary>
        private const uint RomSize4K = 0;
        private const uint RomSize8K = 1;
        private const uint RomSize16K = 2;
        private const uint RomSize32K = 0;
        private const uint RomSize64K = 1;
        private const uint RomSize96K = 2;
        private const uint RomSize128K = 3;
        private const uint RomSize192K = 4;
        private const uint RomSize256K = 5;
        private const uint RomSize512K = 6;
        private const uint RomSize1M = 7;
        /// <summary>
        /// Three-bit SRAM size codes whose names follow code times 64 bytes, so RamSize320B is 5.
        /// </summary>
        private const uint RamSize0B = 0;
        private const uint RamSize64B = 1;
        private const uint RamSize128B = 2;
        private const uint RamSize192B = 3;
        private const uint RamSize256B = 4;
        private const uint RamSize320B = 5;
        private const uint RamSize384B = 6;
        private const uint RamSize448B = 7;
        /// <summary>
        /// LCD RAM size codes are not in size order: LcdRam96B is 7 while 5 and 6 have no name
        /// here.
        /// </summary>
        private const uint LcdRam8B = 0;
        private const uint LcdRam12B = 1;
        private const uint LcdRam40B = 2;
        private const uint LcdRam60B = 3;
        private const uint LcdRam84B = 4;
        private const uint LcdRam96B = 7;
        private const uint A0 = 0;
        private const uint A1 = 1;
        private const uint A2 = 2;
        private const uint A3 = 3;
        private const uint A4 = 4;
        /// <summary>
        /// BuiltIn (1) is also the crystal type code that ConvertBack reads as an 18 pF built-in
        /// capacitor.
        /// </summary>
        private const uint BuiltIn = 1;
        private const uint Outside = 0;
        private const uint LargeDriving = 1;
        private const uint NormalDriving = 0;
        private const uint V1 = 0;
        private const uint V2 = 1;
        private const uint V3 = 2;
        /// <summary>
        /// Slow clock bit at 783 bit 0: 1 selects the internal oscillator, 0 the crystal.
        /// </summary>
        private const uint Iosc32K = 1;
        private const uint Xtal32K = 0;
        /// <summary>
        /// Two-bit fast clock codes 0 to 3 in clock order; ConvertBack reads any code other than 1
        /// to 3 as 500 kHz.
        /// </summary>
        private const uint Iosc500K = 0;
        private const uint Iosc2M = 1;
        private const uint Iosc4M = 2;
        private const uint Iosc8M = 3;
        /// <summary>
        /// OriginalSet (0) is written to both the crystal capacitor bit and the software-trim bit.
        /// </summary>
        private const uint OriginalSet = 0;
        private const uint LeftUpPmos = 1;
        private const uint RightUpPmos = 2;
        private const uint LeftDownNmos = 4;
        private const uint RightDownNmos = 8;
        private const uint R2R = 1;
        private const uint Capacitor = 0;
        /// <summary>
        /// PWM type codes; GetPwmType uses only Pwm21 and Pwm32.
        /// </summary>
        private const uint Pwm21 = 0;
        private const uint Pwm42 = 1;
        private const uint Pwm32 = 2;
        private const uint Pwm43 = 3;
        /// <summary>
        /// Three-bit voice output type codes chosen by GetVoiceOutputType.
        /// </summary>
        private const uint NoPwmDac = 0;
        private const uint DacOnly = 1;
        private const uint PwmOnly = 2;
        private const uint AutoDetect = 3;
        private const uint BuzzerOnly = 4;
        private const uint Internal = 1;
        private const uint External = 0;
        /// <summary>
        /// LCD power source codes for the two-bit field at 788 bit 5; External (0) is used whenever
        /// an LED is enabled.
        /// </summary>
        private const uint ExternalPower = 1;
        private const uint ChargePump = 2;
        private const uint RBias = 3;
        /// <summary>
        /// LCD bias codes: bias 2, 3 and 4 encode as 0, 1 and 3. Convert also reuses these numbers
        /// for the crystal type field.
        /// </summary>
        private const uint Bias12 = 0;
        private const uint Bias13 = 1;
        private const uint Bias14 = 3;
        /// <summary>
        /// LCD voltage codes 0 to 3 for the two-bit field at 789 bit 6.
        /// </summary>
        private const uint V1X = 0;
        private const uint V2X = 1;
        private const uint V3X = 2;
        private const uint RBiasMode = 2;
        private const uint VLcd = 3;
        /// <summary>
        /// LED configuration bit at 790 bit 6: 1 for DRIVE, 0 for SINK.
        /// </summary>
        private const uint Drvie = 1;
        private const uint Sink = 0;
        /// <summary>
        /// WDT clock source codes; Convert always writes WdtClockRt12 (0).
        /// </summary>
        private const uint WdtClockRt12 = 0;
        private const uint WdtClockRt10 = 1;
        private const uint WdtClockRt8 = 2;
        private const uint WdtClockRt6 = 3;

        /// <summary>
        /// Voltage bias sample frequency and width codes for 791 bits 4 and 6. Convert always
        /// writes the 0 codes, while ConvertBack decodes all four of each.
        /// </summary>
        private const uint VoltageBiasFreq256 = 0;
        private const uint VoltageBiasFreq128 = 1;
        private const uint VoltageBiasFreq64 = 2;
        private const uint VoltageBiasFreq32 = 3;
        private const uint VoltageBiasWidth60 = 0;
        private const uint VoltageBiasWidth120 = 1;
        private const uint VoltageBiasWidth240 = 2;
        private const uint VoltageBiasWidth480 = 3;

        /// <summary>
        /// Four-bit LVR level codes with 8 to 11 unnamed; GetLvrVoltage picks from LvrVoltage10,
        /// LvrVoltage19, LvrVoltage22 and LvrVoltage23.
        /// </summary>
        private const uint LvrVoltage08 = 0;
        private const uint LvrVoltage09 = 1;
        private const uint LvrVoltage10 = 2;
        private const uint LvrVoltage11 = 3;
        private const uint LvrVoltage16 = 4;
        private const uint LvrVoltage18 = 5;
        private const uint LvrVoltage19 = 6;
        private const uint LvrVoltage20 = 7;
        private const uint LvrVoltage21 = 12;
        private const uint LvrVoltage22 = 13;
        private const uint LvrVoltage23 = 14;
        private const uint LvrVoltage24 = 15;

        /// <summary>
        /// Bandgap type bit; Convert always writes Normal.
        /// </summary>
        private const uint LowVoltage = 1;
        private const uint Normal = 0;

        /// <summary>
        /// VDD bit at 793 bit 0: 1 for a 3.0 V setting, 0 otherwise, so Vdd45 and Vdd15 share the 0
        /// code.
        /// </summary>
        private const uint Vdd30 = 1;
        private const uint Vdd45 = 0;
        private const uint Vdd15 = 0;

        /// <summary>
        /// Pin mode bits in 806 and 809: 1 keeps the pin as I/O, 0 gives it to an LCD segment.
        /// NY8LP10B reverses this on port C.
        /// </summary>
        private const uint io = 1;
        private const uint seg = 0;

        /// <summary>
        /// Each Register takes the byte address in the block, the first bit and the bit count, then
        /// a display name. These four bytes hold one enable bit per pin, bit n for pin n of the
        /// port.
        /// </summary>
        private readonly Register _paEnable = new Register(768, 0, 8, "PAX Enable");
        private readonly Register _pbEnable = new Register(769, 0, 8, "PBX Enable");
        private readonly Register _pcEnable = new Register(770, 0, 8, "PCX Enable");
        private readonly Register _pdEnable = new Register(771, 0, 8, "PDX Enable");

        /// <summary>
        /// Four two-bit wakeup fields share byte 772, and Convert clears all of them.
        /// </summary>
        private readonly Register _paWakeup = new Register(772, 0, 2, "PA Wakeup");
        private readonly Register _pbWakeup = new Register(772, 2, 2, "PB Wakeup");
        private readonly Register _pcWakeup = new Register(772, 4, 2, "PC Wakeup");
        private readonly Register _pdWakeup = new Register(772, 6, 2, "PD Wakeup");

        /// <summary>
        /// One pull-low bit per half-port in byte 773: the low bit stands for pins 0 to 3 and the
        /// high bit for pins 4 to 7.
        /// </summary>
        private readonly Register _paLPullLowResistor = new Register(773, 0, 1, "PA[3:0] PL Resistor");
        private readonly Register _paHPullLowResistor = new Register(773, 1, 1, "PA[7:4] PL Resistor");
        private readonly Register _pbLPullLowResistor = new Register(773, 2, 1, "PB[3:0] PL Resistor");
        private readonly Register _pbHPullLowResistor = new Register(773, 3, 1, "PB[7:4] PL Resistor");
        private readonly Register _pcLPullLowResistor = new Register(773, 4, 1, "PC[3:0] PL Resistor");
        private readonly Register _pcHPullLowResistor = new Register(773, 5, 1, "PC[7:4] PL Resistor");
        private readonly Register _pdLPullLowResistor = new Register(773, 6, 1, "PD[3:0] PL Resistor");
        private readonly Register _pdHPullLowResistor = new Register(773, 7, 1, "PD[7:4] PL Resistor");
        /// <summary>
        /// Byte 774 holds the five-bit IR TM code in bits 0 to 4, the carrier level in bit 5 and
        /// the output enable in bit 6.
        /// </summary>
        private readonly Register _irTm = new Register(774, 0, 5, "IR TM");
        private readonly Register _irCarrier = new Register(774, 5, 1, "IR Carrier");
        private readonly Register _irOutputEnable = new Register(774, 6, 1, "IR Output Enable");
        /// <summary>
        /// Byte 775 packs the external interrupt type, external reset type, key strobe input port
        /// and key strobe wakeup into 2 + 2 + 3 + 1 bits.
        /// </summary>
        private readonly Register _extIntType = new Register(775, 0, 2, "EXT INT Type");
        private readonly Register _extRstType = new Register(775, 2, 2, "EXT RST Type");
        private readonly Register _keyStrobeInputPort = new Register(775, 4, 3, "Key Strobe Input Port");
        private readonly Register _keyStrobeWakeup = new Register(775, 7, 1, "Key Strobe Wakeup");

        /// <summary>
        /// Bit i is 1 when key strobe entry i is a Pin.
        /// </summary>
        private readonly Register _keyStrobeInputKey = new Register(776, 0, 8, "Key Strobe Input Key");

        /// <summary>
        /// Six-bit value from GetSegKsb.
        /// </summary>
        private readonly Register _segKsb = new Register(777, 0, 6, "KSB0 at SEGx");
        /// <summary>
        /// _buzzerCurrentControl covers bits 0 to 3 of 778, the same bits as the high and ultra
        /// driver flags, so Convert writes it first and the flags after it.
        /// </summary>
        private readonly Register _buzzerHighDriverEnable = new Register(778, 0, 1, "Buzzer High Driver Enable");
        private readonly Register _buzzerUltraDriverEnable = new Register(778, 1, 1, "Buzzer Ultra Driver Enable");
        private readonly Register _buzzerCurrentControl = new Register(778, 0, 4, "Buzzer Current Control");
        private readonly Register _buzzerToneMixingRate = new Register(778, 4, 2, "Buzzer Tone Mixing Rate");
        private readonly Register _buzzer2Sync = new Register(778, 7, 1, "Buzzer2 is Buzzer-/Buzzer+");

        /// <summary>
        /// Byte 779 bits 0 to 4 hold single-bit enables for bank auto-increase, EL back-light, RFC,
        /// SPI and RFC RT1.
        /// </summary>
        private readonly Register _bankRegisterAutoIncreaseEnable =
            new Register(779, 0, 1, "Bank Register auto-increase Enable");

        private readonly Register _elBackLightEnable = new Register(779, 1, 1, "EL back-light Enable");
        private readonly Register _rfcEnable = new Register(779, 2, 1, "RFC Enable");
        private readonly Register _spiEnable = new Register(779, 3, 1, "SPI Enable");
        private readonly Register _rfcRt1Enable = new Register(779, 4, 1, "RFC RT1 Enable");
        /// <summary>
        /// _dummyZero spans bits 5 to 7 and overlaps the NFC, NFC monitor and RFC high driver bits,
        /// so it has to be set before them or it would clear them.
        /// </summary>
        private readonly Register _dummyZero = new Register(779, 5, 3, "Dummy Zero");
        private readonly Register _nfcEnable = new Register(779, 5, 1, "NFC Enable");
        private readonly Register _nfcMonitorEnable = new Register(779, 6, 1, "NFC Monitor Enable");
        private readonly Register _rfcHighDriverEnable = new Register(779, 7, 1, "RFC High Driver Enable");
        /// <summary>
        /// ROM size uses two fields in 780: a three-bit code in bits 0 to 2 and a two-bit code in
        /// bits 3 and 4 for parts under 32 KB.
        /// </summary>
        private readonly Register _romSize = new Register(780, 0, 3, "ROM Size");
        private readonly Register _romSizeLessThan32K = new Register(780, 3, 2, "ROM Size less than 32KB");
        /// <summary>
        /// Byte 781 packs the SRAM size code in bits 0 to 2 and the LCD RAM size code in bits 3 to
        /// 5.
        /// </summary>
        private readonly Register _sramSize = new Register(781, 0, 3, "SRAM Size");
        private readonly Register _lcdRamSize = new Register(781, 3, 3, "LCD DPRAM Size");
        /// <summary>
        /// Byte 782 holds the four-bit IOSC32K type and the crystal capacitor, driving and two-bit
        /// type fields.
        /// </summary>
        private readonly Register _iosc32KType = new Register(782, 0, 4, "IOSC32K Type");
        private readonly Register _xtal32KCapacitor = new Register(782, 4, 1, "XTAL32K Capacitor");
        private readonly Register _xtal32KDriving = new Register(782, 5, 1, "XTAL32K Driving");
        private readonly Register _xtal32KType = new Register(782, 6, 2, "XTAL32K Type");
        /// <summary>
        /// Byte 783 holds the slow clock bit, the two-bit fast clock code, the trim bit and the
        /// four-bit IOSC8M type from GetIosc8MType.
        /// </summary>
        private readonly Register _slowClockSource = new Register(783, 0, 1, "Slow Clock Source");
        private readonly Register _fastClockSource = new Register(783, 1, 2, "Fast Clock Source");
        private readonly Register _softwareTrimIosc = new Register(783, 3, 1, "Software Time IOSC32K");
        private readonly Register _iosc8MType = new Register(783, 4, 4, "IOSC8M Type");
        /// <summary>
        /// Byte 784 holds the comparator offset, the ADC select bit, the two-bit channel count less
        /// one and the ADC enable in bit 7.
        /// </summary>
        private readonly Register _cmpOffsetAdjust = new Register(784, 0, 4, "CMP Offset Adjust");
        private readonly Register _adcSelectType = new Register(784, 4, 1, "ADC Select Type");
        private readonly Register _adcChannelNumber = new Register(784, 5, 2, "ADC Channel Number");
        private readonly Register _adcEnable = new Register(784, 7, 1, "ADC Enable");
        /// <summary>
        /// Byte 785 holds the four-bit DAC current from GetDacCurrentControl, the three-bit PWM
        /// current and the volume level bit.
        /// </summary>
        private readonly Register _dacCurrentControl = new Register(785, 0, 4, "DAC Current Control");
        private readonly Register _pwmCurrentControl = new Register(785, 4, 3, "PWM Current Control");
        private readonly Register _pwmDacVolLevel = new Register(785, 7, 1, "PWM/DAC VOL 16/8-level");
        /// <summary>
        /// Byte 786 holds the PWM type, the PWM and DAC volume enables, the carry bit and the
        /// three-bit voice output type.
        /// </summary>
        private readonly Register _pwmType = new Register(786, 0, 2, "PWM Type");
        private readonly Register _pwmVolEnable = new Register(786, 2, 1, "PWM VOL Enable");
        private readonly Register _dacVolEnable = new Register(786, 3, 1, "DAC VOL Enable");
        private readonly Register _pwmSingBitEnable = new Register(786, 4, 1, "PWM overflow with/without bit0 carry in");
        private readonly Register _voiceOutputType = new Register(786, 5, 3, "Voice Output Type");
        /// <summary>
        /// Byte 787 bits 0 to 4 hold the channel enables, the noise filter and the LCD clock bit,
        /// all five taken from part-list helpers.
        /// </summary>
        private readonly Register _ch0Enable = new Register(787, 0, 1, "CH0 Enable");
        private readonly Register _ch1Enable = new Register(787, 1, 1, "CH1 Enable");
        private readonly Register _ch2Enable = new Register(787, 2, 1, "CH2 Enable");
        private readonly Register _noiseFilterEnable = new Register(787, 3, 1, "Interpolation Noise Filter Enable");
        private readonly Register _lcdClockBit2KeepHigh = new Register(787, 4, 1, "LCD Clock bit2 keep high");
        /// <summary>
        /// Byte 788 holds the regulator and charge-pump control bits, the two-bit LCD power source
        /// and the LCD enable in bit 7.
        /// </summary>
        private readonly Register _regulatorType = new Register(788, 0, 1, "Regulator Type");
        private readonly Register _vregLevel = new Register(788, 1, 1, "VREG Level");
        private readonly Register _regulatorEnable = new Register(788, 2, 1, "Regulator Enable");
        private readonly Register _regOnOffRegisterEnable = new Register(788, 3, 1, "REG ON-OFF Register Enable");

        private readonly Register _chargePumpOnOffRegisterEnable =
            new Register(788, 4, 1, "Charge-Pump ON-OFF Register Enable");

        private readonly Register _lcdPower = new Register(788, 5, 2, "LCD Power");
        private readonly Register _lcdEnable = new Register(788, 7, 1, "LCD Enable");
        /// <summary>
        /// Byte 789 holds the duty less one in bits 0 to 3, the bias code in bits 4 and 5 and the
        /// voltage code in bits 6 and 7.
        /// </summary>
        private readonly Register _lcdDuty = new Register(789, 0, 4, "LCD Duty");
        private readonly Register _lcdBias = new Register(789, 4, 2, "LCD Bias");
        private readonly Register _lcdVoltage = new Register(789, 6, 2, "LCD Voltage");
        /// <summary>
        /// Byte 790 holds the six-bit highest SEG number from GetMaxSegmentNumber, the LED
        /// configuration and the LED enable.
        /// </summary>
        private readonly Register _segmentNumber = new Register(790, 0, 6, "The largest enabled SEG pad numbers");
        private readonly Register _ledConfiguration = new Register(790, 6, 1, "LED(COM/SEG) Configuration");
        private readonly Register _ledEnable = new Register(790, 7, 1, "LED Enable");
        /// <summary>
        /// Byte 791 holds the WDT clock and enable, the illegal address reset and the voltage bias
        /// sample codes.
        /// </summary>
        private readonly Register _wdtClockSource = new Register(791, 0, 2, "WDT Clock Source");
        private readonly Register _wdtEnable = new Register(791, 2, 1, "WDT Enable");
        private readonly Register _illegalAddrResetEnable = new Register(791, 3, 1, "Illegal Address Reset Enable");
        private readonly Register _voltageBiasSampleFreq = new Register(791, 4, 2, "Voltage Bias Sample Frequency");
        private readonly Register _voltageBiasSampleWidth = new Register(791, 6, 2, "Voltage Bias Sample Width");
        /// <summary>
        /// Byte 792 holds the four-bit LVR level, the LVR enable, the bandgap type and the two-bit
        /// _oporxe field.
        /// </summary>
        private readonly Register _lvrVoltage = new Register(792, 0, 4, "LVR Level");
        private readonly Register _lvrEnable = new Register(792, 4, 1, "LVR Enable");
        private readonly Register _bandgapType = new Register(792, 5, 1, "Bandgap Type");
        private readonly Register _oporxe = new Register(792, 6, 2, "Close POR @ Sleep Enable / Disable");
        /// <summary>
        /// Byte 793 bit 0 is the VDD bit. _dummyZero2 spans bits 1 to 7 and overlaps
        /// _slowModePRDBaseClock at bit 4, so Convert writes the dummy first.
        /// </summary>
        private readonly Register _vddVoltage = new Register(793, 0, 1, "VDD Voltage");
        private readonly Register _slowModePRDBaseClock = new Register(793, 4, 1, "Slow Mode PRD based on 4MHz or 32KHz");
        private readonly Register _dummyZero2 = new Register(793, 1, 7, "Dummy Zero 2");
        /// <summary>
        /// Eight tone bytes, four per tone, each packing four two-bit section patterns with the
        /// lowest-numbered section in bits 0 and 1.
        /// </summary>
        private readonly Register _toneZero4To1 = new Register(794, 0, 8, "Tone0 section 4 to section 1");
        private readonly Register _toneZero8To5 = new Register(795, 0, 8, "Tone0 section 8 to section 5");
        private readonly Register _toneZero12To9 = new Register(796, 0, 8, "Tone0 section 12 to section 9");
        private readonly Register _toneZero16To13 = new Register(797, 0, 8, "Tone0 section 16 to section 13");
        private readonly Register _toneOne4To1 = new Register(798, 0, 8, "Tone1 section 4 to section 1");
        private readonly Register _toneOne8To5 = new Register(799, 0, 8, "Tone1 section 8 to section 5");
        private readonly Register _toneOne12To9 = new Register(800, 0, 8, "Tone1 section 12 to section 9");
        private readonly Register _toneOne16To13 = new Register(801, 0, 8, "Tone1 section 16 to section 13");
        /// <summary>
        /// Two fixed bytes at 802 and 803; Convert writes the same constants for every part.
        /// </summary>
        private readonly Register _checkPassword0 = new Register(802, 0, 8, "Copy Option Check Password 0");
        private readonly Register _checkPassword1 = new Register(803, 0, 8, "Copy Option Check Password 1");
        /// <summary>
        /// Two-bit ROM IP option: 0 for TELTENIX020A, 2 for other parts.
        /// </summary>
        private readonly Register _romIpOption = new Register(804, 0, 2, "ROM IP Option");
        /// <summary>
        /// One pull-low strength bit per PA pin, bit n for pin n: 1 strong, 0 weak.
        /// </summary>
        private readonly Register _paPlStr = new Register(805, 0, 8, "PA Pull-Low Strength");
        /// <summary>
        /// PB pins 1 to 7 each have an io-or-segment bit in 806 at the bit of the same number; pin
        /// 0 has none.
        /// </summary>
        private readonly Register _pb1Seg0 = new Register(806, 1, 1, "PB1 or SEG0");
        private readonly Register _pb2Seg0 = new Register(806, 2, 1, "PB2 or SEG0");
        private readonly Register _pb3Seg1 = new Register(806, 3, 1, "PB3 or SEG1");
        private readonly Register _pb4Seg2 = new Register(806, 4, 1, "PB4 or SEG2");
        private readonly Register _pb5Seg3 = new Register(806, 5, 1, "PB5 or SEG3");
        private readonly Register _pb6Seg4 = new Register(806, 6, 1, "PB6 or SEG4");
        private readonly Register _pb7Seg5 = new Register(806, 7, 1, "PB7 or SEG5");
        /// <summary>
        /// PC pin n maps to bit n of 809. These registers are static so that the instance field
        /// initializer of pcSegRegGroup may refer to them, which C# does not allow for other
        /// instance fields.
        /// </summary>
        private static readonly Register _pc0Seg6 = new Register(809, 0, 1, "PC0 or SEG6");
        private static readonly Register _pc1Seg7 = new Register(809, 1, 1, "PC1 or SEG7");
        private static readonly Register _pc2Seg8 = new Register(809, 2, 1, "PC2 or SEG8");
        private static readonly Register _pc3Seg9 = new Register(809, 3, 1, "PC3 or SEG9");
        private static readonly Register _pc4Seg10 = new Register(809, 4, 1, "PC4 or SEG10");
        private static readonly Register _pc5Seg11 = new Register(809, 5, 1, "PC5 or SEG11");
        private static readonly Register _pc6Seg12 = new Register(809, 6, 1, "PC6 or SEG12");
        private static readonly Register _pc7Seg13 = new Register(809, 7, 1, "PC7 or SEG13");
        /// <summary>
        /// Indexed by a PC pin's Feet, so Feet must be 0 to 7 or the lookup throws
        /// IndexOutOfRangeException.
        /// </summary>
        private readonly Register[] pcSegRegGroup = new[]{_pc0Seg6,_pc1Seg7,_pc2Seg8,_pc3Seg9,_pc4Seg10,_pc5Seg11,_pc6Seg12,_pc7Seg13};

        /// <summary>
        /// PD pin n maps to bit n of 810.
        /// </summary>
        private static readonly Register _pd0Seg14 = new Register(810, 0, 1, "PD0 or SEG14");
        private static readonly Register _pd1Seg15 = new Register(810, 1, 1, "PD1 or SEG15");
        private static readonly Register _pd2Seg16 = new Register(810, 2, 1, "PD2 or SEG16");
        private static readonly Register _pd3Seg17 = new Register(810, 3, 1, "PD3 or SEG17");
        private static readonly Register _pd4Seg18 = new Register(810, 4, 1, "PD4 or SEG18");
        private static readonly Register _pd5Seg19 = new Register(810, 5, 1, "PD5 or SEG19");
        private static readonly Register _pd6Seg20 = new Register(810, 6, 1, "PD6 or SEG20");
        private static readonly Register _pd7Seg21 = new Register(810, 7, 1, "PD7 or SEG21");

        /// <summary>
        /// Bit 0 of 811 is 0 for NY8LP10B and 1 for every other part.
        /// </summary>
        private static readonly Register _8lp10AorB = new Register(811, 0, 1, "NY8LP10A or NY8LP10B");

        /// <summary>
        /// A null body and any other IMaskRom type both make the as-cast give null, so either
        /// throws ArgumentException; the cast instance is kept for both Convert and ConvertBack.
        /// </summary>
        public TELTENIXConfigBlockConverter(IMaskRom body)
        {
            _telteNixMask = body as TELTENIXMaskRom;
            if (_telteNixMask == null)
            {
                throw new ArgumentException("TelteNixConfigBlockConverter: not TELTENIX");
            }
        }

        /// <summary>
        /// Builds the image for addresses 768 to 811 from the held mask and returns rh.ToBytes().
        /// It throws InvalidEnumArgumentException for an unknown pin port, external input type, Id,
        /// fast clock, LCD bias or LCD voltage, and as a side effect it sets FastClockSource to 4
        /// MHz on NY8LP11A.
        /// </summary>
        public byte[] Convert()
        {
            var rh = new RegisterHelper(768, 811, 0xFF);
            // Becomes true when PB pin 0 is disabled; it later picks the buzzer drivers and the
            // voice output type.
            var hasBuzzerOut = false;

            // The four wakeup fields are always cleared.
            rh.Set(_paWakeup, Zero);
            rh.Set(_pbWakeup, Zero);
            rh.Set(_pcWakeup, Zero);
            rh.Set(_pdWakeup, Zero);
            // Masks and half-port flags are gathered from the whole pin list before they are
            // written, since each register is built from several pins.
            var paEnable = 0x00u;
            var pbEnable = 0x00u;
            var pcEnable = 0x00u;
            var pdEnable = 0x00u;
            var paLowPullLow = 0x00u;
            var paHighPullLow = 0x00u;
            var pbLowPullLow = 0x00u;
            var pbHighPullLow = 0x00u;
            var pcLowPullLow = 0x00u;
            var pcHighPullLow = 0x00u;
            var pdLowPullLow = 0x00u;
            var pdHighPullLow = 0x00u;
            // Pins that are not TELTENIXMicronPin are skipped. Each pin ORs its PinEnable value
            // into bit Feet of its port's mask, and ConvertBack reads that bit back as ENABLE when
            // it is 1.
            foreach (var item in _telteNixMask.Pins)
            {
                if (item is TELTENIXMicronPin pin)
                {
                    switch (pin.Port)
                    {
                        case MicronPort.PA:
                            paEnable |= (uint) pin.PinEnable << pin.Feet;
                            // Only the pins at Feet 0 and 4 set the low and high half-port
                            // pull-low bits, so the input types of pins 1 to 3 and 5 to 7 do not
                            // reach byte 773; any type other than strong pull-low gives 0.
                            var paHowPullLowStrong = pin.InputType == MicronPinInputType.PULL_DOWN_STRONG ? PullLowStrong : PullLowWeak;
                            if (pin.Feet == 0)
                            {
                                paLowPullLow = paHowPullLowStrong;
                            }
                            else if (pin.Feet == 4)
                            {
                                paHighPullLow = paHowPullLowStrong;
                            }

                            break;
                        case MicronPort.PB:
                            pbEnable |= (uint) pin.PinEnable << pin.Feet;
                            var pbPullLowStrong = pin.InputType == MicronPinInputType.PULL_DOWN_STRONG ? PullLowStrong : PullLowWeak;
                            if (pin.Feet == 0)
                            {
                                pbLowPullLow = pbPullLowStrong;
                                // A disabled PB pin 0 is what marks the part as using buzzer
                                // output.
                                if (pin.PinEnable == OptionSwitch.DISABLE)
                                {
                                    hasBuzzerOut = true;
                                }
                            }
                            else if (pin.Feet == 4)
                            {
                                pbHighPullLow = pbPullLowStrong;
                            }

                            break;
                        case MicronPort.PC:
                            pcEnable |= (uint) pin.PinEnable << pin.Feet;
                            var pcPullLowStrong = pin.InputType == MicronPinInputType.PULL_DOWN_STRONG ? PullLowStrong : PullLowWeak;
                            if (pin.Feet == 0)
                            {
                                pcLowPullLow = pcPullLowStrong;
                            }
                            else if (pin.Feet == 4)
                            {
                                pcHighPullLow = pcPullLowStrong;
                            }

                            break;
                        case MicronPort.PD:
                            pdEnable |= (uint) pin.PinEnable << pin.Feet;
                            var pdPullLowStrong = pin.InputType == MicronPinInputType.PULL_DOWN_STRONG ? PullLowStrong : PullLowWeak;
                            if (pin.Feet == 0)
                            {
                                pdLowPullLow = pdPullLowStrong;
                            }
                            else if (pin.Feet == 4)
                            {
                                pdHighPullLow = pdPullLowStrong;
                            }

                            break;
                        default:
                            // Any port other than PA to PD stops the whole conversion.
                            throw new InvalidEnumArgumentException("Pin");
                    }
                }
            }

            if (_telteNixMask.Id == MaskRomId.NY8LP11A)
            {
                // 0xF9 is 11111001 in binary, so this clears PB enable bits 1 and 2 for NY8LP11A
                // whatever those pins say; for example 0xFF becomes 0xF9.
                pbEnable &= 0xF9;
            }

            // Masks are written only after the pin loop, so each register gets the combined result
            // of all its pins.
            rh.Set(_paEnable, paEnable);
            rh.Set(_pbEnable, pbEnable);
            rh.Set(_pcEnable, pcEnable);
            rh.Set(_pdEnable, pdEnable);
            rh.Set(_paLPullLowResistor, paLowPullLow);
            rh.Set(_paHPullLowResistor, paHighPullLow);
            rh.Set(_pbLPullLowResistor, pbLowPullLow);
            rh.Set(_pbHPullLowResistor, pbHighPullLow);
            rh.Set(_pcLPullLowResistor, pcLowPullLow);
            rh.Set(_pcHPullLowResistor, pcHighPullLow);
            rh.Set(_pdLPullLowResistor, pdLowPullLow);
            rh.Set(_pdHPullLowResistor, pdHighPullLow);

            // Most frequencies have one code; 35.71, 41.67 and 125 switch to their 500K codes when
            // the fast clock is 500 kHz, and 31.25 always uses FQ_31_25_500K. This reads
            // FastClockSource before NY8LP11A is forced to 4 MHz below, and any frequency not
            // listed, 37.04 included, falls to FQ_37_04 (26).
            switch (_telteNixMask.IrFrequecy)
            {
                default:
                    rh.Set(_irTm, FQ_37_04);
                    break;
                case IrFreq.FREQ_31_25:
                    rh.Set(_irTm, FQ_31_25_500K);
                    break;
                case IrFreq.FREQ_32_26:
                    rh.Set(_irTm, FQ_32_26);
                    break;
                case IrFreq.FREQ_35_71:
                    rh.Set(_irTm, _telteNixMask.FastClockSource == SystemClock.CLOCK_500KHZ
                        ? FQ_35_71_500K
                        : FQ_35_71);
                    break;
                case IrFreq.FREQ_38_46:
                    rh.Set(_irTm, FQ_38_46);
                    break;
                case IrFreq.FREQ_40:
                    rh.Set(_irTm, FQ_40);
                    break;
                case IrFreq.FREQ_41_67:
                    rh.Set(_irTm, _telteNixMask.FastClockSource == SystemClock.CLOCK_500KHZ
                        ? FQ_41_67_500K
                        : FQ_41_67);
                    break;
                case IrFreq.FREQ_43_48:
                    rh.Set(_irTm, FQ_43_48);
                    break;
                case IrFreq.FREQ_45_46:
                    rh.Set(_irTm, FQ_45_46);
                    break;
                case IrFreq.FREQ_55_56:
                    rh.Set(_irTm, FQ_55_56);
                    break;
                case IrFreq.FREQ_125:
                    // FQ_125 and FQ_31_25_500K are both 7, so FREQ_125 at a clock other than 500
                    // kHz and FREQ_31_25 at any clock write the same code.
                    rh.Set(_irTm, _telteNixMask.FastClockSource == SystemClock.CLOCK_500KHZ
                        ? FQ_125_500K
                        : FQ_125);
                    break;
            }

            // Only LOW writes 0; any other carrier setting writes 1.
            rh.Set(_irCarrier, _telteNixMask.IrCarrier == IrCarry.LOW ? IrCarrierLow : IrCarrierHigh);
            rh.Set(_irOutputEnable, _telteNixMask.IrOutput == OptionSwitch.DISABLE ? Disable : Enable);
            // Exactly four input types are accepted: DISABLE writes 0, FLOATING 1, weak pull-low 2
            // and strong pull-low 3. Anything else throws with the field name.
            switch (_telteNixMask.ExtIntInput)
            {
                case MicronPinInputType.DISABLE:
                    rh.Set(_extIntType, Disable);
                    break;
                case MicronPinInputType.FLOATING:
                    rh.Set(_extIntType, FloatingInput);
                    break;
                case MicronPinInputType.PULL_DOWN_WEAK:
                    rh.Set(_extIntType, WeakPullLowInput);
                    break;
                case MicronPinInputType.PULL_DOWN_STRONG:
                    rh.Set(_extIntType, StrongPullLowInput);
                    break;
                default:
                    throw new InvalidEnumArgumentException(_extIntType.Name);
            }

            // Same four-way mapping as the interrupt field, for the reset field.
            switch (_telteNixMask.ExtRstInput)
            {
                case MicronPinInputType.DISABLE:
                    rh.Set(_extRstType, Disable);
                    break;
                case MicronPinInputType.FLOATING:
                    rh.Set(_extRstType, FloatingInput);
                    break;
                case MicronPinInputType.PULL_DOWN_WEAK:
                    rh.Set(_extRstType, WeakPullLowInput);
                    break;
                case MicronPinInputType.PULL_DOWN_STRONG:
                    rh.Set(_extRstType, StrongPullLowInput);
                    break;
                default:
                    throw new InvalidEnumArgumentException(_extRstType.Name);
            }

            // The port field is filled only when at least one key strobe entry is a Pin; otherwise
            // it is 0, which ConvertBack reads as no port.
            var hasInputKeyAtKeyStrobeType = false;
            for (var i = 0; i < _telteNixMask.KeyStrobeTypes.Count(); ++i)
            {
                if (_telteNixMask.KeyStrobeTypes[i] == KeyStrobeType.Pin)
                {
                    hasInputKeyAtKeyStrobeType = true;
                    break;
                }
            }

            // GetKeyStrobePortValue picks the port of the first pin that supports key strobe
            // output.
            rh.Set(_keyStrobeInputPort, hasInputKeyAtKeyStrobeType ? GetKeyStrobePortValue() : 0);
            rh.Set(_keyStrobeWakeup, 0);


            // Entry i sets bit i. For example, types Pin, Keypad, Pin give 1 | 0 << 1 | 1 << 2 =
            // 5. The field is eight bits wide, and ConvertBack always reads back eight entries.
            var keyStrobeTypeValue = 0u;
            for (var i = 0; i < _telteNixMask.KeyStrobeTypes.Count(); ++i)
            {
                var value = _telteNixMask.KeyStrobeTypes[i] == KeyStrobeType.Pin ? KeyStrobeInputPin : KeyStrobeInputKey;
                // On TELTENIX030A, entries past index 3 always encode as key, whatever was selected.
                if (_telteNixMask.Id == MaskRomId.TELTENIX030A && i > 3)
                {
                    value = KeyStrobeInputKey;
                }

                keyStrobeTypeValue |= value << i;
            }

            rh.Set(_keyStrobeInputKey, keyStrobeTypeValue);
            // GetSegKsb gives 0, 7, 10 or 22 depending on the part.
            rh.Set(_segKsb, GetSegKsb(_telteNixMask.Id));

            // Clears bits 0 to 3 of 778 first, because the driver bits set below lie inside that
            // range.
            rh.Set(_buzzerCurrentControl, Zero);

            // Driver bits are set only when hasBuzzerOut is true. NY8LP05A gets the high driver
            // alone, while NY8LP05B, NY8LP08A and NY8LP10B also get the ultra bit from
            // BuzzerUltraCurrent; otherwise both stay 0 from the clear above.
            if (new[] {MaskRomId.NY8LP05A}.Any(item => item == _telteNixMask.Id) && hasBuzzerOut)
            {
                rh.Set(_buzzerHighDriverEnable, Enable);
            }
            else if (new[] {MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10B}.Any(item => item == _telteNixMask.Id) &&
                     hasBuzzerOut)
            {
                rh.Set(_buzzerHighDriverEnable, Enable);
                rh.Set(_buzzerUltraDriverEnable, _telteNixMask.BuzzerUltraCurrent == SinkDriveCurrentType.ULTRA ? Enable : Disable);
            }

            rh.Set(_buzzerToneMixingRate, GetBuzzerToneMixingRate(_telteNixMask.Id));
            // The Buzzer2 bit is inverted, so SyncBuzzer2 ENABLE writes 0. Other parts never set
            // bit 7 of 778.
            if (new[] {MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10B}.Any(item => item == _telteNixMask.Id))
            {
                rh.Set(_buzzer2Sync, _telteNixMask.SyncBuzzer2 == OptionSwitch.ENABLE ? 0u : 1u);
            }

            // Bank auto-increase is always on.
            rh.Set(_bankRegisterAutoIncreaseEnable, Enable);
            rh.Set(_elBackLightEnable, GetElBackLightEnable());
            // Any RFC setting other than DISABLE counts as enabled.
            rh.Set(_rfcEnable, _telteNixMask.RfcEnable == OptionSwitch.DISABLE ? Disable : Enable);
            rh.Set(_spiEnable, GetSpiEnable());
            // Inverted: Rt1Enable ENABLE writes 0 and anything else writes 1; ConvertBack reverses
            // this.
            rh.Set(_rfcRt1Enable, _telteNixMask.Rt1Enable == OptionSwitch.ENABLE ? Disable : Enable);
            // Clears bits 5 to 7 of 779 before the NFC and RFC high driver bits are set inside
            // that range; the NFC monitor bit at 6 keeps this 0.
            rh.Set(_dummyZero, Zero);

            // The NFC bit is active low: NY8LP11A always gets 0 (enabled), whatever its NFCEnable
            // property says, and every other part gets 1.
            if (_telteNixMask.Id == MaskRomId.NY8LP11A)
            {
                rh.Set(_nfcEnable, NFCEnable);
            }
            else
            {
                rh.Set(_nfcEnable,1);
            }
            // RFC high driver is set only for the six listed parts with RFC enabled; otherwise bit
            // 7 stays 0 from _dummyZero.
            if (new[] {MaskRomId.NY8LP05A,MaskRomId.NY8LP05B,MaskRomId.NY8LP08A,MaskRomId.NY8LP10A,MaskRomId.NY8LP10B,MaskRomId.NY8LP11A}.Any(item => item == _telteNixMask.Id) && _telteNixMask.RfcEnable == OptionSwitch.ENABLE)
            {
                rh.Set(_rfcHighDriverEnable, Enable);
            }

            // Parts below 32 KB put their size in the two-bit _romSizeLessThan32K field with
            // _romSize at 0. TELTENIX050A uses only _romSize. Any other Id throws here, so the
            // switches after this point only ever see the listed parts.
            switch (_telteNixMask.Id)
            {
                case MaskRomId.NY8LP05A:
                case MaskRomId.NY8LP08A:
                case MaskRomId.NY8LP05B:
                    rh.Set(_romSize, Zero);
                    rh.Set(_romSizeLessThan32K, 1u);
                    break;
                case MaskRomId.NY8LP10A:
                case MaskRomId.NY8LP11A:
                case MaskRomId.NY8LP10B:
                    rh.Set(_romSize, Zero);
                    rh.Set(_romSizeLessThan32K, 2u);
                    break;
                case MaskRomId.TELTENIX020A:
                    rh.Set(_romSize, Zero);
                    rh.Set(_romSizeLessThan32K, 2u);
                    break;
                case MaskRomId.TELTENIX030A:
                    rh.Set(_romSize, Zero);
                    rh.Set(_romSizeLessThan32K, 3u);
                    break;
                case MaskRomId.TELTENIX050A:
                    rh.Set(_romSize, RomSize128K);
                    break;
                default:
                    throw new InvalidEnumArgumentException("Id");
            }

            switch (_telteNixMask.Id)
            {
                case MaskRomId.NY8LP05A:
                    rh.Set(_sramSize, RamSize64B);
                    rh.Set(_lcdRamSize, LcdRam8B);
                    break;
                case MaskRomId.NY8LP05B:
                    rh.Set(_sramSize, RamSize256B);
                    rh.Set(_lcdRamSize, LcdRam40B);
                    break;
                case MaskRomId.NY8LP08A:
                    rh.Set(_sramSize, RamSize128B);
                    rh.Set(_lcdRamSize, LcdRam12B);
                    break;
                case MaskRomId.NY8LP10B:
                    rh.Set(_sramSize, RamSize256B);
                    rh.Set(_lcdRamSize, LcdRam12B);
                    break;
                case MaskRomId.NY8LP10A:
                case MaskRomId.NY8LP11A:
                    rh.Set(_sramSize, RamSize128B);
                    rh.Set(_lcdRamSize, LcdRam40B);
                    break;
                case MaskRomId.TELTENIX020A:
                    rh.Set(_sramSize, RamSize128B);
                    rh.Set(_lcdRamSize, LcdRam40B);
                    break;
                case MaskRomId.TELTENIX030A:
                    rh.Set(_sramSize, RamSize128B);
                    rh.Set(_lcdRamSize, LcdRam60B);
                    break;
                case MaskRomId.TELTENIX050A:
                    rh.Set(_sramSize, RamSize320B);
                    rh.Set(_lcdRamSize, LcdRam96B);
                    break;
            }

            // Fixed crystal settings; the type starts at 2, and only NY8LP08A and NY8LP10B may
            // change it below.
            rh.Set(_iosc32KType, A0);
            rh.Set(_xtal32KCapacitor, OriginalSet);
            rh.Set(_xtal32KDriving, NormalDriving);
            rh.Set(_xtal32KType, 2u);

            // Maps the built-in capacitor to the two-bit type, using the bias constants only for
            // their numbers: Pf_0 gives 2, Pf_12 and Pf_16 give 0, Pf_14 gives 3, Pf_18 gives 1
            // and any other capacitor 0. ConvertBack reads 0 back as Pf_24.
            if (new[] {MaskRomId.NY8LP08A, MaskRomId.NY8LP10B}.Any(item => item == _telteNixMask.Id))
            {
                switch (_telteNixMask.BuildInCap)
                {
                    case ELxtBuildInCap.Pf_0:
                        rh.Set(_xtal32KType, 2u);
                        break;
                    case ELxtBuildInCap.Pf_12:
                        rh.Set(_xtal32KType, Outside);
                        break;
                    case ELxtBuildInCap.Pf_14:
                        rh.Set(_xtal32KType, Bias14);
                        break;
                    case ELxtBuildInCap.Pf_16:
                        rh.Set(_xtal32KType, Bias12);
                        break;
                    case ELxtBuildInCap.Pf_18:
                        rh.Set(_xtal32KType, Bias13);
                        break;
                    default:
                        rh.Set(_xtal32KType, Outside);
                        break;
                }
            }

            // Only Xtal selects the crystal code 0; any other source writes 1.
            rh.Set(_slowClockSource, _telteNixMask.SlowClockSource == SlowClockSource.Xtal ? Xtal32K : Iosc32K);
            // This changes the mask itself, not just the output, so after Convert the NY8LP11A
            // instance keeps 4 MHz. Everything from here on, GetLvrVoltage included, sees that
            // clock, while the IR code above did not.
            if (_telteNixMask.Id == MaskRomId.NY8LP11A)
            {
                _telteNixMask.FastClockSource = SystemClock.CLOCK_4MHZ;
            }

            // Clocks map to codes 0 to 3 in order from 500 kHz to 8 MHz; any other clock throws.
            switch (_telteNixMask.FastClockSource)
            {
                case SystemClock.CLOCK_500KHZ:
                    rh.Set(_fastClockSource, Iosc500K);
                    break;
                case SystemClock.CLOCK_2MHZ:
                    rh.Set(_fastClockSource, Iosc2M);
                    break;
                case SystemClock.CLOCK_4MHZ:
                    rh.Set(_fastClockSource, Iosc4M);
                    break;
                case SystemClock.CLOCK_8MHZ:
                    rh.Set(_fastClockSource, Iosc8M);
                    break;
                default:
                    throw new InvalidEnumArgumentException(_fastClockSource.Name);
            }

            rh.Set(_softwareTrimIosc, OriginalSet);
            // GetIosc8MType returns the constant 8 for the four-bit field.
            rh.Set(_iosc8MType, GetIosc8MType());
            rh.Set(_cmpOffsetAdjust, Zero);
            rh.Set(_adcSelectType, Zero);
            // The two-bit field stores the count less one, so 1 to 4 channels become 0 to 3 and
            // ConvertBack adds the one back; for example, 3 channels store 2.
            rh.Set(_adcChannelNumber, (uint) (_telteNixMask.AdcChannelNum - 1));
            rh.Set(_adcEnable, _telteNixMask.AdcEnable == OptionSwitch.ENABLE ? Enable : Disable);
            // DAC current is 10 for TELTENIX050A and 0 for other parts.
            rh.Set(_dacCurrentControl, GetDacCurrentControl(_telteNixMask.Id));
            rh.Set(_pwmCurrentControl, Zero);
            rh.Set(_pwmDacVolLevel, GetPwmDacVolLevel());
            rh.Set(_pwmType, GetPwmType(_telteNixMask.Id));
            rh.Set(_pwmVolEnable, GetPwmVolEnable(_telteNixMask.Id));
            rh.Set(_dacVolEnable, GetDacVolEnable());
            rh.Set(_pwmSingBitEnable, Zero);
            // hasBuzzerOut from the first pin loop decides between a buzzer or auto-detect code
            // and no output.
            rh.Set(_voiceOutputType, GetVoiceOutputType(_telteNixMask.Id, hasBuzzerOut));
            // The three channel enables and the noise filter all share one per-part value: off for
            // the P-series parts and TELTENIX020A, on for the others.
            rh.Set(_ch0Enable, GetChannelStatus(_telteNixMask.Id));
            rh.Set(_ch1Enable, GetChannelStatus(_telteNixMask.Id));
            rh.Set(_ch2Enable, GetChannelStatus(_telteNixMask.Id));
            rh.Set(_noiseFilterEnable, GetChannelStatus(_telteNixMask.Id));
            // The LCD clock bit is 1 for the P-series parts and TELTENIX020A and 0 otherwise.
            rh.Set(_lcdClockBit2KeepHigh, GetLcdClockBit2KeepHigh());
            rh.Set(_regulatorType, V2);
            rh.Set(_vregLevel, V1);
            // An enabled LED turns the regulator off even when RegulatorEnable is on.
            rh.Set(_regulatorEnable,
                _telteNixMask.RegulatorEnable == OptionSwitch.DISABLE || _telteNixMask.LedEnable == OptionSwitch.ENABLE
                    ? Disable
                    : Enable);
            rh.Set(_regOnOffRegisterEnable, Enable);
            rh.Set(_chargePumpOnOffRegisterEnable, Enable);

            // LED mode takes External (0) over everything; otherwise the charge-pump option picks
            // ChargePump (2) or RBias (3). ConvertBack treats every code except RBias as charge
            // pump on, so External reads back as ENABLE.
            rh.Set(_lcdPower, _telteNixMask.LedEnable == OptionSwitch.ENABLE
                ? External
                : _telteNixMask.VLcdSourceFromChargePump == OptionSwitch.ENABLE
                    ? ChargePump
                    : RBias);

            rh.Set(_lcdEnable, Enable);
            // Stores the duty less one in four bits, so duty 4 stores 3; ConvertBack adds one and
            // caps the result at 12.
            rh.Set(_lcdDuty, (uint) (_telteNixMask.LcdDuty - 1));
            // Only bias 2, 3 and 4 are valid and encode as 0, 1 and 3, so code 2 is never
            // produced.
            switch (_telteNixMask.LcdBias)
            {
                case 2:
                    rh.Set(_lcdBias, Bias12);
                    break;
                case 3:
                    rh.Set(_lcdBias, Bias13);
                    break;
                case 4:
                    rh.Set(_lcdBias, Bias14);
                    break;
                default:
                    throw new InvalidEnumArgumentException(_lcdBias.Name);
            }

            // This switch still checks LcdVoltageType and throws on an unknown value even when the
            // next step replaces its result.
            switch (_telteNixMask.LcdVoltageType)
            {
                case LcdVoltageType.V1X:
                    rh.Set(_lcdVoltage, V1X);
                    break;
                case LcdVoltageType.V2X:
                    rh.Set(_lcdVoltage, V2X);
                    break;
                case LcdVoltageType.V3X:
                    rh.Set(_lcdVoltage, V3X);
                    break;
                case LcdVoltageType.VLCD:
                    rh.Set(_lcdVoltage, VLcd);
                    break;
                default:
                    throw new InvalidEnumArgumentException(_lcdVoltage.Name);
            }

            // Without the charge pump the voltage code becomes V3X (2), replacing the switch
            // result; ConvertBack sets V1X for the same case.
            if (_telteNixMask.VLcdSourceFromChargePump == OptionSwitch.DISABLE)
            {
                rh.Set(_lcdVoltage, V3X);
            }

            // GetMaxSegmentNumber depends on both the Id and LcdDuty.
            rh.Set(_segmentNumber, GetMaxSegmentNumber(_telteNixMask.Id));
            rh.Set(_ledConfiguration, _telteNixMask.LedConfiguration == PinConnectType.DRIVE ? Drvie : Sink);
            rh.Set(_ledEnable, _telteNixMask.LedEnable == OptionSwitch.DISABLE ? Disable : Enable);
            // WDT clock source, voltage bias sample codes, LVR enable and bandgap type are fixed
            // values, not taken from the mask.
            rh.Set(_wdtClockSource, WdtClockRt12);
            rh.Set(_wdtEnable, _telteNixMask.WdtEnable == OptionSwitch.DISABLE ? Disable : Enable);
            // Illegal address reset is off only for TELTENIX030A.
            rh.Set(_illegalAddrResetEnable, GetIllegalAddrResetEnable());
            rh.Set(_voltageBiasSampleFreq, VoltageBiasFreq256);
            rh.Set(_voltageBiasSampleWidth, VoltageBiasWidth60);
            // GetLvrVoltage reads FastClockSource and VddVoltage, so it has to run after the
            // NY8LP11A clock override above.
            rh.Set(_lvrVoltage, GetLvrVoltage(_telteNixMask.Id));
            rh.Set(_lvrEnable, Enable);
            rh.Set(_bandgapType, Normal);
            // _oporxe is always 1.
            rh.Set(_oporxe, 1);
            // Only V3_0 writes 1; every other VDD setting writes 0.
            rh.Set(_vddVoltage, _telteNixMask.VddVoltage == VddVoltage.V3_0 ? Vdd30 : Vdd45);
            // Clears bits 1 to 7 of 793 before the slow-mode bit at 4 is set, so the order of
            // these two steps matters.
            rh.Set(_dummyZero2, Zero);
            // The slow-mode PRD bit follows VDD only for NY8LP05A, NY8LP05B and NY8LP08A; for
            // other parts it stays 0 from the clear.
            if (new[] {MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A}.Any(item =>
                item == _telteNixMask.Id))
            {
                rh.Set(_slowModePRDBaseClock, _telteNixMask.VddVoltage == VddVoltage.V3_0 ? 1u : 0u);
            }

            // Packs sections 0 to 3 of tone 0, two bits each, lowest section in the lowest bits;
            // patterns with values 1, 2, 3, 0 give 1 | 8 | 48 | 0 = 57. Each pattern value must
            // fit in two bits or it spills into the next section, and the array needs at least 16
            // entries or indexing throws.
            var tone0Sec0to3 = (uint) _telteNixMask.Tone0SectionPatterns[0] |
                               (uint) _telteNixMask.Tone0SectionPatterns[1] << 2 |
                               (uint) _telteNixMask.Tone0SectionPatterns[2] << 4 |
                               (uint) _telteNixMask.Tone0SectionPatterns[3] << 6;

            var tone0Sec4to7 = (uint) _telteNixMask.Tone0SectionPatterns[4] |
                               (uint) _telteNixMask.Tone0SectionPatterns[5] << 2 |
                               (uint) _telteNixMask.Tone0SectionPatterns[6] << 4 |
                               (uint) _telteNixMask.Tone0SectionPatterns[7] << 6;

            var tone0Sec8To11 = (uint) _telteNixMask.Tone0SectionPatterns[8] |
                                (uint) _telteNixMask.Tone0SectionPatterns[9] << 2 |
                                (uint) _telteNixMask.Tone0SectionPatterns[10] << 4 |
                                (uint) _telteNixMask.Tone0SectionPatterns[11] << 6;

            var tone0Sec12To15 = (uint) _telteNixMask.Tone0SectionPatterns[12] |
                                 (uint) _telteNixMask.Tone0SectionPatterns[13] << 2 |
                                 (uint) _telteNixMask.Tone0SectionPatterns[14] << 4 |
                                 (uint) _telteNixMask.Tone0SectionPatterns[15] << 6;
            rh.Set(_toneZero4To1, tone0Sec0to3);
            rh.Set(_toneZero8To5, tone0Sec4to7);
            rh.Set(_toneZero12To9, tone0Sec8To11);
            rh.Set(_toneZero16To13, tone0Sec12To15);

            // Tone 1 is packed the same way into the next four bytes.
            var tone1Sec0to3 = (uint) _telteNixMask.Tone1SectionPatterns[0] |
                               (uint) _telteNixMask.Tone1SectionPatterns[1] << 2 |
                               (uint) _telteNixMask.Tone1SectionPatterns[2] << 4 |
                               (uint) _telteNixMask.Tone1SectionPatterns[3] << 6;

            var tone1Sec4to7 = (uint) _telteNixMask.Tone1SectionPatterns[4] |
                               (uint) _telteNixMask.Tone1SectionPatterns[5] << 2 |
                               (uint) _telteNixMask.Tone1SectionPatterns[6] << 4 |
                               (uint) _telteNixMask.Tone1SectionPatterns[7] << 6;

            var tone1Sec8To11 = (uint) _telteNixMask.Tone1SectionPatterns[8] |
                                (uint) _telteNixMask.Tone1SectionPatterns[9] << 2 |
                                (uint) _telteNixMask.Tone1SectionPatterns[10] << 4 |
                                (uint) _telteNixMask.Tone1SectionPatterns[11] << 6;

            var tone1Sec12To15 = (uint) _telteNixMask.Tone1SectionPatterns[12] |
                                 (uint) _telteNixMask.Tone1SectionPatterns[13] << 2 |
                                 (uint) _telteNixMask.Tone1SectionPatterns[14] << 4 |
                                 (uint) _telteNixMask.Tone1SectionPatterns[15] << 6;

            rh.Set(_toneOne4To1, tone1Sec0to3);
            rh.Set(_toneOne8To5, tone1Sec4to7);
            rh.Set(_toneOne12To9, tone1Sec8To11);
            rh.Set(_toneOne16To13, tone1Sec12To15);
            // Fixed bytes at 802 and 803, the same for every part.
            rh.Set(_checkPassword0, 0x9A);
            rh.Set(_checkPassword1, 0x87);
            rh.Set(_romIpOption, _telteNixMask.Id == MaskRomId.TELTENIX020A ? 0u : 2u);

            // The second pass over the pins builds the per-pin PA pull-low strength byte and sets
            // the PB and PC io-or-segment bits, which depend on each pin's own PinEnable.
            var paPullLowStrength = 0u;
            foreach (var item in _telteNixMask.Pins)
            {
                if (item is TELTENIXMicronPin pin)
                {
                    if (pin.Port == MicronPort.PA)
                    {
                        // Unlike the half-port bits, every PA pin sets its own bit; strong
                        // pull-low at Feet 0 and 2 with the other pins weak gives binary 101 = 5.
                        paPullLowStrength |= (uint) ((pin.InputType == MicronPinInputType.PULL_DOWN_STRONG ? PullLowStrong : PullLowWeak) << pin.Feet);
                    }

                    if (pin.Port == MicronPort.PB)
                    {
                        // Pin 1 is handled only when it supports segment output; pins 2 to 7 are
                        // handled regardless.
                        if (pin.Feet == 1 && pin.Supports(MicronPinFunction.SEGMENT_OUTPUT))
                        {
                            // NY8LP11A keeps PB1 and PB2 as I/O whatever their settings.
                            if (_telteNixMask.Id == MaskRomId.NY8LP11A)
                            {
                                rh.Set(_pb1Seg0, io);
                            }
                            else
                            {
                                // A pin that can also drive the buzzer stays I/O when either the
                                // pin or Buzzer2 is enabled. The single | on bools evaluates both
                                // sides and gives the same result as ||.
                                if (pin.Supports(MicronPinFunction.BUZZER_OUTPUT))
                                {
                                    rh.Set(_pb1Seg0,
                                        pin.PinEnable == OptionSwitch.ENABLE
                                        | _telteNixMask.Buzzer2Enable == OptionSwitch.ENABLE
                                            ? io
                                            : seg);
                                }
                                else
                                {
                                    rh.Set(_pb1Seg0, pin.PinEnable == OptionSwitch.ENABLE ? io : seg);
                                }
                            }
                        }
                        else if (pin.Feet == 2)
                        {
                            if (_telteNixMask.Id == MaskRomId.NY8LP11A)
                            {
                                rh.Set(_pb2Seg0, io);
                            }
                            else
                            {
                                // PB2 and PB3 also stay I/O when EL back-light is enabled.
                                rh.Set(_pb2Seg0, pin.PinEnable == OptionSwitch.ENABLE | _telteNixMask.ElBackLightEnable == OptionSwitch.ENABLE ? io : seg);
                            }
                        }
                        else if (pin.Feet == 3)
                        {
                            rh.Set(_pb3Seg1, pin.PinEnable == OptionSwitch.ENABLE | _telteNixMask.ElBackLightEnable == OptionSwitch.ENABLE ? io : seg);
                        }
                        else if (pin.Feet == 4)
                        {
                            // PB4 also stays I/O when IR output is enabled.
                            rh.Set(_pb4Seg2, pin.PinEnable == OptionSwitch.ENABLE | _telteNixMask.IrOutput == OptionSwitch.ENABLE ? io : seg);
                        }
                        else if (pin.Feet == 5)
                        {
                            // PB5 to PB7 also stay I/O when SPI is enabled.
                            rh.Set(_pb5Seg3, pin.PinEnable == OptionSwitch.ENABLE | _telteNixMask.SpiEnable == OptionSwitch.ENABLE ? io : seg);
                        }
                        else if (pin.Feet == 6)
                        {
                            rh.Set(_pb6Seg4, pin.PinEnable == OptionSwitch.ENABLE | _telteNixMask.SpiEnable == OptionSwitch.ENABLE ? io : seg);
                        }
                        else if (pin.Feet == 7)
                        {
                            rh.Set(_pb7Seg5, pin.PinEnable == OptionSwitch.ENABLE | _telteNixMask.SpiEnable == OptionSwitch.ENABLE ? io : seg);
                        }
                    }

                    if (pin.Port == MicronPort.PC)
                    {
                        // On NY8LP10B the PC bits are inverted, so an enabled pin writes seg (0).
                        if (_telteNixMask.Id == MaskRomId.NY8LP10B)
                        {
                            rh.Set(pcSegRegGroup[pin.Feet], pin.PinEnable == OptionSwitch.ENABLE ? seg : io);
                        }
                        else
                        {
                            rh.Set(pcSegRegGroup[pin.Feet], pin.PinEnable == OptionSwitch.ENABLE ? io : seg);
                        }
                    }
                }
            }

            // Written after the loop, so it holds the bits of every PA pin.
            rh.Set(_paPlStr,  paPullLowStrength);
            rh.Set(_8lp10AorB, _telteNixMask.Id == MaskRomId.NY8LP10B ? 0u : 1u);
            return rh.ToBytes();
        }


        private uint GetDacCurrentControl(MaskRomId id)
        {
            return id == MaskRomId.TELTENIX050A ? 10u : 0u;
        }

        /// <summary>
        /// Returns the highest enabled SEG number, which drops by one for each duty step above the
        /// part's threshold. For example, NY8LP05A at duty 5 gives 15 - 5 + 3 = 13, and at duty 3
        /// or less it gives 15. TELTENIX030A and unknown Ids fall to the default.
        /// </summary>
        private uint GetMaxSegmentNumber(MaskRomId id)
        {
            switch (id)
            {
                case MaskRomId.NY8LP05A:
                case MaskRomId.NY8LP05B:
                    return _telteNixMask.LcdDuty <= 3 ? 15u : (uint) (15 - _telteNixMask.LcdDuty + 3);
                case MaskRomId.NY8LP08A:
                    return _telteNixMask.LcdDuty <= 3 ? 23u : (uint) (23 - _telteNixMask.LcdDuty + 3);
                case MaskRomId.NY8LP10A:
                case MaskRomId.NY8LP11A:
                case MaskRomId.NY8LP10B:
                    // For example, NY8LP10A at duty 8 gives 31 - 8 + 4 = 27.
                    return _telteNixMask.LcdDuty <= 4 ? 31u : (uint) (31 - _telteNixMask.LcdDuty + 4);
                case MaskRomId.TELTENIX020A:
                    return _telteNixMask.LcdDuty <= 2 ? 36u : (uint) (36 - _telteNixMask.LcdDuty + 2);
                case MaskRomId.TELTENIX050A:
                    return _telteNixMask.LcdDuty <= 3 ? 63u : (uint) (63 - _telteNixMask.LcdDuty + 3);
                default:
                    // TELTENIX030A lands here: duty 7 gives 39 - 7 + 5 = 37, and duty 5 or less
                    // gives 39.
                    return _telteNixMask.LcdDuty <= 5 ? 39u : (uint) (39 - _telteNixMask.LcdDuty + 5);
            }
        }

        private uint GetBuzzerToneMixingRate(MaskRomId id)
        {
            return BuzzerToneMixingRateOsc;
        }

        private uint GetIosc8MType()
        {
            return 8;
        }

        /// <summary>
        /// PWM type, PWM volume, DAC volume, channel status and LCD clock bit all split on the same
        /// list: the P-series parts plus TELTENIX020A against everything else.
        /// </summary>
        private uint GetPwmType(MaskRomId id)
        {
            return new[]
                {
                    MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10A, MaskRomId.NY8LP10B,
                    MaskRomId.NY8LP11A, MaskRomId.TELTENIX020A
                }.Any(item => item == id)
                ? Pwm21
                : Pwm32;
        }

        private uint GetPwmVolEnable(MaskRomId id)
        {
            return new[]
                {
                    MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10A, MaskRomId.NY8LP10B,
                    MaskRomId.NY8LP11A, MaskRomId.TELTENIX020A
                }.Any(item => item == id)
                ? Disable
                : Enable;
        }

        private uint GetDacVolEnable()
        {
            return new[]
                {
                    MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10A, MaskRomId.NY8LP10B,
                    MaskRomId.NY8LP11A, MaskRomId.TELTENIX020A
                }.Any(item => item == _telteNixMask.Id)
                ? Disable
                : Enable;
        }

        /// <summary>
        /// isAudioOutput is the buzzer flag from Convert. The listed parts give buzzer only or
        /// none, TELTENIX030A and TELTENIX050A give auto-detect or none, and any other part gives PWM only.
        /// </summary>
        private uint GetVoiceOutputType(MaskRomId id, bool isAudioOutput)
        {
            if (new[]
            {
                MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10A, MaskRomId.NY8LP10B,
                MaskRomId.NY8LP11A, MaskRomId.TELTENIX020A
            }.Any(item => item == id))
            {
                return isAudioOutput ? BuzzerOnly : NoPwmDac;
            }

            if (new[] {MaskRomId.TELTENIX030A, MaskRomId.TELTENIX050A}.Any(item => item == id))
            {
                return isAudioOutput ? AutoDetect : NoPwmDac;
            }

            return PwmOnly;
        }

        private uint GetChannelStatus(MaskRomId id)
        {
            return new[]
                {
                    MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10A, MaskRomId.NY8LP10B,
                    MaskRomId.NY8LP11A, MaskRomId.TELTENIX020A
                }.Any(item => item == id)
                ? Disable
                : Enable;
        }

        private uint GetLcdClockBit2KeepHigh()
        {
            return new[]
                {
                    MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10A, MaskRomId.NY8LP10B,
                    MaskRomId.NY8LP11A, MaskRomId.TELTENIX020A
                }.Any(item => item == _telteNixMask.Id)
                ? Enable
                : Zero;
        }

        /// <summary>
        /// TELTENIX030A and TELTENIX050A pick the level from the fast clock, the other listed parts pick it
        /// from VDD, and anything else gets LvrVoltage23. Because NY8LP11A is forced to 4 MHz
        /// before this runs, it sees that clock.
        /// </summary>
        private uint GetLvrVoltage(MaskRomId id)
        {
            if (new[] {MaskRomId.TELTENIX030A, MaskRomId.TELTENIX050A}.Any(item => item == id))
            {
                // 8 MHz gives LvrVoltage22 (13); every other clock gives LvrVoltage19 (6).
                return _telteNixMask.FastClockSource == SystemClock.CLOCK_8MHZ ? LvrVoltage22 : LvrVoltage19;
            }

            if (new[]
                {
                    MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10A, MaskRomId.NY8LP10B,
                    MaskRomId.NY8LP11A, MaskRomId.TELTENIX020A
                }.Any(item => item == id))
            {
                // V3_0 gives LvrVoltage19 (6); any other VDD gives LvrVoltage10 (2).
                return _telteNixMask.VddVoltage == VddVoltage.V3_0 ? LvrVoltage19 : LvrVoltage10;
            }

            return LvrVoltage23;
        }

        /// <summary>
        /// The TELTENIX020A/TELTENIX030A branch returns the same 10 as the fallback.
        /// </summary>
        private uint GetSegKsb(MaskRomId id)
        {
            if (new[] {MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10B}.Any(item =>
                item == id))
            {
                return 0u;
            }

            if (new[] {MaskRomId.NY8LP10A, MaskRomId.NY8LP11A}.Any(item => item == id))
            {
                return 7u;
            }

            if (new[] {MaskRomId.TELTENIX050A}.Any(item => item == id))
            {
                return 22u;
            }

            if (new[] {MaskRomId.TELTENIX020A, MaskRomId.TELTENIX030A}.Any(item => item == id))
            {
                return 10u;
            }

            return 10u;
        }

        /// <summary>
        /// Four parts always get 0; the others follow ElBackLightEnable, where anything but DISABLE
        /// gives 1.
        /// </summary>
        private uint GetElBackLightEnable()
        {
            if (new[] {MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10B}.Any(item =>
                item == _telteNixMask.Id))
            {
                return 0u;
            }

            return _telteNixMask.ElBackLightEnable == OptionSwitch.DISABLE ? 0u : 1u;
        }

        /// <summary>
        /// Same rule as GetElBackLightEnable, applied to SPI.
        /// </summary>
        private uint GetSpiEnable()
        {
            if (new[] {MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10B}.Any(item =>
                item == _telteNixMask.Id))
            {
                return 0u;
            }

            return _telteNixMask.SpiEnable == OptionSwitch.DISABLE ? 0u : 1u;
        }

        private uint GetPwmDacVolLevel()
        {
            return _telteNixMask.Id == MaskRomId.TELTENIX050A ? 1u : 0u;
        }

        private uint GetIllegalAddrResetEnable()
        {
            return _telteNixMask.Id != MaskRomId.TELTENIX030A ? 1u : 0u;
        }

        /// <summary>
        /// Returns the port code of the first TELTENIXMicronPin, in Pins order, that supports key
        /// strobe output, or 0 when none does. Only that first match counts, even if later pins on
        /// other ports also qualify.
        /// </summary>
        private uint GetKeyStrobePortValue()
        {
            foreach (var item in _telteNixMask.Pins)
            {
                if (!(item is TELTENIXMicronPin pin))
                {
                    continue;
                }

                if (!pin.Supports(MicronPinFunction.KEY_STROBE_OUTPUT))
                {
                    continue;
                }

                switch (pin.Port)
                {
                    case MicronPort.PA:
                        return KeyStrobePortA;
                    case MicronPort.PB:
                        return KeyStrobePortB;
                    case MicronPort.PC:
                        return KeyStrobePortC;
                    case MicronPort.PD:
                        return KeyStrobePortD;
                    default:
                        // An unknown port on that first match also gives 0 rather than moving on
                        // to later pins.
                        return 0u;
                }
            }

            return 0u;
        }

        /// <summary>
        /// Decodes the block into the held mask and returns that same object. It changes only the
        /// existing pins and replaces KeyStrobeTypes with a new eight-entry array. Its only
        /// explicit throw is for an unknown pin port; out-of-range codes elsewhere fall to a
        /// default case.
        /// </summary>
        public IMaskRom ConvertBack(byte[] block, int index)
        {
            var rh = new RegisterHelper(block, index, 768);
            // All pin-related bytes are read first, so the pin loop can decode each pin from them.
            var paEnable = rh.Get(_paEnable);
            var pbEnable = rh.Get(_pbEnable);
            var pcEnable = rh.Get(_pcEnable);
            var pdEnable = rh.Get(_pdEnable);
            var paLowPullLow = rh.Get(_paLPullLowResistor);
            var paHighPullLow = rh.Get(_paHPullLowResistor);
            var pbLowPullLow = rh.Get(_pbLPullLowResistor);
            var pbHighPullLow = rh.Get(_pbHPullLowResistor);
            var pcLowPullLow = rh.Get(_pcLPullLowResistor);
            var pcHighPullLow = rh.Get(_pcHPullLowResistor);
            var pdLowPullLow = rh.Get(_pdLPullLowResistor);
            var pdHighPullLow = rh.Get(_pdHPullLowResistor);

            foreach (var item in _telteNixMask.Pins)
            {
                if (!(item is TELTENIXMicronPin pin))
                {
                    continue;
                }

                uint portHiLowPullLow,portEnable;
                switch (pin.Port)
                {
                    case MicronPort.PA:
                        // A pin at Feet 0 to 3 takes the low half-port bit and one at 4 to 7 the
                        // high bit; bit Feet of the port byte is its enable.
                        portHiLowPullLow = pin.Feet < 4 ? paLowPullLow : paHighPullLow;
                        portEnable = (paEnable >> pin.Feet) & 0x01;
                        break;
                    case MicronPort.PB:
                        portHiLowPullLow = pin.Feet < 4 ? pbLowPullLow : pbHighPullLow;
                        portEnable = (pbEnable >> pin.Feet) & 0x01;
                        break;
                    case MicronPort.PC:
                        portHiLowPullLow = pin.Feet < 4 ? pcLowPullLow : pcHighPullLow;
                        portEnable = (pcEnable >> pin.Feet) & 0x01;
                        break;
                    case MicronPort.PD:
                        portHiLowPullLow = pin.Feet < 4 ? pdLowPullLow : pdHighPullLow;
                        portEnable = (pdEnable >> pin.Feet) & 0x01;
                        break;
                    default:
                        throw new InvalidEnumArgumentException("Port");
                }

                // A 0 resistor bit gives FLOATING and 1 gives strong pull-low; PA pins are
                // overwritten later from the per-pin strength byte.
                pin.InputType = portHiLowPullLow == 0 ? MicronPinInputType.FLOATING : MicronPinInputType.PULL_DOWN_STRONG;
                pin.PinEnable = portEnable == 1 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                // For any disabled pin that supports both segment and buzzer output, the PB1
                // segment bit decides Buzzer2Enable, with 0 meaning DISABLE.
                if (pin.Supports(MicronPinFunction.SEGMENT_OUTPUT)
                    && pin.Supports(MicronPinFunction.BUZZER_OUTPUT)
                    && pin.PinEnable == OptionSwitch.DISABLE)
                {
                    _telteNixMask.Buzzer2Enable = rh.Get(_pb1Seg0) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
                }
            }

            // The two-bit code reads back as 0 DISABLE, 1 FLOATING, 2 weak pull-low and 3 strong
            // pull-low.
            var extInt = rh.Get(_extIntType);
            switch (extInt)
            {
                case Disable:
                    _telteNixMask.ExtIntInput = MicronPinInputType.DISABLE;
                    break;
                case FloatingInput:
                    _telteNixMask.ExtIntInput = MicronPinInputType.FLOATING;
                    break;
                case WeakPullLowInput:
                    _telteNixMask.ExtIntInput = MicronPinInputType.PULL_DOWN_WEAK;
                    break;
                default:
                    _telteNixMask.ExtIntInput = MicronPinInputType.PULL_DOWN_STRONG;
                    break;
            }

            // Same decoding as the interrupt field, for the reset field.
            var extRst = rh.Get(_extRstType);
            switch (extRst)
            {
                case Disable:
                    _telteNixMask.ExtRstInput = MicronPinInputType.DISABLE;
                    break;
                case FloatingInput:
                    _telteNixMask.ExtRstInput = MicronPinInputType.FLOATING;
                    break;
                case WeakPullLowInput:
                    _telteNixMask.ExtRstInput = MicronPinInputType.PULL_DOWN_WEAK;
                    break;
                default:
                    _telteNixMask.ExtRstInput = MicronPinInputType.PULL_DOWN_STRONG;
                    break;
            }

            // Codes 4 to 7 give PA to PD; 0 and any other code give Disable.
            var keyStrobePort = rh.Get(_keyStrobeInputPort);
            switch (keyStrobePort)
            {
                case KeyStrobePortA:
                    _telteNixMask.KeyStrobeInputPort = KeyStrobePort.PA;
                    break;
                case KeyStrobePortB:
                    _telteNixMask.KeyStrobeInputPort = KeyStrobePort.PB;
                    break;
                case KeyStrobePortC:
                    _telteNixMask.KeyStrobeInputPort = KeyStrobePort.PC;
                    break;
                case KeyStrobePortD:
                    _telteNixMask.KeyStrobeInputPort = KeyStrobePort.PD;
                    break;
                default:
                    _telteNixMask.KeyStrobeInputPort = KeyStrobePort.Disable;
                    break;
            }

            var keyStrobeTypeValue = rh.Get(_keyStrobeInputKey);
            // Always eight entries, one per bit, replacing whatever list the mask held; a 0 bit
            // gives Keypad.
            _telteNixMask.KeyStrobeTypes = new KeyStrobeType[8];

            for (var i = 0; i < 8; ++i)
            {
                var value = (keyStrobeTypeValue >> i) & 0x01;
                _telteNixMask.KeyStrobeTypes[i] = value == KeyStrobeInputPin ? KeyStrobeType.Pin : KeyStrobeType.Keypad;
            }

            // Inverted bits: a 0 Buzzer2 bit means sync ENABLE, and a 1 RT1 bit means Rt1Enable
            // DISABLE, matching Convert.
            _telteNixMask.SyncBuzzer2 = rh.Get(_buzzer2Sync) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            _telteNixMask.BuzzerUltraCurrent = rh.Get(_buzzerUltraDriverEnable) == Enable ? SinkDriveCurrentType.ULTRA : SinkDriveCurrentType.NORMAL;
            _telteNixMask.ElBackLightEnable = rh.Get(_elBackLightEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _telteNixMask.RfcEnable = rh.Get(_rfcEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _telteNixMask.SpiEnable = rh.Get(_spiEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _telteNixMask.Rt1Enable = rh.Get(_rfcRt1Enable) == Enable ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            // Only NY8LP11A reads the NFC bits. Its NFC bit is active low, so 0 gives ENABLE, and
            // other parts get both NFC options as DISABLE.
            if (_telteNixMask.Id == MaskRomId.NY8LP11A)
            {
                _telteNixMask.NFCEnable = rh.Get(_nfcEnable) == NFCEnable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
                _telteNixMask.NFCMonitorEnable = rh.Get(_nfcMonitorEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            }
            else
            {
                _telteNixMask.NFCEnable = OptionSwitch.DISABLE;
                _telteNixMask.NFCMonitorEnable = OptionSwitch.DISABLE;
            }

            // Only NY8LP08A and NY8LP10B decode the crystal type: 1 gives Pf_18, 2 gives Pf_0, 3
            // gives Pf_14 and 0 gives Pf_24.
            if (new[] { MaskRomId.NY8LP08A, MaskRomId.NY8LP10B }.Any(item => item == _telteNixMask.Id))
            {
                switch (rh.Get(_xtal32KType))
                {
                    case BuiltIn:
                        _telteNixMask.BuildInCap = ELxtBuildInCap.Pf_18;
                        break;
                    case 2u:
                        _telteNixMask.BuildInCap = ELxtBuildInCap.Pf_0;
                        break;
                    case Bias14:
                        _telteNixMask.BuildInCap = ELxtBuildInCap.Pf_14;
                        break;
                    default:
                        _telteNixMask.BuildInCap = ELxtBuildInCap.Pf_24;
                        break;
                }
            }

            // A 0 slow clock bit means crystal.
            _telteNixMask.SlowClockSource = rh.Get(_slowClockSource) == Xtal32K ? SlowClockSource.Xtal : SlowClockSource.Iosc;
            var fastClock = rh.Get(_fastClockSource);
            // Code 0 and any unexpected code give 500 kHz. This has to run before the IR decode
            // below, which checks the clock.
            switch (fastClock)
            {
                case Iosc2M:
                    _telteNixMask.FastClockSource = SystemClock.CLOCK_2MHZ;
                    break;
                case Iosc4M:
                    _telteNixMask.FastClockSource = SystemClock.CLOCK_4MHZ;
                    break;
                case Iosc8M:
                    _telteNixMask.FastClockSource = SystemClock.CLOCK_8MHZ;
                    break;
                default:
                    _telteNixMask.FastClockSource = SystemClock.CLOCK_500KHZ;
                    break;
            }

            var adcChannelNum = rh.Get(_adcChannelNumber);
            // Adds back the one that Convert took off: stored 2 becomes 3 channels.
            _telteNixMask.AdcChannelNum = (int)adcChannelNum + 1;

            var adcEnable = rh.Get(_adcEnable);
            _telteNixMask.AdcEnable = adcEnable == Enable ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            var irFreq = rh.Get(_irTm);
            // Both codes for 35.71 and both for 41.67 map to one frequency each. Code 7 is shared
            // by FQ_125 and FQ_31_25_500K, so a 500 kHz clock reads it as 31.25 and any other
            // clock as 125; unknown codes give 37.04.
            switch (irFreq)
            {
                case FQ_32_26:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_32_26;
                    break;
                case FQ_35_71:
                case FQ_35_71_500K:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_35_71;
                    break;
                case FQ_38_46:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_38_46;
                    break;
                case FQ_40:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_40;
                    break;
                case FQ_41_67:
                case FQ_41_67_500K:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_41_67;
                    break;
                case FQ_43_48:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_43_48;
                    break;
                case FQ_45_46:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_45_46;
                    break;
                case FQ_55_56:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_55_56;
                    break;
                case FQ_125:
                    _telteNixMask.IrFrequecy = _telteNixMask.FastClockSource == SystemClock.CLOCK_500KHZ
                        ? IrFreq.FREQ_31_25
                        : IrFreq.FREQ_125;
                    break;
                case FQ_125_500K:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_125;
                    break;
                default:
                    _telteNixMask.IrFrequecy = IrFreq.FREQ_37_04;
                    break;
            }

            _telteNixMask.IrCarrier = rh.Get(_irCarrier) == IrCarrierLow ? IrCarry.LOW : IrCarry.HIGH;
            _telteNixMask.IrOutput = rh.Get(_irOutputEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _telteNixMask.NoiseFilterEnable = rh.Get(_noiseFilterEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _telteNixMask.RegulatorEnable = rh.Get(_regulatorEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            // Only RBias (3) means no charge pump; codes 0 to 2 all read as ENABLE.
            _telteNixMask.VLcdSourceFromChargePump = rh.Get(_lcdPower) == RBias ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            var lcdDuty = rh.Get(_lcdDuty);
            // The stored duty less one comes back plus one, capped at 12: raw 3 gives 4 and raw 14
            // gives 12.
            _telteNixMask.LcdDuty = lcdDuty < 12u ? (int)lcdDuty + 1 : 12;
            var lcdBias = rh.Get(_lcdBias);
            // Code 1 gives bias 3, code 3 gives bias 4, and 0 or 2 give bias 2.
            switch (lcdBias)
            {
                case Bias13:
                    _telteNixMask.LcdBias = 3;
                    break;
                case Bias14:
                    _telteNixMask.LcdBias = 4;
                    break;
                default:
                    _telteNixMask.LcdBias = 2;
                    break;
            }

            var lcdVoltage = rh.Get(_lcdVoltage);
            switch (lcdVoltage)
            {
                case V1X:
                    _telteNixMask.LcdVoltageType = LcdVoltageType.V1X;
                    break;
                case V2X:
                    _telteNixMask.LcdVoltageType = LcdVoltageType.V2X;
                    break;
                case V3X:
                    _telteNixMask.LcdVoltageType = LcdVoltageType.V3X;
                    break;
                default:
                    _telteNixMask.LcdVoltageType = LcdVoltageType.VLCD;
                    break;
            }

            // Without the charge pump the voltage type is set to V1X, replacing the decoded code.
            if (_telteNixMask.VLcdSourceFromChargePump == OptionSwitch.DISABLE)
            {
                _telteNixMask.LcdVoltageType = LcdVoltageType.V1X;
            }

            _telteNixMask.LedConfiguration = (rh.Get(_ledConfiguration) == Drvie) ? PinConnectType.DRIVE : PinConnectType.SINK;
            _telteNixMask.LedEnable = rh.Get(_ledEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            // LCD enable is derived, not decoded: it is the opposite of LED enable.
            _telteNixMask.LcdEnable = _telteNixMask.LedEnable == OptionSwitch.ENABLE ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            _telteNixMask.WdtEnable = rh.Get(_wdtEnable) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            var volFreq = rh.Get(_voltageBiasSampleFreq);
            // Codes 0 to 2 give 256, 128 and 64 Hz; 3 gives 32 Hz.
            switch (volFreq)
            {
                case VoltageBiasFreq64:
                    _telteNixMask.VoltageBiasSampleFreq = VolBiasSampleFreq.Hz64;
                    break;
                case VoltageBiasFreq128:
                    _telteNixMask.VoltageBiasSampleFreq = VolBiasSampleFreq.Hz128;
                    break;
                case VoltageBiasFreq256:
                    _telteNixMask.VoltageBiasSampleFreq = VolBiasSampleFreq.Hz256;
                    break;
                default:
                    _telteNixMask.VoltageBiasSampleFreq = VolBiasSampleFreq.Hz32;
                    break;
            }

            var volWidth = rh.Get(_voltageBiasSampleWidth);
            // Codes 0 to 2 give 60, 120 and 240 microseconds; 3 gives 480.
            switch (volWidth)
            {
                case VoltageBiasWidth60:
                    _telteNixMask.VoltageBiasSampleWidth = VolBiasSampleWidth.Us60;
                    break;
                case VoltageBiasWidth120:
                    _telteNixMask.VoltageBiasSampleWidth = VolBiasSampleWidth.Us120;
                    break;
                case VoltageBiasWidth240:
                    _telteNixMask.VoltageBiasSampleWidth = VolBiasSampleWidth.Us240;
                    break;
                default:
                    _telteNixMask.VoltageBiasSampleWidth = VolBiasSampleWidth.Us480;
                    break;
            }

            // LvrVoltage is set to V19 for every block.
            _telteNixMask.LvrVoltage = LvrVoltage.V19;
            var vddVoltage = rh.Get(_vddVoltage);
            // The one-bit VDD field reads as V2_1 or V4_8 for the P-series parts and TELTENIX020A
            // and as V6_9 or V4_8 for the others, with 0 picking the first of each pair.
            if (new[]
            {
                MaskRomId.NY8LP05A, MaskRomId.NY8LP05B, MaskRomId.NY8LP08A, MaskRomId.NY8LP10A, MaskRomId.NY8LP10B,
                MaskRomId.NY8LP11A, MaskRomId.TELTENIX020A
            }.Any(item => item == _telteNixMask.Id))
            {
                _telteNixMask.VddVoltage = vddVoltage == Zero ? VddVoltage.V2_1 : VddVoltage.V4_8;
            }
            else
            {
                _telteNixMask.VddVoltage = vddVoltage == Zero ? VddVoltage.V6_9 : VddVoltage.V4_8;
            }
            
            // PA pins get their input type from their own bit in the strength byte, replacing the
            // half-port value from the first loop: 1 gives strong pull-low, 0 floating.
            var paPlStrength = rh.Get(_paPlStr);
            foreach (var item in _telteNixMask.Pins)
            {
                if (!(item is TELTENIXMicronPin pin) || pin.Port != MicronPort.PA)
                {
                    continue;
                }
                var portPullLowResistor = paPlStrength >> pin.Feet & 0x01;
                pin.InputType = portPullLowResistor == 0 ? MicronPinInputType.FLOATING : MicronPinInputType.PULL_DOWN_STRONG;
            }

            var tone0Section0To3 = rh.Get(_toneZero4To1);
            var tone0Section4To7 = rh.Get(_toneZero8To5);
            var tone0Section8To11 = rh.Get(_toneZero12To9);
            var tone0Section12To15 = rh.Get(_toneZero16To13);
            // An existing array is reused and must have at least 16 entries; a null one is
            // replaced by a new array of 16.
            if (_telteNixMask.Tone0SectionPatterns == null)
            {
                _telteNixMask.Tone0SectionPatterns = new ToneSectionPattern[16];
            }
            // Each section is two bits, lowest section in the lowest bits; for example, byte 57
            // gives sections 1, 2, 3 and 0.
            _telteNixMask.Tone0SectionPatterns[0] = (ToneSectionPattern)(tone0Section0To3 & 0x3);
            _telteNixMask.Tone0SectionPatterns[1] = (ToneSectionPattern)((tone0Section0To3 >> 2) & 0x03);
            _telteNixMask.Tone0SectionPatterns[2] = (ToneSectionPattern)((tone0Section0To3 >> 4) & 0x03);
            _telteNixMask.Tone0SectionPatterns[3] = (ToneSectionPattern)((tone0Section0To3 >> 6) & 0x03);
            _telteNixMask.Tone0SectionPatterns[4] = (ToneSectionPattern)(tone0Section4To7 & 0x3);
            _telteNixMask.Tone0SectionPatterns[5] = (ToneSectionPattern)((tone0Section4To7 >> 2) & 0x03);
            _telteNixMask.Tone0SectionPatterns[6] = (ToneSectionPattern)((tone0Section4To7 >> 4) & 0x03);
            _telteNixMask.Tone0SectionPatterns[7] = (ToneSectionPattern)((tone0Section4To7 >> 6) & 0x03);
            _telteNixMask.Tone0SectionPatterns[8] = (ToneSectionPattern)(tone0Section8To11 & 0x3);
            _telteNixMask.Tone0SectionPatterns[9] = (ToneSectionPattern)((tone0Section8To11 >> 2) & 0x03);
            _telteNixMask.Tone0SectionPatterns[10] = (ToneSectionPattern)((tone0Section8To11 >> 4) & 0x03);
            _telteNixMask.Tone0SectionPatterns[11] = (ToneSectionPattern)((tone0Section8To11 >> 6) & 0x03);
            _telteNixMask.Tone0SectionPatterns[12] = (ToneSectionPattern)(tone0Section12To15 & 0x3);
            _telteNixMask.Tone0SectionPatterns[13] = (ToneSectionPattern)((tone0Section12To15 >> 2) & 0x03);
            _telteNixMask.Tone0SectionPatterns[14] = (ToneSectionPattern)((tone0Section12To15 >> 4) & 0x03);
            _telteNixMask.Tone0SectionPatterns[15] = (ToneSectionPattern)((tone0Section12To15 >> 6) & 0x03);


            // Tone 1 is decoded the same way from its four bytes.
            var tone1Section0To3 = rh.Get(_toneOne4To1);
            var tone1Section4To7 = rh.Get(_toneOne8To5);
            var tone1Section8To11 = rh.Get(_toneOne12To9);
            var tone1Section12To15 = rh.Get(_toneOne16To13);
            if (_telteNixMask.Tone1SectionPatterns == null)
            {
                _telteNixMask.Tone1SectionPatterns = new ToneSectionPattern[16];
            }
            _telteNixMask.Tone1SectionPatterns[0] = (ToneSectionPattern)(tone1Section0To3 & 0x3);
            _telteNixMask.Tone1SectionPatterns[1] = (ToneSectionPattern)((tone1Section0To3 >> 2) & 0x03);
            _telteNixMask.Tone1SectionPatterns[2] = (ToneSectionPattern)((tone1Section0To3 >> 4) & 0x03);
            _telteNixMask.Tone1SectionPatterns[3] = (ToneSectionPattern)((tone1Section0To3 >> 6) & 0x03);
            _telteNixMask.Tone1SectionPatterns[4] = (ToneSectionPattern)(tone1Section4To7 & 0x3);
            _telteNixMask.Tone1SectionPatterns[5] = (ToneSectionPattern)((tone1Section4To7 >> 2) & 0x03);
            _telteNixMask.Tone1SectionPatterns[6] = (ToneSectionPattern)((tone1Section4To7 >> 4) & 0x03);
            _telteNixMask.Tone1SectionPatterns[7] = (ToneSectionPattern)((tone1Section4To7 >> 6) & 0x03);
            _telteNixMask.Tone1SectionPatterns[8] = (ToneSectionPattern)(tone1Section8To11 & 0x3);
            _telteNixMask.Tone1SectionPatterns[9] = (ToneSectionPattern)((tone1Section8To11 >> 2) & 0x03);
            _telteNixMask.Tone1SectionPatterns[10] = (ToneSectionPattern)((tone1Section8To11 >> 4) & 0x03);
            _telteNixMask.Tone1SectionPatterns[11] = (ToneSectionPattern)((tone1Section8To11 >> 6) & 0x03);
            _telteNixMask.Tone1SectionPatterns[12] = (ToneSectionPattern)(tone1Section12To15 & 0x3);
            _telteNixMask.Tone1SectionPatterns[13] = (ToneSectionPattern)((tone1Section12To15 >> 2) & 0x03);
            _telteNixMask.Tone1SectionPatterns[14] = (ToneSectionPattern)((tone1Section12To15 >> 4) & 0x03);
            _telteNixMask.Tone1SectionPatterns[15] = (ToneSectionPattern)((tone1Section12To15 >> 6) & 0x03);
            // Returns the constructor's instance, now changed, rather than a new object.
            return _telteNixMask;
        }
    }
}
