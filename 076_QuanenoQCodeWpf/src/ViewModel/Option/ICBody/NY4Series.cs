/*
 * Builds chip-selection lists for several chip series. Each list class asks ChipService for body
 * IDs under one or more name filters, then resolves each ID through MaskRomManager. It wraps the
 * result in a row view model and pre-selects the row whose ID matches DefaultID. Filters are
 * queried one after another, so rows come out grouped in filter order. Rows share a size rule:
 * Data shows the word count in K units, and Program caps that at 64K; both show the ROM bus width.
 * Reserve prints the reserved address range in hex.
 */
using Quaneno.Core;
using Quaneno.QCode.Core.Service;

namespace Quaneno.QCode.Wpf.ViewModel.Option.ICBody
{
    class NY4ChipViewModel : ChipViewModel
    {
        public NY4ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            // Shifting right by 10 divides by 1024 and truncates: 131072 words give 128.
            int data = micronMaskRom.RomSizeInWord >> 10;
            Data = string.Format("{0}K x {1}", data, micronMaskRom.RomBusWidth);
            // Program is capped at 64. With a bus width of 16, a data value of 128 gives "64K x
            // 16", while 32 stays "32K x 16".
            int program = data <= 64 ? data : 64;
            Program = string.Format("{0}K x {1}", program, micronMaskRom.RomBusWidth);
            // X4 pads each address to at least four uppercase hex digits: 7936 and 8191 give
            // "0x1F00---0x1FFF". A larger address prints more digits.
            Reserve = string.Format("0x{0:X4}---0x{1:X4}", micronMaskRom.ReservedRomStartAddress, micronMaskRom.ReservedRomEndAddress);
            // With Segment_IO_Mapping, one pin is shown apart as "+1", so 13 pins give "12+1";
            // otherwise 13 pins give "13".
            IO = micronMaskRom.Supports(HardwareFunction.Segment_IO_Mapping) ? (micronMaskRom.Pins.Count - 1).ToString() + "+1" : micronMaskRom.Pins.Count.ToString();

            LargePWM = micronMaskRom.Supports(HardwareFunction.Large_PWM_Module) ? "v" : "-";
        }
        public string Program { get; }
        public string Data { get; }
        public string Reserve { get; }
        public string IO { get; }

