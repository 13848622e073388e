/*
 * Builds reserved sections for the user-defined base and stores the name and section kind given at
 * construction. Every section it creates gets that kind, this option's Items, chip series and rule
 * table, and ReservedSectionPath as its path item type.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class Option_Reserved_Section : Option_Abstract_UserDefined_Section<Reserved_Section>
    {
        public string SectionName { get; internal set; }
        protected UserDefinedSectionTypes SectionType { get; }

        /// <summary>
        /// Create New ItemType.Section.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="sectionName"></param>
        /// <param name="sectionType"></param>
        /// <param name="type"></param>
        /// <param name="ruleModel"></param>
        /// <param name="enabled"></param>
        public Option_Reserved_Section(ChipSeries series,
            string sectionName,
            UserDefinedSectionTypes sectionType,
            ItemType type,
            RulesTable ruleModel, bool enabled = true) :
            base(series, type, ruleModel, enabled)
        {
            SectionType = sectionType;
            // SectionType is fixed here for the object's lifetime, while SectionName may be
            // reassigned later from inside the assembly.
            SectionName = sectionName;
        }

        protected override Abstract_UserDefined_Section<Reserved_Section> GenerateUserDefinedSection()
        {
            return new Reserved_Section(Items, SectionType, ChipSeries, RuleTable, ItemType.ReservedSectionPath);
        }
    }
}
