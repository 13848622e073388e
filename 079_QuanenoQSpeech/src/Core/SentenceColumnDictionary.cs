using System;
using System.Linq;
using System.Threading;
using System.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;
using Quaneno.QSpeech.Factory;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// Column settings of the sentence grids, per pin type the grids and the sentence export read
    /// (P0 for the step table, PP and PL for the second page, Sentence for the NY4 step grid), with
    /// the linked pin type and the enable-binding flag of each column. Every ColumnType is added;
    /// the ones the column tables do not list for the chip series are hidden.
    /// </summary>
    public class SentenceColumnDictionary : ObservableDictionary<PinType, ObservableDictionary<ColumnType, Column>>
    {
        private static readonly PinType[] PIN_TYPES = { PinType.P0, PinType.PP, PinType.PL, PinType.Sentence };
        private readonly string COLUME_TYPE_COLLECTION_KEY_NAME = string.Concat(typeof(ColumnType).FullName, ".");
        private readonly MessageCollection COLLECTION;

        public SentenceColumnDictionary(ChipSeries chipSeries)
        {
            COLLECTION = new MessageCollection(GuiFactory.GetResourcesString(COLUME_TYPE_COLLECTION_KEY_NAME));
            COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            foreach (var pinType in PIN_TYPES)
            {
                Add(pinType, new ObservableDictionary<ColumnType, Column>());
                var items = ColumnFactory.GetItems<ColumnType, PinType>(GuiItemType.PinColumn, chipSeries, pinType);
                // ToDictionary throws if a table lists the same column twice.
                var linkItems = ColumnFactory.GetItems<Tuple<ColumnType, PinType>, PinType>(GuiItemType.ColumnToPinTypComparison, chipSeries, pinType)
                    .ToDictionary(pair => pair.Item1, pair => pair.Item2);
                var changeItems = ColumnFactory.GetItems<ColumnType, PinType>(GuiItemType.ColumnChangeTarget, chipSeries, pinType);
                foreach (ColumnType columnType in Enum.GetValues(typeof(ColumnType)))
                {
                    this[pinType].Add(columnType, new Column
                    {
                        Title = COLLECTION.Items.ContainsKey(string.Format("{0}", columnType)) ? COLLECTION.Items[string.Format("{0}", columnType)] : columnType.GetDescription(),
                        Visibility = items.Exists(item => item == columnType) ? Visibility.Visible : Visibility.Hidden,
                        PinType = linkItems.ContainsKey(columnType) ? linkItems[columnType] : (PinType?)null,
                        BindingEnabledTarget = changeItems.Exists(item => item == columnType)
                    });
                }
            }
        }

        /// <summary>
        /// Refreshes the titles only; visibility and links stay as built.
        /// </summary>
        internal void LanguageChange(ChipSeries icSeries)
        {
            if (COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            foreach (var pinType in PIN_TYPES.Where(ContainsKey))
            {
                foreach (ColumnType columnType in Enum.GetValues(typeof(ColumnType)))
                {
                    if (this[pinType].ContainsKey(columnType))
                        this[pinType][columnType].Title = COLLECTION.Items.ContainsKey(string.Format("{0}", columnType)) ? COLLECTION.Items[string.Format("{0}", columnType)] : columnType.GetDescription();
                }
            }
        }
    }
}
