/*
 * Builds a dictionary for each of the Voice, Midi and Action section types, holding one Column per
 * ColumnType value. Each Column has a localized title and a visibility that depends on the chip
 * series. Titles come from a message collection looked up by enum member name, falling back to the
 * member's description. ChangeSectionColumn rebuilds every Column for another chip series, first
 * refreshing the culture if the thread's culture has changed.
 */
using Quaneno.Core;
using System.Windows;
using Quaneno.Globalization;
using Quaneno.SpiEncoder.Factory;
using Quaneno.Util;
using System;
using System.Threading;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// 部件欄位字典
    /// </summary>
    public class SectionColumnDictionary : ObservableDictionary<SectionTypes, ObservableDictionary<ColumnType, Column>>
    {
        #region Constants

        /// <summary>
        /// 欄位型別集合鍵值名稱
        /// </summary>
        private readonly string COLUME_TYPE_COLLECTION_KEY_NAME = typeof(ColumnType).FullName + ".";

        #endregion

        #region Fields

        /// <summary>
        /// 訊息集合
        /// </summary>
        private readonly MessageCollection COLLECTION;

        #endregion

        #region Constructors

        /// <summary>
        /// 部件欄位字典
        /// </summary>
        public SectionColumnDictionary(ChipSeries chipSeries)
        {
            // The resource key is ColumnType's full type name followed by a dot.
            COLLECTION = new MessageCollection(GuiFactory.GetResourcesString(COLUME_TYPE_COLLECTION_KEY_NAME));
            // The collection is bound to the current thread's culture at construction, and
            // ChangeSectionColumn compares against this culture later.
            COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);

            // 區段類型列舉
            foreach (var sectionType in new[] { SectionTypes.Voice, SectionTypes.Midi, SectionTypes.Action })
            {
                // 加入區段欄位字典
                Add(sectionType, new ObservableDictionary<ColumnType, Column>());
                // 元件族相容欄位類型清單
                var columnTypes = ColumnFactory.GetItems<ColumnType>(chipSeries, sectionType);
                // 欄位類型列舉
                foreach (ColumnType columnType in Enum.GetValues(typeof(ColumnType)))
                {
                    // A column is Visible only if the chip series lists its type for this section,
                    // and Collapsed otherwise, so every enum value has an entry even when hidden.
                    this[sectionType].Add(columnType, new Column
                    {
                        // 標題
                        Title = { Value = columnType, Text = COLLECTION.Items.ContainsKey(columnType.ToString()) ? COLLECTION.Items[columnType.ToString()] : columnType.GetDescription() },
                        // 可視狀態
                        Visibility = { Value = columnTypes.Exists(p => p == columnType) ? Visibility.Visible : Visibility.Collapsed }
                    });
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 變更區段欄位方法
        /// </summary>
        /// <param name="chipFamily"></param>
        internal void ChangeSectionColumn(ChipSeries chipFamily)
        {
            // 更新語系
            if (COLLECTION.CultureInfo == null || COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            // 區段類型列舉
            foreach (var sectionType in new[] { SectionTypes.Voice, SectionTypes.Midi, SectionTypes.Action })
            {
                // 元件族相容欄位類型清單
                var columnTypes = ColumnFactory.GetItems<ColumnType>(chipFamily, sectionType);

                // Assumes all three section dictionaries exist, which the constructor guarantees.
                // Titles are re-read here, so a culture change since construction shows up in the
                // new columns.
                foreach (ColumnType columnType in Enum.GetValues(typeof(ColumnType)))
                {
                    // Each column is replaced by a new Column object rather than updated in place.
                    if (this[sectionType].ContainsKey(columnType))
                    {
                        this[sectionType][columnType] = new Column
                        {
                            // 標題
                            Title = { Value = columnType, Text = COLLECTION.Items.ContainsKey(columnType.ToString()) ? COLLECTION.Items[columnType.ToString()] : columnType.GetDescription() },
                            // 可視狀態
                            Visibility = { Value = columnTypes.Exists(p => p == columnType) ? Visibility.Visible : Visibility.Collapsed }
                        };
                    }
                    else
                    {
                        // Enum members without an entry are added, which keeps every inner
                        // dictionary complete.
                        this[sectionType].Add(columnType, new Column
                        {
                            // 標題
                            Title = { Value = columnType, Text = COLLECTION.Items.ContainsKey(columnType.ToString()) ? COLLECTION.Items[columnType.ToString()] : columnType.GetDescription() },
                            // 可視狀態
                            Visibility = { Value = columnTypes.Exists(p => p == columnType) ? Visibility.Visible : Visibility.Collapsed }
                        });
                    }
                }
            }
        }

        #endregion
    }
}
