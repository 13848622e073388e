/*
 * Builds the NX1 EF series list and the row of specification text shown for each of its chips.
 * NX1EFSeries wraps each filtered id's mask ROM body in an NX1EFChipViewModel, preselects the
 * series default and records the id so Contains can answer without scanning the items. The view
 * model turns sizes into KB or Mb strings by bit shifts. It marks feature support with V or a
 * dash, and gives counts for timers, PWM pins and ADC channels.
 */
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ICBody
{
    internal class NX1EFChipViewModel : ChipViewModel
    {
        public NX1EFChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            // Shifting by 10 turns bytes into KB and truncates, so a RamSize of 8192 shows 8KB.
            RAM = string.Format("{0}KB", micronMaskRom.RamSize >> 10);
            // The word count is shifted by 16, so 262144 shows 4Mb and anything below 65536 shows
            // 0Mb.
            EF = string.Format("{0}Mb", micronMaskRom.RomSizeInWord >> 16);
            // A positive flash size is shifted by 20, so 8388608 shows 8Mb. A zero size shows a
            // dash.
            Flash = (micronMaskRom.SpiFlashRomSize > 0L) ? string.Format("{0}Mb", micronMaskRom.SpiFlashRomSize >> 20) : "-";
            IO = micronMaskRom.Pins.Count.ToString();
            SPI = Get_SPI01(micronMaskRom);
            Timer = Get_16_Bit_Timer(micronMaskRom);
            PWMIO = Get_PWM_IO(micronMaskRom);
            ADC12 = Get_12_Bit_ADC(micronMaskRom);
            MIC = micronMaskRom.Supports(HardwareFunction.Microphone) ? "V" : "-";
            I2C = micronMaskRom.Supports(HardwareFunction.I2c) ? "V" : "-";
            UART = micronMaskRom.Supports(HardwareFunction.Uart) ? "V" : "-";
            DualClock = micronMaskRom.Supports(HardwareFunction.DualClock) ? "V" : "-";
            PWM = micronMaskRom.Supports(HardwareFunction.Pwm) ? "V" : "-";
            DAC = micronMaskRom.Supports(HardwareFunction.DAC) ? "V" : "-";
            NFCTag = micronMaskRom.Supports(HardwareFunction.NFCTag) ? "V" : "-";
            VR = micronMaskRom.Supports(HardwareFunction.VoltageRegulator) ? "V" : "-";
            // MCP uses the same flash size test as Flash, so the two always agree on whether flash
            // is present.
            MCP = (micronMaskRom.SpiFlashRomSize > 0L) ? "V" : "-";
        }

        /// <summary>
        /// The checks run in order, so the first supported function among Timer2, Timer3 and Timer4
        /// decides the text. A chip with none of them shows a dash.
        /// </summary>
        public static string Get_16_Bit_Timer(IMicronMaskRom micronMaskRom)
        {
            if (micronMaskRom.Supports(HardwareFunction.Timer2))
            {
                return "2";
            }

            if (micronMaskRom.Supports(HardwareFunction.Timer3))
            {
                return "3";
            }

            if (micronMaskRom.Supports(HardwareFunction.Timer4))
            {
                return "4";
            }

            return "-";
        }
        /// <summary>
        /// Adc8 is tested first, so a chip that reports both Adc8 and Adc4 shows 8-ch.
        /// </summary>
        public static string Get_12_Bit_ADC(IMicronMaskRom micronMaskRom)
        {
            if (micronMaskRom.Supports(HardwareFunction.Adc8))
            {
                return "8-ch";
            }

            if (micronMaskRom.Supports(HardwareFunction.Adc4))
            {
                return "4-ch";
            }

            return "-";
        }
        public static string Get_SPI01(IMicronMaskRom micronMaskRom)
        {
            // Each SPI port gets its own mark, for example V / - when only SPI0 is supported.
            string s_SPI0 = micronMaskRom.Supports(HardwareFunction.Spi0) ? "V" : "-";
            string s_SPI1 = micronMaskRom.Supports(HardwareFunction.Spi1) ? "V" : "-";
            return s_SPI0 + " / " + s_SPI1;
        }
        public static string Get_PWM_IO(IMicronMaskRom micronMaskRom)
        {
            // Counts the pins that list PWM among their functions. A count of zero is shown as a
            // dash rather than 0.
            int pwmPinCount = 0;
            foreach (var pin in micronMaskRom.Pins)
            {
                if (pin.Supports(MicronPinFunction.PwmPin))
                {
                    pwmPinCount++;
                }
            }
            return pwmPinCount > 0 ? pwmPinCount.ToString() : "-";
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
    internal class NX1EFSeries : ChipList
    {
        /// <summary>
        /// Ids are added in the same order as the items and kept so Contains checks the id list
        /// rather than the view models.
        /// </summary>
        private IList<MaskRomId> Chips { get; } = new List<MaskRomId>();

        public NX1EFSeries()
        {
            Initialize("NX1EF");
        }

        protected override void Add(MaskRomId id, Brush background)
        {
            // IsSelected is set in the initializer, so the series default is already selected when
            // it enters the collection.
            var model = new NX1EFChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom)
            {
                IsSelected = (id == DefaultID),
                BackgroundBrush = background
            };
            // base.Add puts the model into the observable collection, raising its change
            // notification, before the id is recorded.
            base.Add(model);
            Chips.Add(id);
        }
        public override bool Contains(MaskRomId id)
        {
            return Chips.Contains(id);
        }
        public override string Text
        {
            get
            {
                return "NX1 EF Series";
            }
        }
        public override MaskRomId DefaultID
        {
            get
            {
                return MaskRomId.NX1EF32_256K_WS_TC01;
            }
        }
    }
}
