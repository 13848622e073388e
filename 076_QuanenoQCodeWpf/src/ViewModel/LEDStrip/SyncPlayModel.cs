/*
 * Settings for playing several LED strings in sync: a frame count, and a PinModelCollection loaded
 * from saved pin options. CheckPinValid requires every output pin to be on the same port as the
 * first item's pin. It reports the first mismatch through MessageService.
 */
using Quaneno.QCode.Wpf.ViewModel.LEDStrip.SingleString;
using Quaneno.QCode.Core.Project;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip
{
    class SyncPlayModel : StripSettingBase
    {
        public int FrameCount
        {
            get { return _FrameCount; }
            set
            {
                if (_FrameCount != value)
                {
                    _FrameCount = value;
                    RaisePropertyChanged(nameof(FrameCount));
                }
            }
        }
        private int _FrameCount = 1;
        public PinModelCollection Collection { get; set; }
        public void Load(IList<PinOption> list)
        {
            Collection.Count = list.Count;
            // An empty list leaves one item with amount 7 and the first pin.
            if (list.Count < 1)
            {
                Collection[0].Amount = 7;
                Collection[0].PinOut = Collection.Pins.FirstOrDefault();
                return;
            }
            // The loop runs over the clamped collection count, so saved options beyond Max are not
            // loaded.
            for (int i = 0; i < Collection.Count; i++)
            {
                Collection[i].Amount = list[i].Amount;
                Collection[i].PinOut = list[i].PinOut;
            }
        }
        public bool Valid => this.Collection.Valid;
        public bool CheckPinValid()
        {
            foreach(var item in Collection.Items)
            {
                // Every item's port is compared with item 0's. The check stops and shows the
                // message at the first mismatch.
                if(item.PinOut.Port != Collection[0].PinOut.Port)
                {
                    MessageService.Show(116, Collection[0].PinOut.Port);
                    return false;
                }
            }
            return true;
        }
    }
}
