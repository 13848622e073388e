/*
 * Translates the options of an NX1 mask ROM into a configuration block spanning addresses 1504
 * through 1535, and decodes such a block back into the same options. Each Register field gives a
 * byte address, a starting bit and a bit width within that range. Convert first writes the values
 * derived from the user's options, then applies fixed settings chosen by the mask Id, and writes
 * the check bits last. ConvertBack reads only a subset of those registers into the Nx1MaskRom held
 * since construction and returns that same object. Because the chip-specific fix-ups run after the
 * general writes, they win wherever both touch a register.
 */
using System;
using System.Linq;

namespace Quaneno.Core
{
    class NX1EFConfigBlockConverter : IConfigBlockConverter
    {
        /// <summary>
        /// The ROM passed to the constructor, cast to the NX1 type; ConvertBack writes decoded
        /// values into this instance and returns it, so the caller's object is changed in place.
        /// </summary>
        private readonly Nx1MaskRom _mask;

        /// <summary>
        /// Codes for the 4-bit pwm_Voltage field; GetPwmCurrentFromValue matches the same literal
        /// bit patterns, so a change here must be mirrored there. PwmCurrentUltra (15) is also
        /// reused as the bzwk_Time value in the fix-up methods.
        /// </summary>
        const uint PwmCurrentNormal = 0b00000111;
        const uint PwmCurrentLarge = 0b00001011;
        const uint PwmCurrentUltra = 0b00001111;

        /// <summary>
        /// Values for the 5-bit flash_PRT field; ConvertBack reports ISP enabled only when the
        /// field equals FlashPrtIsp exactly, so any other pattern, including FlashPrtNormal, reads
        /// back as disabled.
        /// </summary>
        const uint FlashPrtNormal = 0b00011111;
        const uint FlashPrtIsp = 0b00010001;

        /// <summary>
        /// The as-cast yields null both for a null argument and for any other IMaskRom type, so
        /// either case throws ArgumentException and _mask is never null afterwards.
        /// </summary>
        public NX1EFConfigBlockConverter(IMaskRom rom)
        {
            _mask = rom as Nx1MaskRom;
            if (_mask == null)
            {
                throw new ArgumentException("NX1EFConfigBlockConverter: not NX1EF");
            }
        }

        #region NX1EF registers map
        /// <summary>
        /// Register(address, first bit, width, description); fields sharing an address split that
        /// byte, e.g. address 1504 is 1+1+2+1+1+1+1 = 8 bits. Addresses 1528 to 1530 and 1532 to
        /// 1534 have no register in this map.
        /// </summary>
        Register checkBit0_0 = new Register(1504, 0, 1, "Check Bit 0 Set0");
        Register gpio_Reset = new Register(1504, 1, 1, "GPIO or Reset Pin");
        Register xtal_Sel = new Register(1504, 2, 2, "Crystal Selection");
        Register wdtEn = new Register(1504, 4, 1, "WDT Enable / Disable");
        Register lvrEn = new Register(1504, 5, 1, "LVR Enable / Disable");
        Register lvrCon = new Register(1504, 6, 1, "LVR Halt mode ON / OFF");
        Register ihrc_Prerun = new Register(1504, 7, 1, "Crystal unstable, IHRC run / no run");

        Register ihrc_Sel = new Register(1505, 0, 2, "IHRC Clock Selection");
        Register nvrEn = new Register(1505, 2, 1, "NVR can / cannot access in eilm bus");
        Register fmc_Limit = new Register(1505, 3, 1, "FMC command limit / no limit");
        Register cmos_TTL = new Register(1505, 4, 1, "GPIO SMT use CMOS / TTL");
        Register xtal_Mode = new Register(1505, 5, 1, "Crystal Normal / Enhance mode");
        Register dacOpt = new Register(1505, 6, 1, "DAC low pass filter same to NX1 / down to 20KHz 0db");
        Register mic_Test = new Register(1505, 7, 1, "Mic channel test");

        Register bzwk_Time = new Register(1506, 0, 8, "Buzzer Wakeup Debounce Time");

