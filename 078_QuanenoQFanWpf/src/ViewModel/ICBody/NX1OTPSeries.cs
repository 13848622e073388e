/*
 * Builds the NX1 OTP series list and the specification strings each of its chips shows. NX1Series
 * fills itself through Initialize with the NX1 series key and wraps each chip's mask ROM body in
 * an NX1ChipViewModel. It preselects the series default and records each id for Contains. The view
 * model computes every string once in its constructor, formatting sizes by shifts and marking each
 * feature with V if supported or a dash if not.
 */
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ICBody
{
    internal class NX1ChipViewModel : ChipViewModel
    {
        public NX1ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            RAM = string.Format("{0}KB", micronMaskRom.RamSize >> 10);
            // OTP size is the word count in K, doubled. For example, 32768 words gives (32768 >>
            // 10) * 2 and shows 64KB.
            OTP = string.Format("{0}KB", (micronMaskRom.RomSizeInWord >> 10) * 2);
            // A positive flash size shifted by 20 gives Mb, so 4194304 shows 4Mb. Zero shows a
            // dash.
            Flash = (micronMaskRom.SpiFlashRomSize > 0L) ? string.Format("{0}Mb", micronMaskRom.SpiFlashRomSize >> 20) : "-";
            IO = micronMaskRom.Pins.Count.ToString();
            SPI = string.Format("{0} / {1}", micronMaskRom.Supports(HardwareFunction.Spi0) ? "V" : "-", micronMaskRom.Supports(HardwareFunction.Spi1) ? "V" : "-");
            // Timer2 takes precedence over Timer3, and Timer4 is not checked for this series.
            Timer = micronMaskRom.Supports(HardwareFunction.Timer2) ? "2" : (micronMaskRom.Supports(HardwareFunction.Timer3) ? "3" : "-");
            // Pins offering PWM are counted, and a count of zero shows as a dash.
            int pwmPinCount = 0;
            foreach (var pin in micronMaskRom.Pins)
            {
                if (pin.Supports(MicronPinFunction.PwmPin))
                {
                    pwmPinCount++;
                }
            }
            PWMIO = (pwmPinCount > 0) ? pwmPinCount.ToString() : "-";
            // The dash is the default. The Adc4 check runs after the Adc8 one, so a chip that
            // reports both ends with 4-ch.
            ADC12 = "-";
            if (micronMaskRom.Supports(HardwareFunction.Adc8))
            {
                ADC12 = "8-ch";
            }
            if (micronMaskRom.Supports(HardwareFunction.Adc4))
            {
                ADC12 = "4-ch";
            }
            MIC = micronMaskRom.Supports(HardwareFunction.Microphone) ? "V" : "-";
            I2C = micronMaskRom.Supports(HardwareFunction.I2c) ? "V" : "-";
            UART = micronMaskRom.Supports(HardwareFunction.Uart) ? "V" : "-";
            PushPull = micronMaskRom.Supports(HardwareFunction.PushPull) ? "V" : "-";
            VR = micronMaskRom.Supports(HardwareFunction.VoltageRegulator) ? "V" : "-";
            // MCP is marked whenever the chip has SPI flash, using the same test as Flash.
            MCP = (micronMaskRom.SpiFlashRomSize > 0L) ? "V" : "-";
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
    internal class NX1Series : ChipList
    {
        private IList<MaskRomId> Chips { get; } = new List<MaskRomId>();

        public NX1Series()
        {
            Initialize("NX1");
        }

        protected override void Add(MaskRomId id, Brush background)
        {
            // The series default is preselected as its item is created.
            var model = new NX1ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom)
            {
                IsSelected = (id == DefaultID),
                BackgroundBrush = background
            };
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
                return "NX1 OTP Series";
            }
        }

        public override MaskRomId DefaultID
        {
            get
            {
                return MaskRomId.NX133_64K_WS_TC01;
            }
        }
    }
}
