/*
 * Defines a reserved section whose Label is always empty and whose kind is fixed by the
 * constructor. The base receives originalIndex 0, the given path item type and
 * ReservedSectionPadding.
 */
using Quaneno.Core;
using System.Collections.ObjectModel;

namespace Quaneno.SpiEncoder.Core
{
    public class Reserved_Section : Abstract_UserDefined_Section<Reserved_Section>
    {
        public override string Label => string.Empty;

        public Reserved_Section(ObservableCollection<Abstract_UserDefined_Section<Reserved_Section>> owner,
            UserDefinedSectionTypes sectionType,
            ChipSeries chipSeries,
            Rules.RulesTable ruleTable,
            ItemType pathItemType) : 
            base(owner, chipSeries, ruleTable, 0, pathItemType, ItemType.ReservedSectionPadding)
        {
            SectionType = sectionType;
        }

        public override UserDefinedSectionTypes SectionType { get; }
    }
}
