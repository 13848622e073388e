/*
 * Builds column headers for the voice mute grid for the Voice and Mute sections. Each section maps
 * every ColumnType member to a Column whose title comes from a culture-specific MessageCollection,
 * falling back to the enum description. ColumnFactory's list for the chip series decides which
 * columns are visible. LanguageChange reloads the collection when the thread culture differs and
 * rewrites only the titles; visibility keeps what the constructor set.
 */
using Quaneno.Util;
using Quaneno.Globalization;
using Quaneno.QSpeech.Factory;
using System.Threading;
using System;
using System.Windows;
using System.Linq;

namespace Quaneno.QSpeech.Core {
    /// <summary>
    /// Per-section column headers for the voice mute grid, for the voice and the mute sections.
    /// </summary>
    public class VoiceMuteColumnDictionary : ObservableDictionary<SectionType, ObservableDictionary<ColumnType, Column>> {
        private readonly MessageCollection COLLECTION;
        /// <summary>
        /// The resource key prefix is ColumnType's full type name followed by a dot.
        /// </summary>
        private readonly string COLUME_TYPE_COLLECTION_KEY_NAME = string.Concat(typeof(ColumnType).FullName, ".");
        public VoiceMuteColumnDictionary(ChipSeries chipSeries) {
            this.COLLECTION = new MessageCollection(GuiFactory.GetResourcesString(this.COLUME_TYPE_COLLECTION_KEY_NAME));
            this.COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            // Only Voice and Mute entries exist, so indexing with any other SectionType fails.
            foreach (var sectionType in new[] { SectionType.Voice , SectionType.Mute}) {
                Add(sectionType, new ObservableDictionary<ColumnType, Column>());
                // guiItems lists the column types the factory enables for this chip series and
                // section.
                var guiItems = ColumnFactory.GetItems<ColumnType, SectionType>(GuiItemType.VoiceMuteColumn, chipSeries,
                                                                              sectionType);
                // Every ColumnType gets a Column even when hidden, so a lookup by any column type
                // succeeds and only Visibility differs.
                foreach (ColumnType guiType in Enum.GetValues(typeof (ColumnType))) {
                    this[sectionType].Add(guiType, new Column
                    {
                        Title = COLLECTION.Items.ContainsKey(string.Format("{0}", guiType)) ? COLLECTION.Items[string.Format("{0}", guiType)] : guiType.GetDescription(),
                        Visibility = guiItems.Exists(p => p == guiType) ? Visibility.Visible : Visibility.Hidden 
                    });
                }
            }
        }
        internal void LanguageChange(ChipSeries icSeries) {
            // The collection is reloaded only when no culture is set or the LCID differs from the
            // current thread's.
            if (this.COLLECTION.CultureInfo == null || this.COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID) {
                this.COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            foreach (var sectionType in new[] { SectionType.Voice, SectionType.Mute }) {
                if (this.ContainsKey(sectionType)) {
                    foreach (ColumnType columnType in Enum.GetValues(typeof(ColumnType))) {
                        // Titles are rewritten on the existing Column objects, whose Title setter
                        // notifies bound headers.
                        if (this[sectionType].ContainsKey(columnType))
                            this[sectionType][columnType].Title =  COLLECTION.Items.ContainsKey(string.Format("{0}", columnType)) ? COLLECTION.Items[string.Format("{0}", columnType)] : columnType.GetDescription();
                    }
                }
            }
        }
    }
}
