/*
 * Builds the NY5+ series chip list from the NY5Q entries of the application filter. It preselects
 * its own default id and keeps the added ids so Contains can answer from them.
 */
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.ViewModel.ICBody
{
    internal class NY5QSeries : ChipList
    {
        private IList<MaskRomId> Chips { get; } = new List<MaskRomId>();

        public NY5QSeries()
        {
            Initialize("NY5Q");
        }

        protected override void Add(MaskRomId id, Brush background)
        {
            // Items reuse the NY5 view model, so they show the same program, data, reserve, IO,
            // large PWM and open-drain columns.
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
                return "NY5+ Series";
            }
        }

        public override MaskRomId DefaultID
        {
            get
            {
                return MaskRomId.NY5S06_QPIP1;
            }
        }
    }
}
