/*
 * Root of the column option tree, keyed by GuiItemType: pin column lists, column-to-pin pairs,
 * section column lists and column change targets, each a nested dictionary reached by a further
 * key. Values are stored as Object, so callers cast to the nested dictionary type.
 */
namespace Quaneno.QTone.Collection
{
    using System;
    using System.Collections.Generic;

    using Quaneno.Bin.Core.Options;

    using Quaneno.QTone.Core;

    internal class OptionTree_Column : Dictionary<GuiItemType, Object>
    {
        public OptionTree_Column()
            : base()
        {
            this[GuiItemType.PinColumn] = new Map_PinColumnListTree();
            this[GuiItemType.ColumnToPinTypComparison] = new Map_ColumnToPinTypComparisonListTree();
            this[GuiItemType.SectionColumn] = new Map_SectionColumnListTree();
            this[GuiItemType.ColumnChangeTarget] = new Map_ColumnChangeTargetListTree();
        }
    }
}
