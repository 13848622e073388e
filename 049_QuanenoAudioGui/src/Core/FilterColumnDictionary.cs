/*
 * Supplies a fixed list of nine filter table columns in display order, ignoring the tool and chip
 * family arguments.
 */
namespace Quaneno.Audio.Gui.Core
{
    using System.Collections.Generic;

    using Quaneno.Core;
    using Quaneno.Tools;

    public class FilterColumnDictionary : SectionColumnDictionary
    {
        public FilterColumnDictionary() : base(unchecked((ToolId)(-1)), (ChipFamily)255) { }
        /// <summary>
        /// A new list is built on every call, so callers may change it without affecting later
        /// calls.
        /// </summary>
        protected override List<ColumnType> GetItems(ToolId tool, ChipFamily family)
        {
            return new List<ColumnType>
            {
                ColumnType.FilterIndex, ColumnType.FilterOrder, ColumnType.Filter_SR, ColumnType.Bandwidth, ColumnType.FilterType, ColumnType.Frequency1, ColumnType.Gain1, ColumnType.Frequency2, ColumnType.Gain2
            };
        }
    }
}
