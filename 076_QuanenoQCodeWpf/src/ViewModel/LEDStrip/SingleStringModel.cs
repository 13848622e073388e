/*
 * Loads saved pin options into a PinModelCollection for a single LED string, falling back to one
 * default entry when the list is empty.
 */
using Quaneno.QCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Wpf.ViewModel.LEDStrip.SingleString;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
    class SingleStringModel: StripSettingBase
    {
        public PinModelCollection Collection { get; set; }

        public void Load(IList<PinOption> list)
        {
            Collection.Count = list.Count;
            // Count is clamped to at least 1, so an empty list still leaves one item, which gets
            // amount 100 and the first pin.
            if (list.Count < 1)
            {
                Collection[0].Amount = 100;
                Collection[0].PinOut = Collection.Pins.FirstOrDefault();
                return;
            }
            // At most 16 entries are copied.
            for (int i = 0; i < list.Count && i < 16; i++)
            {
                Collection[i].PinOut = list[i].PinOut;
                Collection[i].Amount = list[i].Amount;
            }
        }
        public bool Valid => this.Collection.Valid;
    }
}
