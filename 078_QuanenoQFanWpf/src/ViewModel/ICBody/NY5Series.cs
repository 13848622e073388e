/*
 * Builds the NY5 series chip list and the item view model that it shares with the NY5+ list. Each
 * NY5ChipViewModel works out its program and data ROM sizes, reserved ROM range and pin count once
 * in its constructor. It flags large-current PWM and open-drain support with O. NY5Series fills
 * itself from the NY5 filter entries and preselects its default id.
 */
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ICBody
{
    internal class NY5ChipViewModel : ChipViewModel
    {
        /// <summary>
        /// LargePWM and OpenDrain start as empty text and become O only when the matching function
        /// is supported.
        /// </summary>
        public string LargePWM { get; } = string.Empty;
        public string OpenDrain { get; } = string.Empty;

        public NY5ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            int romK = micronMaskRom.RomSizeInWord >> 10;
            Data = string.Format("{0}K x {1}", romK, micronMaskRom.RomBusWidth);
            // Program size is capped at 64K, so a romK of 128 gives Program 64K and Data 128K,
            // each times the ROM bus width.
            int programK = (romK <= 64) ? romK : 64;
            Program = string.Format("{0}K x {1}", programK, micronMaskRom.RomBusWidth);
            Reserve = string.Format("0x{0:X4}---0x{1:X4}", micronMaskRom.ReservedRomStartAddress, micronMaskRom.ReservedRomEndAddress);
            // Unlike the NY4 and NY8 items, no pin is counted separately here, so IO is the plain
            // pin count.
            IO = micronMaskRom.Pins.Count.ToString();
            if (micronMaskRom.Supports(HardwareFunction.LargeCurrentPwm))
            {
                LargePWM = "O";
            }
            if (micronMaskRom.Supports(HardwareFunction.OpenDrainPin))
            {
                OpenDrain = "O";
            }
        }
        public string Program { get; }
        public string Data { get; }
        public string Reserve { get; }
        public string IO { get; }
    }
    internal class NY5Series : ChipList
    {
        private IList<MaskRomId> Chips { get; } = new List<MaskRomId>();

        public NY5Series()
        {
            Initialize("NY5");
        }
        protected override void Add(MaskRomId id, Brush background)
        {
            var model = new NY5ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom)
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
                return "NY5 Series";
            }
        }
        public override MaskRomId DefaultID
        {
            get
            {
                return MaskRomId.NY5D01_ELC2;
            }
        }
    }
}