        public string LargePWM { get; } = string.Empty;
    }
    class NY4Series : ChipList
    {
        public NY4Series(ChipService service)
        {
            // The three filters run in sequence, so NY4P rows come first, then NY4A, then NY4B.
            foreach (var id in service.GetBodies(new string[] { "NY4P" }))
            {
                Add(new NY4ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY4A" }))
            {
                Add(new NY4ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY4B" }))
            {
                Add(new NY4ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
        }
        public override string Text => "NY4 Series";
        /// <summary>
        /// If this ID is not among the returned bodies, the list starts with no row selected.
        /// </summary>
        public override MaskRomId DefaultID => MaskRomId.R10L351;
    }
    class NY5ChipViewModel : ChipViewModel
    {
        public NY5ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            int data = micronMaskRom.RomSizeInWord >> 10;
            Data = string.Format("{0}K x {1}", data, micronMaskRom.RomBusWidth);
            int program = data <= 64 ? data : 64;
            Program = string.Format("{0}K x {1}", program, micronMaskRom.RomBusWidth);
            Reserve = string.Format("0x{0:X4}---0x{1:X4}", micronMaskRom.ReservedRomStartAddress, micronMaskRom.ReservedRomEndAddress);
            // This row never uses the "+1" form, even when the chip supports Segment_IO_Mapping.
            IO = micronMaskRom.Pins.Count.ToString();
            LargePWM = micronMaskRom.Supports(HardwareFunction.Large_PWM_Module) ? "v" : "-";
            OpenDrain = micronMaskRom.Supports(HardwareFunction.OpenDrain) ? "v" : "-";
        }
        public string Program { get; }
        public string Data { get; }
        public string Reserve { get; }
        public string IO { get; }

        public string LargePWM { get; } = string.Empty;
        public string OpenDrain { get; } = string.Empty;
    }
    class NY5Series : ChipList
    {
        public NY5Series(ChipService service)
        {
            // Four filters are queried in order, so rows are grouped as NY5P, NY5A, NY5B, then
            // NY5C.
            foreach (var id in service.GetBodies(new string[] { "NY5P" }))
            {
                Add(new NY5ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY5A" }))
            {
                Add(new NY5ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY5B" }))
            {
                Add(new NY5ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY5C" }))
            {
                Add(new NY5ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
        }
        public override string Text => "NY5 Series";

        public override MaskRomId DefaultID => MaskRomId.R10L349;
    }
    class NY5QSeries : ChipList
    {
        public NY5QSeries(ChipService service)
        {
            // Reuses the NY5 row layout, filled only from the NY5Q filter.
            foreach (var id in service.GetBodies(new string[] { "NY5Q" }))
            {
                Add(new NY5ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
        }
        public override string Text => "NY5+ Series";

        public override MaskRomId DefaultID => MaskRomId.R10L341;
    }

    class NY6ChipViewModel : ChipViewModel
    {
        public NY6ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            int data = micronMaskRom.RomSizeInWord >> 10;
            Data = string.Format("{0}K x {1}", data, micronMaskRom.RomBusWidth);
            int program = data <= 64 ? data : 64;
            Program = string.Format("{0}K x {1}", program, micronMaskRom.RomBusWidth);
            Reserve = string.Format("0x{0:X4}---0x{1:X4}", micronMaskRom.ReservedRomStartAddress, micronMaskRom.ReservedRomEndAddress);
            // Uses the same "+1" split as NY4 when Segment_IO_Mapping is supported.
            IO = micronMaskRom.Supports(HardwareFunction.Segment_IO_Mapping) ? (micronMaskRom.Pins.Count - 1).ToString() + "+1" : micronMaskRom.Pins.Count.ToString();

            PWM = micronMaskRom.Supports(HardwareFunction.PWM) ? "v" : "-";
            DAC = micronMaskRom.Supports(HardwareFunction.DA_Converter) ? "v" : "-";
            // SPI here is only a yes or no for master support, unlike the "0 / 1" form used for
            // NX1 chips.
            SPI = micronMaskRom.Supports(HardwareFunction.SPI_Master) ? "v" : "-";
        }
        public string Program { get; }
        public string Data { get; }
        public string Reserve { get; }
        public string IO { get; }

        public string PWM { get; }
        public string DAC { get; }

        public string SPI { get; }
    }
    class NY6Series : ChipList
    {
        public NY6Series(ChipService service)
        {
            foreach (var id in service.GetBodies(new string[] { "NY6P" }))
            {
                Add(new NY6ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY6A" }))
            {
                Add(new NY6ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY6B" }))
            {
                Add(new NY6ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY6C" }))
            {
                Add(new NY6ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
        }
        public override string Text => "NY6 Series";

        public override MaskRomId DefaultID => MaskRomId.R10L361;
    }
    /// <summary>
    /// Display row for one VALRATRA chip; sizes and the "+1" IO form follow the NY4 rules.
    /// </summary>
    class NY7ChipViewModel : ChipViewModel
    {
        public NY7ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            int data = micronMaskRom.RomSizeInWord >> 10;
            Data = string.Format("{0}K x {1}", data, micronMaskRom.RomBusWidth);
            int program = data <= 64 ? data : 64;
            Program = string.Format("{0}K x {1}", program, micronMaskRom.RomBusWidth);
            Reserve = string.Format("0x{0:X4}---0x{1:X4}", micronMaskRom.ReservedRomStartAddress, micronMaskRom.ReservedRomEndAddress);
            IO = micronMaskRom.Supports(HardwareFunction.Segment_IO_Mapping) ? (micronMaskRom.Pins.Count - 1).ToString() + "+1" : micronMaskRom.Pins.Count.ToString();
            PWM = micronMaskRom.Supports(HardwareFunction.PWM) ? "v" : "-";
            DAC = micronMaskRom.Supports(HardwareFunction.DA_Converter) ? "v" : "-";
            // PushPull takes the place of the SPI column that NY6 rows have.
            PushPull = micronMaskRom.Supports(HardwareFunction.PushPull) ? "v" : "-";
        }
        public string Program { get; }
        public string Data { get; }
        public string Reserve { get; }
        public string IO { get; }

        public string PWM { get; } = string.Empty;
        public string DAC { get; } = string.Empty;
        public string PushPull { get; } = string.Empty;
    }
    class NY7Series : ChipList
    {
        public NY7Series(ChipService service)
        {
            // Three filters are queried in order, grouping rows as NY7A, NY7B, then NY7C.
            foreach (var id in service.GetBodies(new string[] { "NY7A" }))
            {
                Add(new NY7ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY7B" }))
            {
                Add(new NY7ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
            foreach (var id in service.GetBodies(new string[] { "NY7C" }))
            {
                Add(new NY7ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
        }
        public override string Text => "VALRATRA Series";

        public override MaskRomId DefaultID => MaskRomId.R10L371;
    }

    class NY9TChipViewModel : ChipViewModel
    {
        public NY9TChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            int data = micronMaskRom.RomSizeInWord >> 10;
            Data = string.Format("{0}K x {1}", data, micronMaskRom.RomBusWidth);
            int program = data <= 64 ? data : 64;
            Program = string.Format("{0}K x {1}", program, micronMaskRom.RomBusWidth);
            Reserve = string.Format("0x{0:X4}---0x{1:X4}", micronMaskRom.ReservedRomStartAddress, micronMaskRom.ReservedRomEndAddress);
            // IO is always the plain pin count here, with no "+1" split.
            IO = micronMaskRom.Pins.Count.ToString();
            var touchio = 0;
            var pwmio = 0;
            // One pass counts both kinds, so a pin that supports touch and PWM adds to both
            // counts.
            foreach (var id in micronMaskRom.Pins)
            {
                if (id.Supports(MicronPinFunction.TouchPad)) touchio++;
                if (id.Supports(MicronPinFunction.PWM_Output)) pwmio++;
            }
            // A count of zero, including an empty pin list, is shown as "-".
            TouchIO = touchio > 0 ? $"{touchio}" : "-";
            PWMIO = pwmio > 0 ? $"{pwmio}" : "-";
        }
        public string Program { get; }
        public string Data { get; }
        public string Reserve { get; }
        public string IO { get; }
        public string TouchIO { get; }
        public string PWMIO { get; }
    }
    class NY9TSeries : ChipList
    {
        public NY9TSeries(ChipService service)
        {
            // Filled from the single NY9T filter, with DefaultID deciding which row starts
            // selected.
            foreach (var id in service.GetBodies(new string[] { "NY9T" }))
            {
                Add(new NY9TChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom) { IsSelected = (int)id == (int)DefaultID });
            }
        }
        public override string Text => "NY9T Series";

        public override MaskRomId DefaultID => MaskRomId.R10L239;
    }
}