        Register hldo_VSel = new Register(1507, 0, 2, "HLDO Voltage Selection");
        Register spi_Tx_Sel = new Register(1507, 2, 1, "TXD output 1 / 0 in RX mode");
        Register nfc_PRB = new Register(1507, 3, 1, "PWM Pad is PWM / NFC share pin");
        Register wait_State = new Register(1507, 4, 1, "Read Flash wait 0 / 1 state");
        Register edlm_Use = new Register(1507, 5, 1, "SRAM1 in EDLM / AMBA");
        Register checkBit1_0 = new Register(1507, 6, 1, "Check Bit 1 Set0");
        Register ilm_Ram_Set = new Register(1507, 7, 1, "No / Have ILM RAM");

        Register lvr_VSel = new Register(1508, 0, 8, "LVR Voltage Selection");

        Register flash_PRT = new Register(1509, 0, 5, "Protect Flash cannot erase & write in FMC");
        Register spiLDO_Use = new Register(1509, 5, 1, "SPI LDO use or not");
        Register sldo_VSel = new Register(1509, 6, 2, "SLDO_VSEL");

        Register spi0_03_VSel = new Register(1510, 0, 1, "SPI0 select VDDH / LDO33");
        Register fmct_RDLY = new Register(1510, 1, 1, "FMC's program & sector erase & chip erase time can / cannot change");
        Register ihrc_Div = new Register(1510, 2, 1, "IHRC div 1 / 2");
        Register spi1_03_VSel = new Register(1510, 3, 1, "SPI1 select VDDH / LDO33");
        Register aldo_Use = new Register(1510, 4, 1, "ALDO use or not");
        Register aldo_VSel = new Register(1510, 5, 1, "ALDO Voltage Selection");
        Register sldo_Mode = new Register(1510, 7, 1, "SPI LDO output mode");

        Register monb_VDDO = new Register(1511, 0, 1, "SPI0 select VDDH / LDO33");
        Register monb_VREF = new Register(1511, 1, 1, "FMC's program & sector erase & chip erase time can / cannot change");
        Register nx11FS21A_Sim = new Register(1511, 2, 1, "sim NX11FS21A. (for NX11FS22B only)");
        Register spi0_45_VSel = new Register(1511, 3, 1, "SPI0 select VDDH / LDO33");
        Register pwm_Voltage = new Register(1511, 4, 4, "PWM Voltage");

        Register pa_ON_L = new Register(1512, 0, 8, "GPIO PA[7:0] Enable /Disable");
        Register pa_ON_H = new Register(1513, 0, 8, "GPIO PA[15:8] Enable /Disable");
        Register pb_ON_L = new Register(1514, 0, 8, "GPIO PB[7:0] Enable /Disable");
        Register pb_ON_H = new Register(1515, 0, 8, "GPIO PB[15:8] Enable /Disable");
        Register pc_ON_L = new Register(1516, 0, 8, "GPIO PC[7:0] Enable /Disable");

        Register fmc_Set = new Register(1517, 0, 1, "FMC ON / OFF");
        Register i2c_Set = new Register(1517, 1, 1, "I2C ON / OFF");
        Register uart1_Set = new Register(1517, 2, 1, "UART1 ON / OFF");
        Register spi0_IO_Set = new Register(1517, 3, 1, "SPI0 select single or dual / quad mode");
        Register adc_Set = new Register(1517, 4, 1, "ADC ON / OFF");
        Register spi0_Set = new Register(1517, 5, 1, "SPI0 ON / OFF");
        Register spi1_Set = new Register(1517, 6, 1, "SOI1 ON / OFF");
        Register cap_Set = new Register(1517, 7, 1, "Capture Function ON / OFF");

        Register pwm0_Set = new Register(1518, 0, 1, "PWM0 ON / OFF");
        Register pwm1_Set = new Register(1518, 1, 1, "PWM1 ON / OFF");
        Register pwm2_Set = new Register(1518, 2, 1, "PWM2 ON / OFF");
        Register pwm3_Set = new Register(1518, 3, 1, "PWM3 ON / OFF");
        Register dummy = new Register(1518, 4, 4, "Dummy Bits");

