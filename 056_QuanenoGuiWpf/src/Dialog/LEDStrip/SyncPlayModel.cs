/*
 * Sync-play settings: an ordered list of sections, each with its own LED count. Count, clamped to
 * 1–16, controls how many sections there are. CSVData reads and writes the LED counts as a plain
 * integer list for saving to a CSV file.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using Quaneno.Gui.Wpf.Dialog.PWMIO.View.Language;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.Gui.Wpf.Dialog.LEDStrip
{
    public class SyncPlayModel : SingleStringModel
    {
        public int Count
        {
            get { return Items.Count; }
            set
            {
                value = value < 1 ? 1 : value > 16 ? 16 : value;

                // Trims sections from the end or appends new ones until the clamped count is
                // reached. For example, going from 2 to 4 appends sections 3 and 4.
                if (Items.Count != value)
                {
                    while (Items.Count > value) Items.RemoveAt(Items.Count - 1);
                    while (Items.Count < value) Items.Add(CreateModel());

                    RaisePropertyChanged("Count");
                }
            }
        }
        public ObservableCollection<CSVSectionModel> Items { get; } = new ObservableCollection<CSVSectionModel>();

        private CSVSectionModel CreateModel()
        {
            return new CSVSectionModel()
            {
                Text = string.Format("{0}", Items.Count + 1),
                LED = Items.Count > 0 ? Items[Items.Count - 1].LED : 7
            };
        }

        /// <summary>
        /// CSVファイル保存用 外部I/F データ
        /// </summary>
        public IList<int> CSVData
        {
            get
            {
                return Items.Select(o => o.LED).ToList();
            }
            set
            {
                // Count clamps, so a list of 20 values keeps only the first 16, and an empty list
                // gives one section with 7 LEDs.
                Count = value.Count;
                for (int ii = 0; ii < Count; ii++)
                {
                    Items[ii].LED = ii < value.Count ? value[ii] : 7;
                }
            }
        }
    }
}
