/*
 * Builds chip-selection lists for two chip families, turning each mask-ROM body returned by the
 * service into a row of display strings. Each series asks ChipService for IDs under one name
 * filter and resolves each ID through MaskRomManager. It wraps the result in a row view model and
 * pre-selects the row whose ID equals its DefaultID. Row constructors derive sizes with bit
 * shifts. A supported feature shows as a count or "v", and an unsupported one as "-".
 */
using Quaneno.Core;
using Quaneno.QCode.Core.Service;

namespace Quaneno.QCode.Wpf.ViewModel.Option.ICBody
{
    class NX1ChipViewModel : ChipViewModel
    {
        public NX1ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            // Shifting right by 10 divides by 1024 and truncates: 4096 gives "4Kb", and 1500 gives
            // "1Kb".
            RAM = string.Format("{0}Kb", micronMaskRom.RamSize >> 10);
            // Shifting right by 9 divides by 512: 32768 words give "64Kb".
            OTP = string.Format("{0}Kb", micronMaskRom.RomSizeInWord >> 9);
            // Shifting right by 20 divides by 1048576, so 4194304 gives "4Mb". A positive size
            // below that still passes the check but shows "0Mb".
            Flash = micronMaskRom.SpiFlashRomSize > 0 ? string.Format("{0}Mb", micronMaskRom.SpiFlashRomSize >> 20) : "-";
            IO = micronMaskRom.Pins.Count.ToString();
            // A master shows "0" and a slave shows "1": master-only support gives "0 / -".
            SPI = string.Format("{0} / {1}", micronMaskRom.Supports(HardwareFunction.SPI_Master) ? "0" : "-", micronMaskRom.Supports(HardwareFunction.SPI_Slave) ? "1" : "-");
            // Timer_2 is checked first, so a chip supporting both Timer_2 and Timer_3 shows "2".
            Timer = micronMaskRom.Supports(HardwareFunction.Timer_2) ? "2" : micronMaskRom.Supports(HardwareFunction.Timer_3) ? "3" : "-";
            var pwmio = 0;
            // Counts the pins that can drive PWM output; a count of zero is shown as "-".
            foreach (var id in micronMaskRom.Pins)
            {
                if (id.Supports(MicronPinFunction.PWM_Output)) pwmio++;
            }
            PWMIO = pwmio > 0 ? pwmio.ToString() : "-";
            // The 8-channel flag is checked first and wins over the 4-channel one.
            ADC12 = micronMaskRom.Supports(HardwareFunction.ADC_12bit_8ch) ? "8-ch" : micronMaskRom.Supports(HardwareFunction.ADC_12bit_4ch) ? "4-ch" : "-";
            MIC = micronMaskRom.Supports(HardwareFunction.VoicePlayer) ? "v" : "-";
            I2C = micronMaskRom.Supports(HardwareFunction.I2C) ? "v" : "-";
            UART = micronMaskRom.Supports(HardwareFunction.UART) ? "v" : "-";
            PushPull = micronMaskRom.Supports(HardwareFunction.PushPull) ? "v" : "-";
            VR = micronMaskRom.Supports(HardwareFunction.VectorRouting) ? "v" : "-";
            MCP = micronMaskRom.SpiFlashRomSize > 0 ? "v" : "-";
        }