        Register tmr0_Set = new Register(1519, 0, 1, "TMR0 ON / OFF");
        Register tmr1_Set = new Register(1519, 1, 1, "TMR1 ON / OFF");
        Register tmr2_Set = new Register(1519, 2, 1, "TMR2 ON / OFF");
        Register tmr3_Set = new Register(1519, 3, 1, "TMR3 ON / OFF");
        Register nfc_Set = new Register(1519, 4, 1, "NFC ON / OFF");
        Register swt_Set = new Register(1519, 5, 1, "SW Touch ON / OFF");

        Register pwm_IP_Use = new Register(1520, 0, 1, "PWM pad IP ON / OFF");
        Register pp_IP_Use = new Register(1520, 1, 1, "PP IP ON / OFF");
        Register dac0_IP_Use = new Register(1520, 2, 1, "DAC0 IP ON / OFF");
        Register checkBit0_1 = new Register(1520, 4, 1, "Check Bit 0 Set1");
        Register dac0_Set = new Register(1520, 5, 1, "DAC0 FIFO ON / OFF");
        Register dac1_Set = new Register(1520, 6, 1, "DAC1 FIFO ON / OFF");
        Register dsmEn = new Register(1520, 7, 1, "Delta Sigma Block ON / OFF");

        Register roms = new Register(1521, 0, 3, "eFlash Size");
        Register rams = new Register(1521, 3, 3, "RAM size");
        Register mic_D_S = new Register(1521, 6, 1, "MIC use differential / single-end");
        Register agc_Set = new Register(1521, 7, 1, "AGC ON / OFF");

        Register dummy1 = new Register(1522, 0, 1, "Dummy Bit");
        Register dac_FIFO = new Register(1522, 1, 2, "DAC FIFO Size");
        Register uart_FIFO = new Register(1522, 3, 2, "UART's RX & TX FIFO size");
        Register gpio_Share = new Register(1522, 5, 1, "GPIO function 1 register vs 1 / 8 IO");
        Register pwm_Bit_Sel = new Register(1522, 6, 2, "PWM's bit select");

        Register one_Ram = new Register(1523, 0, 1, "1 / 2 RAM");
        Register tmr_PDIV = new Register(1523, 1, 1, "TMR has pre-divider or not");
        Register pwm_PDIV = new Register(1523, 2, 1, "PWM's timer has pre-divider or not");
        Register pwm_DZ = new Register(1523, 3, 1, "PWM has DZ function or not");
        Register nx13FS51Ver = new Register(1523, 4, 1, "NX13FS51_VER");
        Register checkBit1_1 = new Register(1523, 5, 1, "Check Bit 1 Set1");
        Register spi0_FIFO = new Register(1523, 6, 2, "SPI0 FIFO Size");

        Register trim_ILRC = new Register(1524, 0, 8, "ILRC trim data");

        Register trim_IHRC = new Register(1525, 0, 7, "IHRC trim data");
        Register checkBit0_2 = new Register(1525, 7, 1, "Check Bit 0 Set2");

        Register dummy3 = new Register(1526, 0, 8, "Dummy Bits");

        Register ispOption = new Register(1527, 0, 1, "ISP option : 1:Boot Mode, 0:Normal Mode");
        Register ilrc_Use = new Register(1527, 1, 1, "Low Clock from ILRC / IHRC div n");
        Register checkBit1_2 = new Register(1527, 2, 1, "Check Bit 1 Set2");
        Register eilm_Use = new Register(1527, 3, 1, "Flash and IRAM in EILM / AMBA");
        Register vdd_Sel = new Register(1527, 4, 2, "VDD Voltage Selection");
        Register overwite = new Register(1527, 6, 1, "can / cannot overwrite");
        Register protect = new Register(1527, 7, 1, "protect or not");

        /// <summary>
        /// The two speaker impedance bytes sit at 1531 and 1535, which are not adjacent.
        /// </summary>
        Register speaker_impedance_low = new Register(1531, 0, 8, "Speaker Impedance Low Byte");
        Register speaker_impedance_high = new Register(1535, 0, 8, "Speaker Impedance High Byte");
        #endregion

