/*
 * Defines a virtual user-defined section whose SectionType is always Record; construction passes
 * straight to the base, with originalIndex defaulting to 0.
 */
using Quaneno.Core;
using System.Collections.ObjectModel;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class Record_Section : Abstract_VirtualUserDefined_Section<Record_Section>
    {
        public Record_Section(ObservableCollection<Abstract_VirtualUserDefined_Section<Record_Section>> owner, ChipSeries chipSeries, RulesTable ruleTable, int originalIndex = 0) : base(owner, chipSeries, ruleTable, originalIndex)
        {
        }

        public override UserDefinedSectionTypes SectionType => UserDefinedSectionTypes.Record;
    }
}
