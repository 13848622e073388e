/*
 * Builds the NY4 series chip list. Its items show program and data ROM size, the reserved ROM
 * range, an IO count and a large-current PWM mark. NY4Series fills itself from the NY4 entries of
 * the application filter and wraps each id's mask ROM body in an NY4ChipViewModel with the default
 * id preselected. It keeps the ids for Contains.
 */
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ICBody
{
    internal class NY4ChipViewModel : ChipViewModel
    {
        /// <summary>
        /// Stays empty unless the chip supports large-current PWM, in which case it becomes O.
        /// </summary>
        public string LargePWM { get; } = string.Empty;
        public NY4ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            int romK = micronMaskRom.RomSizeInWord >> 10;
            Data = string.Format("{0}K x {1}", romK, micronMaskRom.RomBusWidth);
            // Program size is capped at 64K. With a romK of 256 and ROM bus width w, Data shows
            // 256K x w but Program shows 64K x w.
            int programK = (romK <= 64) ? romK : 64;
            Program = string.Format("{0}K x {1}", programK, micronMaskRom.RomBusWidth);
            // X4 pads each address to at least four hex digits, so 0x0100 rather than 0x100.
            Reserve = string.Format("0x{0:X4}---0x{1:X4}", micronMaskRom.ReservedRomStartAddress, micronMaskRom.ReservedRomEndAddress);
            // When the chip supports the Unrelated function, one pin is counted separately, so 9
            // pins show as 8+1.
            IO = micronMaskRom.Supports(HardwareFunction.Unrelated) ? (micronMaskRom.Pins.Count - 1).ToString() + "+1" : micronMaskRom.Pins.Count.ToString();
            if (micronMaskRom.Supports(HardwareFunction.LargeCurrentPwm))
            {
                LargePWM = "O";
            }
        }
        public string Program { get; }
        public string Data { get; }
        public string Reserve { get; }
        public string IO { get; }
    }
    internal class NY4Series : ChipList
    {
        private IList<MaskRomId> Chips { get; } = new List<MaskRomId>();

        public NY4Series()
        {
            Initialize("NY4");
        }

        protected override void Add(MaskRomId id, Brush background)
        {
            var model = new NY4ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom)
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
                return "NY4 Series";
            }
        }
        public override MaskRomId DefaultID
        {
            get
            {
                return MaskRomId.NY4_POWER_DAC2248_051005;
            }
        }
    }
}