        public byte[] Convert()
        {
            // Bits that no Set call below touches keep whatever the helper starts with for this
            // address range.
            RegisterHelper output = new RegisterHelper(1504, 1535, 255, false);

            // Only a pin that both supports RESET and is currently typed RESET clears gpio_Reset;
            // the loop stops at the first such pin, and if none exists gpio_Reset is not written
            // here.
            foreach (var item in _mask.Pins)
            {
                Nx1MicronPin pin = item as Nx1MicronPin;
                if (pin?.Supports(MicronPinFunction.RESET) == true && pin.Type == MicronPinType.RESET)
                {
                    output.Set(gpio_Reset, 0);
                    break;
                }
            }

            output.Set(xtal_Sel, 0);
            output.Set(wdtEn, _mask.WDTEnable == OptionSwitch.DISABLE ? 0U : 1U);
            // 40 MHz gives ihrc_Sel 0b10, 48 MHz gives 0b00, and 16 MHz gives 0b11 with ihrc_Div
            // cleared; any other clock gives 0b11 and leaves ihrc_Div unwritten, which ConvertBack
            // then decodes as 32 MHz unless that bit reads 0.
            switch (_mask.SystemClock)
            {
                case SystemClock.CLOCK_40MHZ:
                    output.Set(ihrc_Sel, 0b10);
                    break;
                case SystemClock.CLOCK_48MHZ:
                    output.Set(ihrc_Sel, 0b00);
                    break;
                case SystemClock.CLOCK_16MHZ:
                    output.Set(ihrc_Sel, 0b11);
                    output.Set(ihrc_Div, 0b0);
                    break;
                default:
                    output.Set(ihrc_Sel, 0b11);
                    break;
            }
            output.Set(cmos_TTL, _mask.InputVoltage == InputVoltageLevel.CMOS ? 0U : 1U);
            // The LVR voltage is fixed at 0b100 (4) in its 8-bit field, whatever the mask's
            // options are.
            output.Set(lvr_VSel, 0b100);
            output.Set(lvrCon, _mask.LvrInHaltMode == OptionSwitch.ENABLE ? 0U : 1U);
            // 3.0 V gives vdd_Sel 0b10 and aldo_VSel 0; every other VDD value gives 0b11 and 1.
            // ConvertBack reads only vdd_Sel, mapping 0b10 to V3_0 and anything else to V3_3.
            output.Set(vdd_Sel, _mask.VDD == VddVoltage.V3_0 ? 0b10U : 0b11U);
            output.Set(aldo_VSel, _mask.VDD == VddVoltage.V3_0 ? 0b0U : 1U);
            // SPI0 uses two select bits: SINGLE clears the pins 0 to 3 bit and takes the pins 4
            // and 5 bit from PB45_POWER_LDO (ENABLE gives 0), QUAD clears both, and every other
            // mode sets both to 1.
            if (_mask.Spi0AccessMode == SpiAccessMode.SINGLE)
            {
                output.Set(spi0_03_VSel, 0);
                output.Set(spi0_45_VSel, _mask.PB45_POWER_LDO == OptionSwitch.ENABLE ? 0U : 1U);
            }
            else if (_mask.Spi0AccessMode == SpiAccessMode.QUAD)
            {
                output.Set(spi0_03_VSel, 0);
                output.Set(spi0_45_VSel, 0);
            }
            else
            {
                output.Set(spi0_03_VSel, 1);
                output.Set(spi0_45_VSel, 1);
            }
            // Only SINGLE gives 0; every other SPI1 mode writes 1, which ConvertBack decodes as
            // SPI3_0.
            output.Set(spi1_03_VSel, _mask.Spi1AccessMode == SpiAccessMode.SINGLE ? 0b0U : 0b1U);
            output.Set(ilm_Ram_Set, _mask.IRAMEnable == OptionSwitch.ENABLE ? 0U : 1U);
            output.Set(pwm_Voltage, GetValueFromPWMCurrent(_mask.PwmCurrent));

            // At most one chip-specific fix-up runs, chosen by the first matching Id test; Ids
            // outside these lists get no fixed settings. Running after the general writes lets a
            // fix-up override them, e.g. FixValueForNX11F22A forces aldo_VSel to 1 for NX11FS22B
            // and NX11FS23A regardless of VDD.
            if (new[] { MaskRomId.NX12FS51A, MaskRomId.NX13FS51A, MaskRomId.NX12FS61A, MaskRomId.NX13FS61A,
                MaskRomId.NX12FM52A, MaskRomId.NX13FM52A,
                MaskRomId.NX12FM54A, MaskRomId.NX13FM54A,
                MaskRomId.NX12FM62A, MaskRomId.NX13FM62A,
                MaskRomId.NX12FM64A, MaskRomId.NX13FM64A}.Any(body => body == _mask.Id))
            {
                FixValueForNX13F51A(output);
            }
            else if (_mask.Id == MaskRomId.NX11FS2HA)
            {
                FixValueForNX11FS2HA(output);
            }
            else if (_mask.Id == MaskRomId.NX11FS20A)
            {
                FixValueForNX11FS20A(output);
            }
            else if (_mask.Id == MaskRomId.NX11FS21A)
            {
                FixValueForNX11F21A(output);
            }
            else if (_mask.Id == MaskRomId.NX11FS22B)
            {
                FixValueForNX11F22A(output);
            }
            else if (_mask.Id == MaskRomId.NX11FS23A)
            {
                FixValueForNX11F23A(output);
            }
            // The high impedance byte is always written as 0, and only the low byte carries the
            // selection.
            output.Set(speaker_impedance_low, GetSpeakerImpedanceLowByteData(_mask.SpeakerImpedance));
            output.Set(speaker_impedance_high, 0);
            output.Set(ispOption, _mask.ISPOption == OptionSwitch.ENABLE ? 1U : 0U);
            // ISP enabled gives ispOption 1 and flash_PRT 0b10001; disabled gives ispOption 0 and
            // flash_PRT 0b11111.
            output.Set(flash_PRT, _mask.ISPOption == OptionSwitch.ENABLE ? FlashPrtIsp : FlashPrtNormal);

            // For the 61A, 62A and 64A parts nx13FS51Ver is cleared; for every other Id it is not
            // written.
            if (new[] { MaskRomId.NX12FS61A, MaskRomId.NX13FS61A,
                MaskRomId.NX12FM62A, MaskRomId.NX13FM62A,
                MaskRomId.NX12FM64A, MaskRomId.NX13FM64A}.Any(body => body == _mask.Id))
            {
                output.Set(nx13FS51Ver, 0);
            }
            // Check bits are written last so that no earlier Set can leave them altered: the three
            // Set0 bits (1504, 1520, 1525) are always 0 and the three Set1 bits (1507, 1523, 1527)
            // are always 1.
            output.Set(checkBit0_0, 0);
            output.Set(checkBit0_1, 0);
            output.Set(checkBit0_2, 0);
            output.Set(checkBit1_0, 1);
            output.Set(checkBit1_1, 1);
            output.Set(checkBit1_2, 1);
            return output.ToBytes();
        }

