/*
 * Resolves option display text per chip family. Families NY2 through TELTENIX share one
 * CollectionText, so they share its tree and resource cache, while NX1 gets CollectionText_NX1
 * with its own labels. A family outside the map falls back to a resource lookup that is not
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Quaneno.Audio.Gui.Factory;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Util;

namespace Quaneno.Audio.Gui.Collection
{
    #region OptionTextCollection
    internal class OptionTextCollection : Dictionary<ChipFamily, string>
    {
        #region Field
        private readonly Dictionary<ChipFamily, CollectionText> COLLECTION = new Dictionary<ChipFamily, CollectionText>();
        #endregion

        #region Constructor
        public OptionTextCollection()
        {
            this.COLLECTION[ChipFamily.NY2] = new CollectionText();
            // These assignments copy the reference rather than creating a new object, so eight
            // families use one instance.
            this.COLLECTION[ChipFamily.NY3] = this.COLLECTION[ChipFamily.NY2];
            this.COLLECTION[ChipFamily.NY4] = this.COLLECTION[ChipFamily.NY2];
            this.COLLECTION[ChipFamily.NY5] = this.COLLECTION[ChipFamily.NY2];
            this.COLLECTION[ChipFamily.IxbeZo] = this.COLLECTION[ChipFamily.NY2];
            this.COLLECTION[ChipFamily.NY6] = this.COLLECTION[ChipFamily.NY2];
            this.COLLECTION[ChipFamily.VALRATRA] = this.COLLECTION[ChipFamily.NY2];
            this.COLLECTION[ChipFamily.TELTENIX] = this.COLLECTION[ChipFamily.NY2];
            this.COLLECTION[ChipFamily.NX1] = new CollectionText_NX1();
        }
        #endregion

        public string GetText<T>(ChipFamily family, T value)
        {
            if (this.COLLECTION.ContainsKey(family)) return this.COLLECTION[family].GetText(value);
            // value.GetType() makes a null value throw when the family is not in the map.
            if (value.GetType().IsEnum)
            {
                // A new message collection is built and set to the current culture on every call
                // here, unlike CollectionText, which caches one per enum type.
                Quaneno.Globalization.MessageCollection collection = new Quaneno.Globalization.MessageCollection(
                    MessageFactory.GetResourcesString(typeof(T).FullName + "."));
                collection.ChangeCulture(Thread.CurrentThread.CurrentCulture);
                if (!collection.Items.ContainsKey(value.ToString())) return (value as Enum).GetDescription();
                return collection.Items[value.ToString()];
            }
            else return value.ToString();
        }
    }
    #endregion
}
