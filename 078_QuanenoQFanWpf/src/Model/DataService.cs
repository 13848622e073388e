/*
 * Tracks the single currently loaded DataItem and re-publishes its changes as typed events. Load
 * swaps the tracked item, moving the property subscription from the old item to the new one before
 * raising OnLoad. Only the Chip and ProjectChange property names are forwarded, as OnChipChange
 * and as OnProjectChange with the item's current flag.
 */
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;

using System;

namespace Quaneno.QFan.Wpf.Model
{
    public class DataService : IDataService
    {
        public void Load(DataItem item)
        {
            // Unsubscribing the previous item stops its later edits from being reported as changes
            // of the new one.
            if (Current!=null)
                Current.OnPropertyChanged -= Current_OnPropertyChanged;
            Current = item;
            // Loading the same item twice detaches it and reattaches it, so it ends up with
            // exactly one subscription.
            item.OnPropertyChanged += Current_OnPropertyChanged;
            OnLoad?.Invoke(Current);
        }

        private void Current_OnPropertyChanged(DataItem item, string propertyName)
        {
            if (propertyName == nameof(DataItem.Chip))
                OnChipChange?.Invoke(item);
            if (propertyName == nameof(DataItem.ProjectChange))
                OnProjectChange?.Invoke(item.ProjectChange);
        }

        public event Action<DataItem> OnLoad;
        public event Action<DataItem> OnChipChange;
        public event Action<bool> OnProjectChange;

        public bool IsNullData => Current == null;

        /// <summary>
        /// Stays null until the first Load, which is what IsNullData reports.
        /// </summary>
        private DataItem Current { get; set; }

        /// <summary>
        /// get data event
        /// </summary>
        /// <param name="callback"></param>
        public void GetData(Action<DataItem, Exception> callback)
        {
            // The callback runs synchronously with the current item, which may be null before any
            // Load. The exception argument is always null.
            callback(Current, null);
        }
    }
}