        public string RAM { get; }
        public string OTP { get; }
        public string Flash { get; }
        public string IO { get; }
        public string SPI { get; }
        public string Timer { get; }
        public string PWMIO { get; }
        public string ADC12 { get; }
        public string MIC { get; }
        public string I2C { get; }
        public string UART { get; }
        public string PushPull { get; }
        public string VR { get; }
        public string MCP { get; }
    }
    class NX1Series : ChipList
    {
        public NX1Series(ChipService service)
        {
            foreach (var id in service.GetBodies(new string[] { "NX1" }))
            {
                // IDs are compared as ints. Only the row whose ID equals DefaultID starts
                // selected, so if the filter does not return that ID, no row is selected.
                Add(new NX1ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
        }
        public override string Text => "NX1 OTP Series";

        public override MaskRomId DefaultID => MaskRomId.SN8P2922;
    }

    class NX1EFChipViewModel : ChipViewModel
    {
        public NX1EFChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            RAM = string.Format("{0}Kb", micronMaskRom.RamSize >> 10);
            // Below 65536 words the size is shifted by 6 and shown in Kb; otherwise it is shifted
            // by 16 and shown in Mb. For example, 32768 words give "512Kb" and 131072 give "2Mb".
            EF = micronMaskRom.RomSizeInWord < (1 << 16) ? string.Format("{0}Kb", micronMaskRom.RomSizeInWord >> 6) : string.Format("{0}Mb", micronMaskRom.RomSizeInWord >> 16);
            Flash = micronMaskRom.SpiFlashRomSize > 0 ? string.Format("{0}Mb", micronMaskRom.SpiFlashRomSize >> 20) : "-";
            IO = micronMaskRom.Pins.Count.ToString();
            SPI = Get_SPI01(micronMaskRom);
            Timer = Get_16_Bit_Timer(micronMaskRom);
            PWMIO = Get_PWM_IO(micronMaskRom);
            ADC12 = Get_12_Bit_ADC(micronMaskRom);
            MIC = micronMaskRom.Supports(HardwareFunction.VoicePlayer) ? "v" : "-";
            I2C = micronMaskRom.Supports(HardwareFunction.I2C) ? "v" : "-";
            UART = micronMaskRom.Supports(HardwareFunction.UART) ? "v" : "-";
            DualClock = micronMaskRom.Supports(HardwareFunction.PowerSaveClockDivider) ? "v" : "-";
            PWM = micronMaskRom.Supports(HardwareFunction.PWM) ? "v" : "-";
            DAC = micronMaskRom.Supports(HardwareFunction.DA_Converter) ? "v" : "-";
            NFCTag = micronMaskRom.Supports(HardwareFunction.NFC_Tag) ? "v" : "-";
            VR = micronMaskRom.Supports(HardwareFunction.VectorRouting) ? "v" : "-";
            MCP = micronMaskRom.SpiFlashRomSize > 0 ? "v" : "-";
        }
        /// <summary>
        /// The checks run in order Timer_2, Timer_3, Timer_4, and the first supported one wins. A
        /// chip flagged with both 2 and 4 shows "2".
        /// </summary>
        public static string Get_16_Bit_Timer(IMicronMaskRom micronMaskRom)
        {
            if (micronMaskRom.Supports(HardwareFunction.Timer_2)) return "2";
            if (micronMaskRom.Supports(HardwareFunction.Timer_3)) return "3";
            if (micronMaskRom.Supports(HardwareFunction.Timer_4)) return "4";
            return "-";
        }
        /// <summary>
        /// The 8-channel flag wins when both ADC flags are set.
        /// </summary>
        public static string Get_12_Bit_ADC(IMicronMaskRom micronMaskRom)
        {
            if (micronMaskRom.Supports(HardwareFunction.ADC_12bit_8ch)) return "8-ch";
            if (micronMaskRom.Supports(HardwareFunction.ADC_12bit_4ch)) return "4-ch";
            return "-";
        }
        public static string Get_SPI01(IMicronMaskRom micronMaskRom)
        {
            var spi0 = micronMaskRom.Supports(HardwareFunction.SPI_Master) ? "0" : "-";
            var spi1 = micronMaskRom.Supports(HardwareFunction.SPI_Slave) ? "1" : "-";
            // Each half is filled on its own: slave-only support gives "- / 1", and neither gives
            // "- / -".
            return $"{spi0} / {spi1}";
        }
        public static string Get_PWM_IO(IMicronMaskRom micronMaskRom)
        {
            var pwmio = 0;
            foreach (var id in micronMaskRom.Pins)
            {
                if (id.Supports(MicronPinFunction.PWM_Output)) pwmio++;
            }
            // A pin list with no PWM-capable pins, including an empty list, gives "-".
            return pwmio > 0 ? pwmio.ToString() : "-";
        }
        public string RAM { get; }
        public string EF { get; }
        public string Flash { get; }
        public string IO { get; }
        public string SPI { get; }
        public string Timer { get; }
        public string PWMIO { get; }
        public string ADC12 { get; }
        public string MIC { get; }
        public string I2C { get; }
        public string UART { get; }
        public string PWM { get; }
        public string DualClock { get; }
        public string DAC { get; }
        public string NFCTag { get; }
        public string VR { get; }
        public string MCP { get; }
    }
    class NX1EFSeries : ChipList
    {
        public NX1EFSeries(ChipService service)
        {
            foreach (var id in service.GetBodies(new string[] { "NX1EF" }))
            {
                // Uses the same selection rule as the OTP series, with the NX1EF filter and its
                // own default ID.
                Add(new NX1EFChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
        }
        public override string Text => "NX1 EF Series";

        public override MaskRomId DefaultID => MaskRomId.SN8P2911;
    }
}
