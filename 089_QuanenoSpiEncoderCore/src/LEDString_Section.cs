using Quaneno.Core;
namespace Quaneno.SpiEncoder.Core
{
    using Quaneno.SpiEncoder.Core.Rules;
    using System.Collections.ObjectModel;

    /// <summary>
    /// LED String 使用者自訂區段
    /// </summary>
    public class LEDString_Section : Abstract_UserDefined_Section<LEDString_Section>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LEDString_Section" /> class.
        /// </summary>
        public LEDString_Section(ObservableCollection<Abstract_UserDefined_Section<LEDString_Section>> owner, ChipSeries chipSeries, RulesTable ruleTable, ItemType pathItemType)
            : base(owner, chipSeries, ruleTable, 0, pathItemType, ItemType.LEDStripSectionPadding) { }

        /// <summary>
        /// Gets the label.
        /// </summary>
        public override string Label { get { return string.Empty; } }

        /// <summary>
        /// Gets the type of the section.
        /// </summary>
        public override UserDefinedSectionTypes SectionType { get { return UserDefinedSectionTypes.LEDStrip; } }
    }
}