        /// <summary>
        /// The block is read starting at byte index, which is treated as address 1504. Registers
        /// that only the fix-ups write, such as roms, rams and the pin enables, are not decoded,
        /// and LowOsc is always set to IRC.
        /// </summary>
        public IMaskRom ConvertBack(byte[] block, int index)
        {
            RegisterHelper input = new RegisterHelper(block, index, 1504, false);
            // A gpio_Reset of 0 means the reset function is in use.
            uint gpio = input.Get(gpio_Reset);
            foreach (var item in _mask.Pins)
            {
                Nx1MicronPin pin = item as Nx1MicronPin;
                // Unlike Convert, this loop takes the first RESET-capable pin regardless of its
                // current type and sets it to RESET or GPIO_PD_50K; other pins are left unchanged.
                if (pin?.Supports(MicronPinFunction.RESET) == true)
                {
                    pin.Type = gpio == 0 ? MicronPinType.RESET : MicronPinType.GPIO_PD_50K;
                    break;
                }
            }
            _mask.LowOsc = OscMode.IRC;
            _mask.WDTEnable = input.Get(wdtEn) == 0 ? OptionSwitch.DISABLE : OptionSwitch.ENABLE;
            // ihrc_Sel 0b00 gives 48 MHz and 0b10 gives 40 MHz; 0b01 and 0b11 both fall to the
            // default, which is 32 MHz, or 16 MHz when ihrc_Div reads 0.
            uint sysClkSel = input.Get(ihrc_Sel);
            switch (sysClkSel)
            {
                case 0b00:
                    _mask.SystemClock = SystemClock.CLOCK_48MHZ;
                    break;
                case 0b10:
                    _mask.SystemClock = SystemClock.CLOCK_40MHZ;
                    break;
                default:
                    _mask.SystemClock = SystemClock.CLOCK_32MHZ;
                    if (input.Get(ihrc_Div) == 0)
                    {
                        _mask.SystemClock = SystemClock.CLOCK_16MHZ;
                    }
                    break;
            }
            _mask.InputVoltage = (input.Get(cmos_TTL) == 0) ? InputVoltageLevel.CMOS : InputVoltageLevel.TTL;
            _mask.VDD = input.Get(vdd_Sel) == 0b10 ? VddVoltage.V3_0 : VddVoltage.V3_3;
            _mask.LvrInHaltMode = input.Get(lvrCon) == 0 ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            uint spi03_mode = input.Get(spi0_03_VSel);
            uint spi45_mode = input.Get(spi0_45_VSel);
            // Both select bits at 0 decode as QUAD, 0 then 1 as SINGLE, and any combination with
            // the pins 0 to 3 bit set decodes as DISABLE.
            if (spi03_mode == 0b0 && spi45_mode == 0b0)
            {
                _mask.Spi0AccessMode = SpiAccessMode.QUAD;
            }
            else if (spi03_mode == 0b0 && spi45_mode == 0b1)
            {
                _mask.Spi0AccessMode = SpiAccessMode.SINGLE;
            }
            else
            {
                _mask.Spi0AccessMode = SpiAccessMode.DISABLE;
            }
            _mask.Spi1AccessMode = input.Get(spi1_03_VSel) == 0b0 ? SpiAccessMode.SINGLE : SpiAccessMode.SPI3_0;
            _mask.IRAMEnable = input.Get(ilm_Ram_Set) == 0 ? OptionSwitch.ENABLE: OptionSwitch.DISABLE;
            _mask.PwmCurrent = GetPwmCurrentFromValue(input.Get(pwm_Voltage));
            // Only the low byte decides the result; the high byte is passed in but not examined.
            _mask.SpeakerImpedance = GetSpeakerImpedanceFromValue(input.Get(speaker_impedance_high), input.Get(speaker_impedance_low));
            // Only the exact FlashPrtIsp pattern counts as enabled; the ispOption bit itself is
            // not read.
            _mask.ISPOption = input.Get(flash_PRT) == FlashPrtIsp ? OptionSwitch.ENABLE : OptionSwitch.DISABLE;
            return _mask;
        }

