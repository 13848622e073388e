/*
 * Holds option results keyed by option item, with typed lookups and a fixed display order. Both
 * TryGetOptionResult overloads succeed only when the key exists, the stored result has the
 * requested generic type, and it reports IsOK. Sort reorders entries by each option's position in
 * a fixed list.
 */
using System;
using System.Collections.Generic;
using Quaneno.Util;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.QWriter.Core.Collection
{
    internal abstract class Abstract_GlobalOptionCollection : ObservableDictionary<OptionItem, IOptionResult>
    {
        /// <summary>
        /// Example: an entry stored as OptionResult&lt;int&gt; but asked for as
        /// OptionResult&lt;string&gt; casts to null and returns false. An entry of the right type
        /// whose IsOK is false also returns false, but optionValue is still set.
        /// </summary>
        internal bool TryGetOptionResult<T>(OptionItem option, out OptionResult<T> optionValue)
        {

            optionValue = null;
            if (!ContainsKey(option)) return false;
            optionValue = this[option] as OptionResult<T>;
            return optionValue != null && optionValue.IsOK;
        }

        internal bool TryGetOptionResult<T>(OptionItem option, out PinOptionResult<T> optionValue)
        {
            optionValue = null;
            if (!ContainsKey(option)) return false;
            optionValue = this[option] as PinOptionResult<T>;
            return optionValue != null && optionValue.IsOK;
        }

        /// <summary>
        /// Options missing from the list get index -1, so they sort before every listed option and
        /// compare equal to each other.
        /// </summary>
        internal void Sort()
        {
            base.Sort(
                new Comparer<OptionItem>(new OptionItem[]
                {
                    OptionItem.OscillatorMode,
                    OptionItem.OscillatorFrequency,
                    OptionItem.OscillatorClock,
                    OptionItem.ExternalClock,
                    OptionItem.LowOscillatorClock,
                    OptionItem.LVR,
                    OptionItem.External_Reset,
                    OptionItem.WatchDogTimer,
                    OptionItem.WDTEvent,
                    OptionItem.WDTTimeBase,
                    OptionItem.Timer0Edge,
                    OptionItem.Timer0Prescaler,
                    OptionItem.Timer0Source,
                    OptionItem.InternalReset,
                    OptionItem.ExternalClockSource,
                    OptionItem.ExternalClockToInstClock,
                    OptionItem.StartupClock,
                    OptionItem.ExternalClockFrequency,
                    OptionItem.LXT_BackupControl,
                    OptionItem.INTSource,
                    OptionItem.NY8A053BPwmOutputPin,
                    OptionItem.NY8A053BPwm2OutputPin,
                    OptionItem.NY8A053BPwm3OutputPin,
                    OptionItem.NY8A053BPwm4OutputPin,
                    OptionItem.NY8A053BIrOutputPin,
                    OptionItem.NY8A053BBuzzerOutputPin,
                    OptionItem.PAIH,
                    OptionItem.PAIL,
                    OptionItem.NY8A054BHdckOutputPin,
                    OptionItem.UartPin,
                    OptionItem.CrystalLoadCapacitance,
                    OptionItem.TRIMOSC,
                }));
        }

        private class Comparer<T> : IComparer<T>
        {
            private readonly T[] _Items;

            internal Comparer(T[] items)
            {
                _Items = items;
            }

            #region IComparer<T> members
            /// <summary>
            /// Orders by position in the list; for example, OscillatorMode (index 0) against LVR
            /// (index 5) gives -1. A new list is built and searched on each call, so each
            /// comparison costs time linear in the list length.
            /// </summary>
            public int Compare(T x, T y)
            {
                var items = new List<T>(_Items);

                if (items.IndexOf(x) > items.IndexOf(y))
                    return 1;
                else if (items.IndexOf(x) < items.IndexOf(y))
                    return -1;
                else
                    return 0;
            }
            #endregion
        }
    }
}
