/*
 * Builds per-section, per-chip-series column element lists from a static table keyed first by
 * section type and then by series. GetItems copies that series' stored objects into a new list
 * typed as the caller asks, so the list can be changed without altering the shared arrays.
 */
using GraphicalUserInterfaces = Quaneno.SpiEncoder.Gui;
using Core = Quaneno.SpiEncoder.Core;

namespace Quaneno.SpiEncoder.Factory
{
    /// <summary>コラム種別ファクトリー</summary>
    internal static class ColumnFactory
    {
        #region メソッド

        /// <summary>コラム用の要素リストを提供します。</summary>
        /// <param name="series">NX/NYどのシリーズか</param>
        /// <param name="sectionType">セクションタイプ</param>
        /// <returns>コラム用の要素リスト</returns>
        internal static System.Collections.Generic.List<T> GetItems<T>(this Quaneno.Core.ChipSeries series, Core.SectionTypes sectionType)
        {
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
            // Both keys must exist. A section other than Voice, Midi or Action, or a series
            // missing from that section's map, yields an empty list rather than an exception.
            if (SECTION_COLUMN_COLLECTION.ContainsKey(sectionType) && SECTION_COLUMN_COLLECTION[sectionType].ContainsKey(series))
            {
                for (int i = 0; i < SECTION_COLUMN_COLLECTION[sectionType][series].Length; i++)
                {
                    // Each stored object is cast to T one at a time, so a wrong T throws
                    // InvalidCastException at the first element, not at the lookup.
                    list.Add((T)SECTION_COLUMN_COLLECTION[sectionType][series][i]);
                }
            }
            return list;
        }

        #endregion

        #region フィールド

        /// <summary>セクション別コラムリスト</summary>
        private static readonly System.Collections.Generic.Dictionary<Core.SectionTypes, System.Collections.Generic.Dictionary<Quaneno.Core.ChipSeries, object[]>> SECTION_COLUMN_COLLECTION
            = new System.Collections.Generic.Dictionary<Core.SectionTypes, System.Collections.Generic.Dictionary<Quaneno.Core.ChipSeries, object[]>>()
            {
                {Core.SectionTypes.Voice, new Collection.Map_VoiceSectionColumnListTree() },
                {Core.SectionTypes.Midi, new Collection.Map_MidiSectionColumnListTree() },
                {Core.SectionTypes.Action, new Collection.Map_ActionSectionColumnListTree() }
            };

        #endregion
    }
}