        /// <summary>
        /// Reads the mask's current impedance: Ohm4 gives 0, Ohm16 gives 2, and Ohm8 or any other
        /// value gives 1.
        /// </summary>
        private uint GetSpeakerImpedanceLowByteData(SpeakerImpedance speakerImpedance)
        {
            switch (_mask.SpeakerImpedance)
            {
                case SpeakerImpedance.Ohm4:
                    return 0b000;
                case SpeakerImpedance.Ohm16:
                    return 0b010;
                case SpeakerImpedance.Ohm8:
                default:
                    return 0b001;
            }
        }

        /// <summary>
        /// Low byte 0 gives Ohm4 and 2 gives Ohm16; 1 and every unrecognised value give Ohm8, so a
        /// block holding 3 decodes as Ohm8.
        /// </summary>
        private SpeakerImpedance GetSpeakerImpedanceFromValue(uint highByte, uint lowByte)
        {
            switch (lowByte)
            {
                case 0b000:
                    return SpeakerImpedance.Ohm4;
                case 0b010:
                    return SpeakerImpedance.Ohm16;
                case 0b001:
                default:
                    return SpeakerImpedance.Ohm8;
            }
        }

        /// <summary>
        /// LARGE gives 0b1011 and ULTRA gives 0b1111; NORMAL and any other value give 0b0111.
        /// </summary>
        private uint GetValueFromPWMCurrent(PwmCurrent pwmCurrent)
        {
            switch (pwmCurrent)
            {
                case PwmCurrent.LARGE:
                    return PwmCurrentLarge;
                case PwmCurrent.ULTRA:
                    return PwmCurrentUltra;
                case PwmCurrent.NORMAL:
                default:
                    return PwmCurrentNormal;
            }
        }

