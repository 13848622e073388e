/*
 * Defines the user-defined section kind, built with originalIndex 0 and the user-defined path and
 * padding item types.
 */
using Quaneno.Core;
using System.Collections.ObjectModel;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class UserDefined_Section : Abstract_UserDefined_Section<UserDefined_Section>
    {
        internal UserDefined_Section(
            ObservableCollection<Abstract_UserDefined_Section<UserDefined_Section>> owner, 
            ChipSeries chipSeries, 
            RulesTable ruleTable ) : 
            base(owner, chipSeries, ruleTable, 0, ItemType.UserDefinedSectionPath, ItemType.UserDefinedSectionPadding)
        {
        }

        /// <summary>
        /// Index is zero-padded to at least three digits, so 7 gives R007 and 1234 gives R1234.
        /// </summary>
        public override string Label => $"R{Index:D3}";
        public override UserDefinedSectionTypes SectionType => UserDefinedSectionTypes.UserDefinition;
    }
}
