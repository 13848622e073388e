/*
 * Holds 1 to Max pin models for LED strings and flags any that share a pin. Setting Count removes
 * models from the end, or appends new ones that take the next free pin and copy the previous
 * model's amount. CheckValid then marks every model whose pin is shared. Pins, Max and MaxLED
 * should be set before Count, because new models read them.
 */
using GalaSoft.MvvmLight;
using Quaneno.QCode.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.LEDStrip.SingleString
{
    class PinModelCollection: ViewModelBase
    {
        public IList<IoPin> Pins { get; set; }
        public int Count
        {
            get { return Items.Count; }
            set
            {
                // Clamps the value into 1..Max: with the default Max of 16, 0 gives 1 and 20 gives
                // 16.
                value = (value < 1) ? 1 : (value > Max) ? Max : value;
                if (Items.Count != value)
                {
                    while (Items.Count > value)
                    {
                        Items.RemoveAt(Items.Count - 1);
                    }
                    while (Items.Count < value)
                    {
                        // The initializer runs before Add, so Items.Count is still the old count.
                        // The new model gets its 1-based position as Text and the last item's
                        // amount, or 7 for the first item. Pins is assigned before PinOut, which
                        // the PinOut setter requires.
                        Items.Add(new PinModel(this)
                        {
                            Text = string.Format("{0}", Items.Count + 1),
                            MaxAmount = MaxLED,
                            Pins = this.Pins,
                            Amount = (Items.Count > 0) ? Items[Items.Count - 1].Amount : 7,
                            PinOut = this.GetPin(),
                        });
                    }
                    this.RaisePropertyChanged(nameof(Count));
                    CheckValid();
                }
            }
        }
        /// <summary>
        /// Returns the first pin no existing item uses. It falls back to the first entry of Pins
        /// when all pins are used or the collection is empty.
        /// </summary>
        private IoPin GetPin()
        {
            if (Items.Count > 0)
            {
                foreach (var pin in Pins)
                {
                    if (Items.FirstOrDefault(p => p.PinOut?.Equals(pin) == true) == null)
                    {
                        return pin;
                    }
                }
            }
            return Pins.FirstOrDefault();
        }
        public void CheckValid()
        {
            foreach (var item in this.Items)
            {
                // An item is valid when no other item's PinOut equals its own, so two items on the
                // same pin are both flagged.
                item.Valid = Items.Any(o => o != item && o.PinOut.Equals(item.PinOut)) == false;
            }
        }
        public bool Valid => Items.FirstOrDefault(o => o.Valid == false) == null;
        public PinModel this[int index] { get { return Items[index]; } }
        public ObservableCollection<PinModel> Items { get; } = new ObservableCollection<PinModel>();
        public int MaxLED { get; set; } = 1599;
        public int Max { get; set; } = 16;
    }
}