        /// <summary>
        /// Any value other than 0b1011 or 0b1111 falls back to NORMAL, so an unrecognised field
        /// such as 0 reads as NORMAL current.
        /// </summary>
        private PwmCurrent GetPwmCurrentFromValue(uint value)
        {
            switch (value)
            {
                case 0b1011:
                    return PwmCurrent.LARGE;
                case 0b1111:
                    return PwmCurrent.ULTRA;
                case 0b0111:
                default:
                    return PwmCurrent.NORMAL;
            }
        }

        /// <summary>
        /// Fixed settings for the NX12/NX13 51A, 52A, 54A, 61A, 62A and 64A family: it writes the
        /// buzzer debounce (15), the HLDO voltage, the wait state, the GPIO enable masks and the
        /// peripheral switches, and sets roms to 0b101. Only rams depends on the Id.
        /// </summary>
        private void FixValueForNX13F51A(RegisterHelper helper)
        {
            helper.Set(bzwk_Time, PwmCurrentUltra);
            helper.Set(hldo_VSel, 0b10);
            helper.Set(wait_State, 0);
            helper.Set(spiLDO_Use, 0);
            helper.Set(aldo_Use, 0);
            helper.Set(pa_ON_L, 0);
            helper.Set(pa_ON_H, 0b00001110);
            helper.Set(pb_ON_L, 0b11000000);
            helper.Set(pc_ON_L, 0b11110000);
            helper.Set(fmc_Set, 0);
            helper.Set(i2c_Set, 0);
            helper.Set(uart1_Set, 0);
            helper.Set(spi0_IO_Set, 0);
            helper.Set(adc_Set, 0);
            helper.Set(spi0_Set, 0);
            helper.Set(spi1_Set, 0);
            helper.Set(pwm0_Set, 0);
            helper.Set(pwm1_Set, 0);
            helper.Set(tmr0_Set, 0);
            helper.Set(tmr1_Set, 0);
            helper.Set(tmr2_Set, 0);
            helper.Set(tmr3_Set, 0);
            helper.Set(nfc_Set, 0);
            helper.Set(swt_Set, 0);
            helper.Set(pwm_IP_Use, 0);
            helper.Set(dac0_IP_Use, 0);
            helper.Set(dac0_Set, 0);
            helper.Set(dac1_Set, 0);
            helper.Set(roms, 0b101);
            helper.Set(agc_Set, 0);
            helper.Set(dac_FIFO, 0);
            helper.Set(uart_FIFO, 0);
            helper.Set(pwm_Bit_Sel, 0);
            helper.Set(one_Ram, 0);
            helper.Set(spi0_FIFO, 0);
            // The 61A, 62A and 64A parts get rams 0b010; the remaining members of the family get
            // 0b011.
            if (_mask.Id == MaskRomId.NX12FS61A
                || _mask.Id == MaskRomId.NX13FS61A
                || _mask.Id == MaskRomId.NX12FM62A
                || _mask.Id == MaskRomId.NX12FM64A
                || _mask.Id == MaskRomId.NX13FM62A
                || _mask.Id == MaskRomId.NX13FM64A)
            {
                helper.Set(rams, 0b010);
            }
            else
            {
                helper.Set(rams, 0b011); // 1B00ram
            }
        }

