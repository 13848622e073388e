/*
 * Builds the NY8 series chip list. Its items show program and data ROM sizes, RAM size with bus
 * width, and an IO count. NY8Series fills itself from the NY8 entries of the application filter
 * and wraps each id's mask ROM body in an NY8ChipViewModel. It preselects the default id and
 * records each id for Contains.
 */
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ICBody
{
    internal class NY8ChipViewModel : ChipViewModel
    {
        public NY8ChipViewModel(IMicronMaskRom micronMaskRom) : base(micronMaskRom)
        {
            int romK = micronMaskRom.RomSizeInWord >> 10;
            Data = string.Format("{0}K x {1}", romK, micronMaskRom.RomBusWidth);
            // Program is capped at 64K while Data shows the full size, so a romK of 96 gives 64K
            // and 96K.
            int programK = (romK <= 64) ? romK : 64;
            Program = string.Format("{0}K x {1}", programK, micronMaskRom.RomBusWidth);
            RAM = string.Format("0x{0}K x {1}", micronMaskRom.RamSize, micronMaskRom.RamBusWidth);
            // A chip supporting the Unrelated function shows its pins as the count minus one, plus
            // one, such as 15+1 for 16 pins.
            IO = micronMaskRom.Supports(HardwareFunction.Unrelated) ? (micronMaskRom.Pins.Count - 1).ToString() + "+1" : micronMaskRom.Pins.Count.ToString();
        }

        public string Program { get; }
        public string Data { get; }
        public string RAM { get; }
        public string IO { get; }
    }
    internal class NY8Series : ChipList
    {
        private IList<MaskRomId> Chips { get; } = new List<MaskRomId>();

        public NY8Series()
        {
            Initialize("NY8");
        }

        protected override void Add(MaskRomId id, Brush background)
        {
            var model = new NY8ChipViewModel(MaskRomManager.GetBody(id) as IMicronMaskRom)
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
                return "NY8 Series";
            }
        }

        public override MaskRomId DefaultID
        {
            get
            {
                return MaskRomId.NY8B062D_QFN32;
            }
        }
    }

}
