/*
 * Models a mark section, which has the fixed label "Mark" and always reports a play time of zero.
 * FrontInitialization reads the chip's largest mark from the factory, and BehindInitialization
 * turns its parameter into the rule-bound Number option.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;

namespace Quaneno.SpiEncoder.Core
{
    public class MarkSection : AbstractSection<MarkSection>
    {
        public MarkSection(ChipSeries chipSeries, int markNumber, RulesTable ruleTable) : base(chipSeries, SectionTypes.Mark, markNumber, ruleTable)
        {
        }

        #region Key options

        public RuleOption_Section<int> Number { get; set; }
        public BaseOption<int> MaxNumber { get; set; }
        #endregion
        #region Normal options

        public override string Label => "Mark";

        #endregion

        /// <summary>
        /// The setter throws away writes, so play time stays 0.
        /// </summary>
        public override long PlayTime { get => 0; set { } }

        public override string ToString() => $"Mark={this.Number.Value}";

        /// <summary>
        /// Uses the voice-section path rule; no separate rule for mark paths is referenced.
        /// </summary>
        protected override ItemType PathItemType => ItemType.VoiceSectionPath;

        protected override void FrontInitialization(RulesTable ruleTable)
        {
            this.MaxNumber = new BaseOption<int>(OptionFactory.GetMaxValue<int>(base.ChipSeries, ItemType.MaxMark), true);
        }

        protected override void BehindInitialization(RulesTable ruleTable, int parameter)
        {
            // Number starts at the given parameter and is checked against the SectionMark rule.
            Number = new RuleOption_Section<int>(parameter, true, ItemType.SectionMark, this, ruleTable);
        }
    }
}
