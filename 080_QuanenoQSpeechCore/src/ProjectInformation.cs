/*
 * Holds four free-text project fields for a series. Each field is a rule-backed string option that
 * starts empty. A heading text is taken from the factory for ItemType.Information. Initialize
 * clears all four values, and LanguageChange passes a language switch on to each field.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core
{
    public class ProjectInformation
    {
        protected ChipSeries Series { get; }
        public string Text { get; }

        public RuleOption<string> Client { get; }
        public RuleOption<string> ProjectName { get; }
        public RuleOption<string> ProjectNO { get; }
        public RuleOption<string> Description { get; }


        public ProjectInformation(ChipSeries series, RulesTable ruleTable, bool ruleEnable = true)
        {
            Client = new RuleOption<string>(string.Empty, true, series, ItemType.Client, ruleTable, ruleEnable);
            Description = new RuleOption<string>(string.Empty, true, series, ItemType.Description, ruleTable, ruleEnable);
            ProjectNO = new RuleOption<string>(string.Empty, true, series, ItemType.ProjectNO, ruleTable, ruleEnable);
            ProjectName = new RuleOption<string>(string.Empty, true, series, ItemType.ProjectName, ruleTable, ruleEnable);
            Series = series;
            // Text is looked up only here, so LanguageChange does not refresh it.
            Text = OptionFactory.GetOptionText<ItemType>(series, ItemType.Information);
        }

        /// <summary>
        /// Resets the values without replacing the option objects, so references held elsewhere
        /// remain attached to the same four options.
        /// </summary>
        internal void Initialize()
        {
            Client.Value = string.Empty;
            ProjectNO.Value = string.Empty;
            ProjectName.Value = string.Empty;
            Description.Value = string.Empty;
        }

        internal void LanguageChange()
        {
            Client.LanguageChange();
            Description.LanguageChange();
            ProjectNO.LanguageChange();
            ProjectName.LanguageChange();
        }
    }
}