        /// <summary>
        /// Applies the NX11FS21A settings first, then overrides roms from 0b101 to 0b111; reversing
        /// the two steps would leave roms at 0b101.
        /// </summary>
        private void FixValueForNX11FS2HA(RegisterHelper helper)
        {
            FixValueForNX11F21A(helper);
            helper.Set(roms, 0b111);
        }

        /// <summary>
        /// Same pattern as the NX11FS2HA variant, but with roms 0b110 in place of the 21A value
        /// 0b101.
        /// </summary>
        private void FixValueForNX11FS20A(RegisterHelper helper)
        {
            FixValueForNX11F21A(helper);
            helper.Set(roms, 0b110);
        }

        /// <summary>
        /// Also reached from the NX11FS2HA and NX11FS20A fix-ups, so those parts inherit
        /// nx11FS21A_Sim set to 1 and ilrc_Use cleared, along with the rams value 0b110.
        /// </summary>
        private void FixValueForNX11F21A(RegisterHelper helper)
        {
            helper.Set(bzwk_Time, PwmCurrentUltra);
            helper.Set(hldo_VSel, 0b10);
            helper.Set(wait_State, 0);
            helper.Set(nx11FS21A_Sim, 1);
            helper.Set(pa_ON_L, 0b11110011);
            helper.Set(pa_ON_H, 0b10001110);
            helper.Set(pb_ON_L, 0b11110000);
            helper.Set(fmc_Set, 0);
            helper.Set(uart1_Set, 0);
            helper.Set(spi0_Set, 0);
            helper.Set(pwm0_Set, 0);
            helper.Set(tmr0_Set, 0);
            helper.Set(tmr1_Set, 0);
            helper.Set(swt_Set, 0);
            helper.Set(pwm_IP_Use, 0);
            helper.Set(dac0_Set, 0);
            helper.Set(roms, 0b101);
            helper.Set(rams, 0b110); //128B
            helper.Set(gpio_Share, 0);
            helper.Set(pwm_Bit_Sel, 0);
            helper.Set(ilrc_Use, 0);
        }

        /// <summary>
        /// Forces aldo_VSel to 1, overriding the VDD-based value that Convert wrote earlier, and
        /// sets roms to 0b100 and rams to 0b110.
        /// </summary>
        private void FixValueForNX11F22A(RegisterHelper helper)
        {
            helper.Set(bzwk_Time, PwmCurrentUltra);
            helper.Set(hldo_VSel, 0b10);
            helper.Set(wait_State, 0);
            helper.Set(aldo_VSel, 1);
            helper.Set(pa_ON_L, 0b00000001);
            helper.Set(pa_ON_H, 0b00001110);
            helper.Set(pb_ON_L, 0b11000000);
            helper.Set(fmc_Set, 0);
            helper.Set(uart1_Set, 0);
            helper.Set(spi0_IO_Set, 0);
            helper.Set(spi0_Set, 0);
            helper.Set(pwm0_Set, 0);
            helper.Set(pwm1_Set, 0);
            helper.Set(tmr0_Set, 0);
            helper.Set(tmr1_Set, 0);
            helper.Set(swt_Set, 0);
            helper.Set(pwm_IP_Use, 0);
            helper.Set(dac0_Set, 0);
            helper.Set(roms, 0b100);
            helper.Set(rams, 0b110); //128B
            helper.Set(gpio_Share, 0);
            helper.Set(pwm_Bit_Sel, 0);
            helper.Set(ilrc_Use, 0);
        }
        /// <summary>
        /// Starts from the NX11FS22B settings, then clears dac0_IP_Use, replaces roms 0b100 with
        /// 0b011 and sets ilrc_Use to 1. These overrides depend on running after the base call.
        /// </summary>
        private void FixValueForNX11F23A(RegisterHelper helper)
        {
            FixValueForNX11F22A(helper);
            helper.Set(dac0_IP_Use, 0);
            helper.Set(roms, 0b011);
            helper.Set(ilrc_Use, 1);
        }
    }
}
