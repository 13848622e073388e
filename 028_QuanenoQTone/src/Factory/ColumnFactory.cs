using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Quaneno.QTone.Collection;
using Quaneno.QTone.Command;
using Quaneno.QTone.Core;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Factory
{
    /// <summary>
    /// The grid columns of a chip series, from the column tables, and the build command of the
    /// series.
    /// </summary>
    internal static class ColumnFactory
    {
        private static readonly OptionTree_Column COLUMN = new OptionTree_Column();

        /// <summary>
        /// The entries that the table of the given kind lists for the key and series, as T; an
        /// empty list when the table has no such key or series.
        /// </summary>
        internal static List<T> GetItems<T, K>(GuiItemType type, ChipSeries series, K key)
        {
            if (!COLUMN.ContainsKey(type) || !(COLUMN[type] is IDictionary byKey) || !byKey.Contains(key))
            {
                return new List<T>();
            }
            var bySeries = byKey[key] as Dictionary<ChipSeries, object[]>;
            if (bySeries == null || !bySeries.ContainsKey(series))
            {
                return new List<T>();
            }
            return bySeries[series].OfType<T>().ToList();
        }

        /// <summary>
        /// NY2B projects build as the NY2A ones do.
        /// </summary>
        internal static ICommand GetBuildCommand(ViewModel viewModel)
        {
            switch (viewModel.QToneProject.Chip.ICSeries)
            {
                case ChipSeries.NY2C:
                    return new NY2CABuildCommand(viewModel);
                case ChipSeries.NY2D:
                    return new NY2DABuildCommand(viewModel);
                default:
                    return new NY2AABuildCommand(viewModel);
            }
        }
    }
}
