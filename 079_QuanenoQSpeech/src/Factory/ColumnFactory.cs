using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// The grid columns of a chip series from the column tables, by kind of table (GuiItemType),
    /// then key (pin or section type), then series. The part's own tables (Collection/Map_*) are
    /// keyed by series that the Q-Speech ChipSeries does not declare, so they are not registered
    /// here and every Q-Speech series gets the empty list: its columns stay hidden.
    /// </summary>
    internal static class ColumnFactory
    {
        private static readonly Dictionary<GuiItemType, IDictionary> COLUMN = new Dictionary<GuiItemType, IDictionary>();

        /// <summary>
        /// The entries that the table of the given kind lists for the key and series, as T; an
        /// empty list when there is no such table, key or series.
        /// </summary>
        internal static List<T> GetItems<T, K>(GuiItemType type, ChipSeries series, K key)
        {
            if (!COLUMN.ContainsKey(type) || !COLUMN[type].Contains(key))
            {
                return new List<T>();
            }
            var bySeries = COLUMN[type][key] as Dictionary<ChipSeries, object[]>;
            if (bySeries == null || !bySeries.ContainsKey(series))
            {
                return new List<T>();
            }
            return bySeries[series].OfType<T>().ToList();
        }
    }
}
