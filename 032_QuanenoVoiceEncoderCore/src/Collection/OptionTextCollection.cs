/*
 * Picks the chip-specific CollectionText for a ChipSeries and asks it for a value's display text.
 * A series without a registered CollectionText falls back to localized enum text, or to ToString
 * for values that are not enums.
 */
namespace Quaneno.VoiceEncoder.Core.Collection {
    using System;
    using System.Collections.Generic;
    using Quaneno.Globalization;
    using Quaneno.Util;
    using Quaneno.VoiceEncoder.Core.Factory;

    internal class OptionTextCollection : Dictionary<ChipSeries, string> {
        /// <summary>
        /// One CollectionText subclass per chip series, built once in the constructor; this class
        /// does not fill the entries of the dictionary it inherits.
        /// </summary>
        readonly Dictionary<ChipSeries, CollectionText> COLLECTION = new Dictionary<ChipSeries, CollectionText>();

        public OptionTextCollection() {
            COLLECTION[ChipSeries.NY2] = new CollectionText_NY2();
            COLLECTION[ChipSeries.NY3] = new CollectionText_NY3();
            COLLECTION[ChipSeries.NY4] = new CollectionText_NY4();
            COLLECTION[ChipSeries.NY5] = new CollectionText_NY5();
            COLLECTION[ChipSeries.IxbeZo] = new CollectionText_IxbeZo();
            COLLECTION[ChipSeries.NY6] = new CollectionText_NY6();
            COLLECTION[ChipSeries.VALRATRA] = new CollectionText_VALRATRA();
            COLLECTION[ChipSeries.NX1] = new CollectionText_NX1();
        }

        public string GetText<T>(ChipSeries series, T value) {
            if (COLLECTION.ContainsKey(series))
                return COLLECTION[series].GetText(value);
            else if (value.GetType().IsEnum) {
                // Unlike CollectionText, this fallback builds a new resource collection on every
                // call and sets its culture, rather than caching it.
                var collection = new Quaneno.Globalization.MessageCollection($"{typeof(T).FullName}.".GetResourcesString());
                collection.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
                return collection.Items.ContainsKey(value.ToString()) ? collection.Items[value.ToString()] : EnumEx.GetDescription((object)value as Enum);
            } else
                return value.ToString();
        }
    }
}
